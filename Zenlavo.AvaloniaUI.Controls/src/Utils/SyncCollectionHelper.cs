/*
 * Keeps a target list mirrored item for item from a source enumerable, using createItem to build
 * each target entry and onItemRemove to release each entry before it leaves the target. Assigning
 * Source unsubscribes from the old source, weakly subscribes to the new one's change events, then
 * rebuilds the target. Change notifications from INotifyCollectionChanged or IBindingList are
 * applied at the same index in the target, so target position N always corresponds to source
 * position N. A source that raises neither event is copied once and never updated.
 */
namespace Zenlavo.AvaloniaUI.Controls.Utils {
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using Avalonia.Utilities;
	using Common;

	class SyncCollectionHelper<T> { 
		/// <summary>
		/// The source is held only here; its change events are hooked through
		/// WeakEventHandlerManager, so the subscription alone does not keep this helper alive.
		/// </summary>
		IEnumerable source;
		IList target;
		Func<object, T> createItem;
		Action<T> onItemRemove;
		public SyncCollectionHelper(IList target, Func<object, T> createItem, Action<T> onItemRemove) { 
			this.target = target;
			this.createItem = createItem;
			this.onItemRemove = onItemRemove;
		}
		public IEnumerable Source { 
			get { return source; } 
			set { 
				// Reassigning the same reference does nothing, so the target is not rebuilt.
				// Setting null unsubscribes and leaves the target empty.
				if(source == value) return;
				UnsubscribeCollectionChanged(source);
				source = value;
				SubscribeCollectionChanged(source);
				PopulateTarget();
			}
		}
		void UnsubscribeCollectionChanged(IEnumerable components) {
			if(components is INotifyCollectionChanged)
				WeakEventHandlerManager.Unsubscribe<NotifyCollectionChangedEventArgs, SyncCollectionHelper<T>>((INotifyCollectionChanged)components, nameof(INotifyCollectionChanged.CollectionChanged), OnSourceCollectionChanged);
			else if(components is IBindingList)
				WeakEventHandlerManager.Unsubscribe<System.ComponentModel.ListChangedEventArgs, SyncCollectionHelper<T>>((IBindingList)components, nameof(IBindingList.ListChanged), OnSourceListChanged);
		}
		void SubscribeCollectionChanged(IEnumerable components) {
			// INotifyCollectionChanged is checked first, so a source implementing both interfaces
			// is tracked only through CollectionChanged.
			if(components is INotifyCollectionChanged)
				WeakEventHandlerManager.Subscribe<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, SyncCollectionHelper<T>>((INotifyCollectionChanged)components, nameof(INotifyCollectionChanged.CollectionChanged), OnSourceCollectionChanged);
			else if(components is IBindingList)
				WeakEventHandlerManager.Subscribe<IBindingList, System.ComponentModel.ListChangedEventArgs, SyncCollectionHelper<T>>((IBindingList)components, nameof(IBindingList.ListChanged), OnSourceListChanged);
		}
        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { 
			switch(e.Action) { 
				case NotifyCollectionChangedAction.Add:
					ProcessItemsAdded(e.NewStartingIndex, e.NewItems);
					break;
				case NotifyCollectionChangedAction.Remove:
					// Only the count of old items is used, because the target's own entries at
					// those positions are the ones to release.
					ProcessItemsRemoved(e.OldStartingIndex, e.OldItems.Count);
					break;
				case NotifyCollectionChangedAction.Replace:
					ProcessItemsReplaced(e.NewStartingIndex, e.NewItems);
					break;
				case NotifyCollectionChangedAction.Reset:
					PopulateTarget();
					break;
				case NotifyCollectionChangedAction.Move:
					// Only one entry is moved, from OldStartingIndex to NewStartingIndex.
					ProcessItemsMoved(e.OldStartingIndex, e.NewStartingIndex);
					break;
			}
		}
		void ProcessItemsAdded(int index, IList items) {
			// Items are inserted at consecutive positions; adding [a, b] at index 2 puts the
			// created items at target[2] and target[3].
			foreach(object item in items) {
				target.Insert(index, createItem(item));
				index++;
			}
		}
		void ProcessItemsRemoved(int index, int count) {
			// The same index is removed count times, because each RemoveAt shifts later items
			// down; removing 2 at index 3 takes target[3] twice.
			for(int i = 0; i < count; i++) {
				onItemRemove((T)target[index]);
				target.RemoveAt(index);
			}
		}
		void ProcessItemsReplaced(int index, IList items) {
			foreach(object item in items) {
				// The old entry is released before it is overwritten, so onItemRemove sees every
				// entry that leaves the target.
				onItemRemove((T)target[index]);
				target[index] = createItem(item);
				index++;
			}
		}
		void ProcessItemsMoved(int oldIndex, int newIndex) { 
			object item = target[oldIndex];
			target.RemoveAt(oldIndex);
			target.Insert(newIndex, item);
		}
		void OnSourceListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) { 
			IBindingList list = (IBindingList)sender;
			switch (e.ListChangedType) {
				case System.ComponentModel.ListChangedType.ItemAdded:
					// ListChangedEventArgs carries no items, so the new item is read back from the
					// list at NewIndex.
					ProcessItemsAdded(e.NewIndex, new object[] { list[e.NewIndex] });
					break;
				case System.ComponentModel.ListChangedType.ItemDeleted:
					// For ItemDeleted the removed position is reported in NewIndex.
					ProcessItemsRemoved(e.NewIndex, 1);
					break;
				case System.ComponentModel.ListChangedType.ItemChanged:
					// A non-null PropertyDescriptor means a property of an item changed, not the
					// item itself, so the existing target entry is kept.
					if (e.PropertyDescriptor != null) return;
					ProcessItemsReplaced(e.NewIndex, new object[] { list[e.NewIndex] });
					break;
				case System.ComponentModel.ListChangedType.Reset:
					PopulateTarget();
					break;
				case System.ComponentModel.ListChangedType.ItemMoved:
					ProcessItemsMoved(e.OldIndex, e.NewIndex);
					break;
			}
		}
		void PopulateTarget() {
			// Every current entry is released first; this cast requires the target to contain only
			// T values.
			foreach(T item in target) {
				onItemRemove(item);
			}
			// When the target is ILockable, the clear and refill are wrapped in BeginUpdate and
			// EndUpdate.
			if(target is ILockable te)
				te.BeginUpdate();
			target.Clear();
			if(source != null) {
				foreach(object item in source) {
					target.Add(createItem(item));
				}
			}
			if(target is ILockable te2)
				te2.EndUpdate();
		}
	}
}
