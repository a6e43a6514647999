/*
 * Adapts an IList to one pair of callbacks: a NotifyCollectionChangedEventHandler for structural
 * changes and an optional handler for item property changes that reports the item's index. Create
 * picks an implementation by testing IBindingList before INotifyCollectionChanged, and returns
 * null when the list is neither. The base constructor stores the handlers and calls Subscribe;
 * Dispose calls Unsubscribe before dropping its references. One nested class listens to
 * CollectionChanged and attaches to each INotifyPropertyChanged item itself. The other turns
 * ListChanged events into NotifyCollectionChanged arguments, keeping a snapshot so that removed
 * items can still be reported, and both go through WeakEventHandlerManager.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Avalonia.Utilities;

namespace Zenlavo.AvaloniaUI.Controls.Common {
    public abstract class NotificationController : IDisposable {
        public static NotificationController Create(IList source, NotifyCollectionChangedEventHandler collectionChangedHandler, EventHandler<CollectionItemPropertyChangedEventArgs> propertyChangedHandler = null) {
            if(source is IBindingList bindingList)
                return new BindingListNotificationController(bindingList, collectionChangedHandler, propertyChangedHandler);
            if(source is INotifyCollectionChanged)
                return new NotifyCollectionChangedNotificationController(source, collectionChangedHandler, propertyChangedHandler);
            return null;
        }
        /// <summary>
        /// Subscribe is virtual and runs here, before the derived constructor body. Derived field
        /// initializers have already run, so subscribedItems exists, but PrevList is filled only
        /// after subscribing.
        /// </summary>
        protected NotificationController(IList source, NotifyCollectionChangedEventHandler collectionChangedHandler, EventHandler<CollectionItemPropertyChangedEventArgs> propertyChangedHandler) {
            Source = source;
            CollectionChangedHandler = collectionChangedHandler;
            PropertyChangedHandler = propertyChangedHandler;
            Subscribe();
        }
        protected IList Source { get; private set; }
        protected NotifyCollectionChangedEventHandler CollectionChangedHandler { get; private set; }
        protected EventHandler<CollectionItemPropertyChangedEventArgs> PropertyChangedHandler { get; private set; }
        /// <summary>
        /// Passing no property handler turns off per-item subscription in the collection-changed
        /// variant.
        /// </summary>
        protected bool ListenToPropertyChanges {
            get { return PropertyChangedHandler != null; }
        }
        protected abstract void Subscribe();
        protected abstract void Unsubscribe();
        /// <summary>
        /// Unsubscribe must come first because it reaches the list through Source, which is cleared
        /// next.
        /// </summary>
        public virtual void Dispose() {
            Unsubscribe();
            Source = null;
            PropertyChangedHandler = null;
            CollectionChangedHandler = null;
        }
        public class NotifyCollectionChangedNotificationController : NotificationController {
            public NotifyCollectionChangedNotificationController(IList source, NotifyCollectionChangedEventHandler collectionChangedHandler, EventHandler<CollectionItemPropertyChangedEventArgs> propertyChangedHandler) : base(source, collectionChangedHandler, propertyChangedHandler) {
            }
            protected INotifyCollectionChanged Collection {
                get { return Source as INotifyCollectionChanged; }
            }
            /// <summary>
            /// Index of the item that raised the last property change, cached so repeated changes
            /// from one item can skip IndexOf; -1 means there is no usable cache.
            /// </summary>
            int lastChangedIndex = -1;
            /// <summary>
            /// Every item currently attached to; it is kept because Reset arguments carry no old
            /// items to detach from.
            /// </summary>
            readonly ArrayList subscribedItems = new ArrayList();
            protected override void Subscribe() {
                if(ListenToPropertyChanges)
                    SubscribePropertyChanged(Source);
                WeakEventHandlerManager.Subscribe<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, NotifyCollectionChangedNotificationController>(Collection, nameof(Collection.CollectionChanged), OnCollectionChanged);
            }
            protected override void Unsubscribe() {
                if(ListenToPropertyChanges)
                    UnsubscribePropertyChanged(Source);
                WeakEventHandlerManager.Unsubscribe<NotifyCollectionChangedEventArgs, NotifyCollectionChangedNotificationController>(Collection, nameof(Collection.CollectionChanged), OnCollectionChanged);
            }
            /// <summary>
            /// Item subscriptions are brought in line with the change before the handler runs, and
            /// the event is forwarded with this controller as its sender.
            /// </summary>
            void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
                if(ListenToPropertyChanges)
                    SubscribePropertyChanged(e);
                CollectionChangedHandler?.Invoke(this, e);
            }
            void SubscribePropertyChanged(NotifyCollectionChangedEventArgs e) {
                switch(e.Action) {
                    case NotifyCollectionChangedAction.Add:
                        SubscribePropertyChanged(e.NewItems);
                        return;
                    case NotifyCollectionChangedAction.Remove:
                        UnsubscribePropertyChanged(e.OldItems);
                        return;
                    case NotifyCollectionChangedAction.Replace:
                        UnsubscribePropertyChanged(e.OldItems);
                        SubscribePropertyChanged(e.NewItems);
                        return;
                    // Reset and Move both rebuild from scratch: detach from every recorded item,
                    // then attach to whatever Source now holds.
                    case NotifyCollectionChangedAction.Reset:
                    case NotifyCollectionChangedAction.Move:
                        ResubscribePropertyChanged();
                        return;
                    default:
                        return;
                }
            }
            void ResubscribePropertyChanged() {
                // A copy is iterated because UnsubscribePropertyChanged removes each item from
                // subscribedItems as it goes.
                UnsubscribePropertyChanged(new ArrayList(subscribedItems));
                SubscribePropertyChanged(Source);
            }
            /// <summary>
            /// Null lists are ignored, and items that do not implement INotifyPropertyChanged are
            /// skipped and not recorded.
            /// </summary>
            void SubscribePropertyChanged(IList items) {
                if(items == null)
                    return;
                for(int i = 0; i < items.Count; i++) {
                    if(items[i] is INotifyPropertyChanged p) {
                        WeakEventHandlerManager.Subscribe<INotifyPropertyChanged, PropertyChangedEventArgs, NotifyCollectionChangedNotificationController>(p,
                            nameof(INotifyPropertyChanged.PropertyChanged), OnItemPropertyChanged);
                        subscribedItems.Add(p);
                    }
                }
            }
            void UnsubscribePropertyChanged(IList items) {
                if(items == null)
                    return;
                for(int i = 0; i < items.Count; i++) {
                    if(items[i] is INotifyPropertyChanged p) {
                        WeakEventHandlerManager.Unsubscribe<PropertyChangedEventArgs, NotifyCollectionChangedNotificationController>(p,
                            nameof(INotifyPropertyChanged.PropertyChanged), OnItemPropertyChanged);
                        // ArrayList.Remove drops a single occurrence, matching the one Add made
                        // for each subscription.
                        subscribedItems.Remove(p);
                    }
                }
            }
            /// <summary>
            /// Example: an item at index 3 changes twice. The first call finds 3 through IndexOf;
            /// the second sees that Source[3] is still the sender and reuses the index. If the list
            /// has shifted or the cache is out of range, IndexOf runs again.
            /// </summary>
            void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
                if(Source == null)
                    return;
                if(lastChangedIndex < Source.Count && lastChangedIndex >= 0) {
                    if(!object.Equals(Source[lastChangedIndex], sender))
                        lastChangedIndex = -1;
                }
                else lastChangedIndex = -1;
                if(lastChangedIndex == -1)
                    lastChangedIndex = Source.IndexOf(sender);
                // An item that is no longer in Source gets no forwarded change.
                if(lastChangedIndex == -1) {
                    if(sender is INotifyPropertyChanged n)
                        n.PropertyChanged -= OnItemPropertyChanged;
                    return;
                }
                // The sender here is the item itself, unlike collection changes, which are sent
                // with the controller as sender.
                PropertyChangedHandler?.Invoke(sender, new CollectionItemPropertyChangedEventArgs(lastChangedIndex, e.PropertyName));
            }
        }
        /// <summary>
        /// Keeps PrevList, a copy updated in step with each ListChanged event, because ItemDeleted
        /// supplies only an index once the item is already gone.
        /// </summary>
        public class BindingListNotificationController : NotificationController {
            public BindingListNotificationController(IBindingList source, NotifyCollectionChangedEventHandler collectionChangedHandler, EventHandler<CollectionItemPropertyChangedEventArgs> propertyChangedHandler) : base(source, collectionChangedHandler, propertyChangedHandler) {
                PrevList = new ArrayList(BindingList);
            }
            protected IBindingList BindingList {
                get { return Source as IBindingList; }
            }
            protected IList PrevList { get; private set; }
            protected override void Subscribe() {
                WeakEventHandlerManager.Subscribe<IBindingList, ListChangedEventArgs, BindingListNotificationController>(BindingList, nameof(BindingList.ListChanged), OnListChanged);
            }
            protected override void Unsubscribe() {
                WeakEventHandlerManager.Unsubscribe<ListChangedEventArgs, BindingListNotificationController>(BindingList, nameof(BindingList.ListChanged), OnListChanged);
            }
            public override void Dispose() {
                base.Dispose();
                PrevList.Clear();
            }
            /// <summary>
            /// NewIndex is the item's position in the current list for adds, moves and changes, and
            /// the position it had for deletes; events are forwarded with the binding list's own
            /// sender.
            /// </summary>
            void OnListChanged(object sender, ListChangedEventArgs e) {
                int index = e.NewIndex;
                switch(e.ListChangedType) {
                    case ListChangedType.ItemAdded: {
                            object val = BindingList[index];
                            PrevList.Insert(index, val);
                            CollectionChangedHandler.Invoke(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, val, index));
                        }
                        break;
                    case ListChangedType.ItemDeleted: {
                            // The removed item is read from the snapshot, since BindingList no
                            // longer holds it.
                            object val = PrevList[index];
                            PrevList.RemoveAt(index);
                            CollectionChangedHandler.Invoke(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, val, index));
                        }
                        break;
                    case ListChangedType.ItemMoved: {
                            object val = BindingList[index];
                            // Example: moving from OldIndex 0 to NewIndex 2 in [a,b,c] takes a
                            // out, giving [b,c], then inserts it at 2, giving [b,c,a], which
                            // matches the list.
                            PrevList.RemoveAt(e.OldIndex);
                            PrevList.Insert(e.NewIndex, val);
                            CollectionChangedHandler.Invoke(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, val, index, e.OldIndex));
                        }
                        break;
                    case ListChangedType.ItemChanged: {
                            object val = BindingList[index];
                            PrevList[index] = val;
                            // Item changes go to the property handler with the changed property's
                            // name, or null when no descriptor is given.
                            PropertyChangedHandler?.Invoke(val, new CollectionItemPropertyChangedEventArgs(index, e.PropertyDescriptor?.Name));
                        }
                        break;
                    // Schema changes are treated like a reset: the snapshot is rebuilt from the
                    // list and consumers receive a Reset.
                    case ListChangedType.Reset:
                    case ListChangedType.PropertyDescriptorAdded:
                    case ListChangedType.PropertyDescriptorDeleted:
                    case ListChangedType.PropertyDescriptorChanged:
                        PrevList = new ArrayList(BindingList);
                        CollectionChangedHandler.Invoke(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        break;
                }
            }
        }
    }
}
