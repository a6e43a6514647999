/*
 * Keeps a target list as a one-to-one, same-order copy of a source collection, building each
 * target entry with a factory. Setting Source swaps the weak change subscription and rebuilds the
 * target. After that, change events from an INotifyCollectionChanged or IBindingList source are
 * replayed on the target by index, and a reset rebuilds it. Every index assumes the two lists line
 * up, so nothing else may edit the target.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia.Utilities;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    class SyncCollectionHelper<T> {
        IEnumerable source;
        IList target;
        Func<object, T> createItem;

        public SyncCollectionHelper(IList target, Func<object, T> createItem) {
            this.target = target;
            this.createItem = createItem;
        }
        public IEnumerable Source {
            get { return source; }
            set {
                // Assigning the same instance again does nothing, not even a rebuild.
                if(source == value) return;
                UnsubscribeCollectionChanged(source);
                source = value;
                SubscribeCollectionChanged(source);
                PopulateTarget();
            }
        }
        void UnsubscribeCollectionChanged(IEnumerable components) {
            // A source implementing both interfaces is handled only through
            // INotifyCollectionChanged. A plain enumerable gets no subscription and is copied only
            // when assigned.
            if (components is INotifyCollectionChanged)
                WeakEventHandlerManager.Unsubscribe<NotifyCollectionChangedEventArgs, SyncCollectionHelper<T>>(components as INotifyCollectionChanged, nameof(INotifyCollectionChanged.CollectionChanged), OnSourceCollectionChanged);
            else if(components is IBindingList)
                WeakEventHandlerManager.Unsubscribe<ListChangedEventArgs, SyncCollectionHelper<T>>(components as IBindingList, nameof(IBindingList.ListChanged), OnSourceListChanged);
        }
        void SubscribeCollectionChanged(IEnumerable components) {
            if (components is INotifyCollectionChanged)
                WeakEventHandlerManager.Subscribe<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, SyncCollectionHelper<T>>(components as INotifyCollectionChanged, nameof(INotifyCollectionChanged.CollectionChanged), OnSourceCollectionChanged);
            else if (components is IBindingList)
                WeakEventHandlerManager.Subscribe<IBindingList, ListChangedEventArgs, SyncCollectionHelper<T>>(components as IBindingList, nameof(IBindingList.ListChanged), OnSourceListChanged);
        }
        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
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
        void ProcessItemsAdded(int index, IList items) {
            foreach (object item in items) {
                // Inserting at successive indices keeps the new entries in source order: adding A
                // and B at index 2 puts A at 2 and B at 3.
                target.Insert(index, createItem(item));
                index++;
            }
        }
        void ProcessItemsRemoved(int index, int count) {
            for (int k = 0; k < count; k++) {
                // Removing at the same index again and again drops count consecutive entries,
                // because each removal shifts the next entry down. With index 1 and count 2,
                // original entries 1 and 2 are removed.
                target.RemoveAt(index);
            }
        }
        void ProcessItemsReplaced(int index, IList items) {
            foreach (object item in items) {
                // Replaced entries get fresh objects from the factory instead of reusing the old
                // ones.
                target[index] = createItem(item);
                index++;
            }
        }
        void ProcessItemsMoved(int oldIndex, int newIndex) {
            // The existing entry object is kept: it is removed at oldIndex, then inserted at
            // newIndex in the shortened list.
            var item = target[oldIndex];
            target.RemoveAt(oldIndex);
            target.Insert(newIndex, item);
        }
        void OnSourceListChanged(object sender, ListChangedEventArgs e) {
            var list = (IBindingList)sender;
            switch (e.ListChangedType) {
                case ListChangedType.ItemAdded:
                    // Binding-list events carry a single index, so the new item is read from the
                    // list at that index and wrapped as a one-item batch.
                    ProcessItemsAdded(e.NewIndex, new object[] { list[e.NewIndex] });
                    break;
                case ListChangedType.ItemDeleted:
                    // For a deletion, the removed position is in NewIndex.
                    ProcessItemsRemoved(e.NewIndex, 1);
                    break;
                case ListChangedType.ItemChanged:
                    // A property descriptor means only a property of the same item changed, so the
                    // entry is kept. Only a whole-item change rebuilds it.
                    if(e.PropertyDescriptor != null)
                        return;
                    ProcessItemsReplaced(e.NewIndex, new object[] { list[e.NewIndex] });
                    break;
                case ListChangedType.Reset:
                    PopulateTarget();
                    break;
                case ListChangedType.ItemMoved:
                    ProcessItemsMoved(e.OldIndex, e.NewIndex);
                    break;
            }
        }
        void PopulateTarget(){
            // Clearing first means a null source leaves the target empty.
            target.Clear();
            if(source == null)
                return;
            foreach (var item in source)
                 target.Add(createItem(item));
        }
    }
}
