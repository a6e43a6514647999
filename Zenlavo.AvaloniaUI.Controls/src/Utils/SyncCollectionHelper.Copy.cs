/*
 * Keeps a target list mirroring a source sequence, with one created item per source item in the
 * same order. Setting Source subscribes weakly to its INotifyCollectionChanged or IBindingList
 * change events and rebuilds the target. Each later change event is applied to the target by
 * index. Items leaving the target go through onItemRemove first, while moved items are reused as
 * they are.
 */
using System.Collections;
using System.Collections.Specialized;
using Avalonia.Utilities;
using Zenlavo.AvaloniaUI.Controls.Common;
using System.ComponentModel;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
	class SyncCollectionHelper<T> {
		IEnumerable source;
		IList target;
		readonly Func<object, T> createItem;
		readonly Action<T> onItemRemove;

		public SyncCollectionHelper(IList target, Func<object, T> createItem, Action<T> onItemRemove) {
			this.target = target;
			this.createItem = createItem;
			this.onItemRemove = onItemRemove;
		}
		public IEnumerable Source {
			get { return source; }
			set {
				// Assigning the same reference does nothing, so no rebuild happens; otherwise the
				// old source is unsubscribed before the new one is subscribed and the target is
				// rebuilt.
				if (source == value)
					return;
				UnsubscribeCollectionChanged(source);
				source = value;
				SubscribeCollectionChanged(source);
				PopulateTarget();
			}
		}
		void UnsubscribeCollectionChanged(IEnumerable components) {
			if (components is INotifyCollectionChanged collection)
				WeakEventHandlerManager.Unsubscribe<NotifyCollectionChangedEventArgs, SyncCollectionHelper<T>>(collection, nameof(collection.CollectionChanged), OnSourceCollectionChanged);
			else if (components is IBindingList bindingList)
				WeakEventHandlerManager.Unsubscribe<ListChangedEventArgs, SyncCollectionHelper<T>>(bindingList, nameof(bindingList.ListChanged), OnSourceListChanged);
		}
		void SubscribeCollectionChanged(IEnumerable components) {
			if (components is INotifyCollectionChanged collection)
				WeakEventHandlerManager.Subscribe<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, SyncCollectionHelper<T>>(collection, nameof(collection.CollectionChanged), OnSourceCollectionChanged);
			else if (components is IBindingList bindingList)
				WeakEventHandlerManager.Subscribe<IBindingList, ListChangedEventArgs, SyncCollectionHelper<T>>(bindingList, nameof(bindingList.ListChanged), OnSourceListChanged);
		}
		void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			switch(e.Action) {
				case NotifyCollectionChangedAction.Add:
					ProcessItemsAdded(e.NewStartingIndex, e.NewItems);
					break;
				case NotifyCollectionChangedAction.Remove:
					ProcessItemsRemoved(e.OldStartingIndex, e.OldItems.Count);
					break;
				case NotifyCollectionChangedAction.Replace:
					ProcessItemsReplaced(e.NewStartingIndex, e.NewItems);
					break;
				case NotifyCollectionChangedAction.Reset:
					PopulateTarget();
					break;
				case NotifyCollectionChangedAction.Move:
					ProcessItemsMoved(e.OldStartingIndex, e.NewStartingIndex);
					break;
			}
		}
		/// <summary>
		/// Inserts the created items one after another from index, e.g. index 2 with items a, b
		/// puts a at 2 and b at 3.
		/// </summary>
		void ProcessItemsAdded(int index, IList items) {
			foreach(object it in items) {
				target.Insert(index, createItem(it));
				index++;
			}
		}
		/// <summary>
		/// Removes count items at the same index, since each removal shifts the following items
		/// down; e.g. index 1, count 2 removes what were items 1 and 2.
		/// </summary>
		void ProcessItemsRemoved(int index, int count) {
			for(int i = 0; i < count; i++) {
				onItemRemove((T)target[index]);
				target.RemoveAt(index);
			}
		}
		void ProcessItemsReplaced(int index, IList items) {
			foreach(object it in items) {
				onItemRemove((T)target[index]);
				target[index] = createItem(it);
				index++;
			}
		}
		/// <summary>
		/// Moves one existing target item without calling createItem or onItemRemove.
		/// </summary>
		void ProcessItemsMoved(int oldIndex, int newIndex) {
			object itemToMove = target[oldIndex];
			target.RemoveAt(oldIndex);
			target.Insert(newIndex, itemToMove);
		}
		void OnSourceListChanged(object sender, ListChangedEventArgs e) {
			IBindingList source = (IBindingList)sender;
			switch(e.ListChangedType) {
				case ListChangedType.ItemAdded:
					ProcessItemsAdded(e.NewIndex, new object[] { source[e.NewIndex] });
					break;
				case ListChangedType.ItemDeleted:
					// IBindingList reports the deleted position in NewIndex.
					ProcessItemsRemoved(e.NewIndex, 1);
					break;
				case ListChangedType.ItemChanged:
					// A non-null PropertyDescriptor signals a change to one property of an item,
					// which is ignored; otherwise the item is recreated in place.
					if(e.PropertyDescriptor != null)
						return;
					ProcessItemsReplaced(e.NewIndex, new object[] { source[e.NewIndex] });
					break;
				case ListChangedType.Reset:
					PopulateTarget();
					break;
				case ListChangedType.ItemMoved:
					ProcessItemsMoved(e.OldIndex, e.NewIndex);
					break;
			}
		}
		/// <summary>
		/// Rebuilds the target from scratch: every current target item goes through onItemRemove,
		/// then the list is cleared and refilled with created items, between BeginUpdate and
		/// EndUpdate when it is ILockable. A null source leaves the target empty.
		/// </summary>
		void PopulateTarget() {
			foreach(T item in target)
				onItemRemove(item);
			if(target is ILockable iTarget)
				iTarget.BeginUpdate();
			target.Clear();
			if(source != null) {
				foreach(object item in source)
					target.Add(createItem(item));
			}
			if(target is ILockable iTarget2)
				iTarget2.EndUpdate();
		}
	}
}
