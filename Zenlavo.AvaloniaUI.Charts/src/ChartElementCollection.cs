/*
 * An observable list of chart elements kept in step with an items-source property on an owner
 * object. It watches the owner's source and template properties. A new source is subscribed weakly
 * to either INotifyCollectionChanged or IBindingList events, and the list is rebuilt. Later source
 * events become inserts, removes, replaces or moves at matching indexes. Each source item becomes
 * an element by using it directly if it is already a T, or else through the template or new T,
 * with its DataContext set to the item. OnCollectionChanged wires element change events to
 * OnElementChanged and renumbers indexed elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Utilities;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class ChartElementCollection<T> : ObservableCollection<T> where T : ChartElement, new() {
            readonly AvaloniaObject owner;
            readonly AvaloniaProperty itemsSourceProperty;
            readonly AvaloniaProperty itemTemplateProperty;
            /// <summary>
            /// Read fresh on each access; a value that is not enumerable reads as null and Populate
            /// then leaves the list empty.
            /// </summary>
            IEnumerable Source => owner.GetValue(itemsSourceProperty) as IEnumerable;
            Avalonia.Controls.Templates.IDataTemplate DataTemplate => owner.GetValue(itemTemplateProperty) as Avalonia.Controls.Templates.IDataTemplate;
            /// <summary>
            /// Receives every bubbled change of any contained element; while it is null, those
            /// changes are dropped.
            /// </summary>
            internal Action<ChartElementChangedEventArgs> OnElementChanged { get; set;}
            /// <summary>
            /// Checked once per collection whether T implements IIndexedChartElement, which decides
            /// whether OnCollectionChanged renumbers the elements.
            /// </summary>
            readonly Lazy<bool> isIndexedType = new Lazy<bool>(() => typeof(IIndexedChartElement).IsAssignableFrom(typeof(T)));
            internal ChartElementCollection(AvaloniaObject owner, AvaloniaProperty itemsSourceProperty, AvaloniaProperty itemTemplateProperty) {
                this.owner = owner;
                this.itemsSourceProperty = itemsSourceProperty;
                this.itemTemplateProperty = itemTemplateProperty;
                // No initial Populate here, so the list starts empty and is filled only when the
                // owner's source or template property changes.
                this.owner.PropertyChanged += OwnerOnPropertyChanged;
            }
            private void OwnerOnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
                if (e.Property == itemsSourceProperty) {
                    // INotifyCollectionChanged is tested first, so a source that implements both
                    // interfaces is handled through its collection events only.
                    if (e.OldValue is INotifyCollectionChanged oldCollection)
                        WeakEventHandlerManager.Unsubscribe<NotifyCollectionChangedEventArgs, ChartElementCollection<T>>(oldCollection, nameof(oldCollection.CollectionChanged), OnSourceCollectionChanged);
                    else if (e.OldValue is IBindingList oldList)
                        WeakEventHandlerManager.Unsubscribe<ListChangedEventArgs, ChartElementCollection<T>>(oldList, nameof(oldList.ListChanged), OnSourceListChanged);

                    if (e.NewValue is INotifyCollectionChanged newCollection)
                        WeakEventHandlerManager.Subscribe<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, ChartElementCollection<T>> (
                            newCollection, nameof(newCollection.CollectionChanged), OnSourceCollectionChanged);
                    else if (e.NewValue is IBindingList newList)
                        WeakEventHandlerManager.Subscribe<IBindingList, ListChangedEventArgs, ChartElementCollection<T>> (
                            newList, nameof(newList.ListChanged), OnSourceListChanged);

                    // The whole list is rebuilt from the new source, and the return skips the
                    // template check below.
                    Populate();
                    return;
                }
                // A new template rebuilds every element, since the existing ones were made with
                // the old one.
                if (e.Property == itemTemplateProperty)
                    Populate();
            }
            private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
                switch (e.Action) {
                    case NotifyCollectionChangedAction.Add:
                        ProcessItemsAdded(e.NewStartingIndex, e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Removes as many elements as OldItems holds, starting at
                        // OldStartingIndex.
                        ProcessItemsRemoved(e.OldStartingIndex, e.OldItems.Count);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        ProcessItemsReplaced(e.NewStartingIndex, e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        Populate();
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Moves the single element at OldStartingIndex to NewStartingIndex.
                        ProcessItemsMoved(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                }
            }
            private void OnSourceListChanged(object sender, ListChangedEventArgs e) {
                // ListChangedEventArgs carries only indexes, so the added or changed item is read
                // back from the list itself.
                var list = (IBindingList) sender;
                switch (e.ListChangedType) {
                    case ListChangedType.ItemAdded:
                        ProcessItemsAdded(e.NewIndex, new[] { list[e.NewIndex] });
                        break;
                    case ListChangedType.ItemDeleted:
                        // For ItemDeleted the removed position is reported in NewIndex.
                        ProcessItemsRemoved(e.NewIndex, 1);
                        break;
                    case ListChangedType.ItemChanged:
                        // A set PropertyDescriptor means one property of the item changed; the
                        // element's DataContext is still that same object, so nothing is rebuilt.
                        if (e.PropertyDescriptor != null)
                            return;

                        ProcessItemsReplaced(e.NewIndex, new[] { list[e.NewIndex] });
                        break;
                    case ListChangedType.Reset:
                        Populate();
                        break;
                    case ListChangedType.ItemMoved:
                        ProcessItemsMoved(e.OldIndex, e.NewIndex);
                        break;
                }
            }
            /// <summary>
            /// Inserts at consecutive positions, for example index 2 with items a and b puts a at 2
            /// and b at 3. Each Insert raises its own collection change.
            /// </summary>
            private void ProcessItemsAdded(int index, IList items) {
                foreach (var item in items) {
                    Insert(index++, CreateFromSourceItem(item));
                }
            }
            /// <summary>
            /// Removes at the same index each time because later elements shift down: a count of 3
            /// at index 1 removes the elements first at 1, 2 and 3.
            /// </summary>
            private void ProcessItemsRemoved(int index, int count) {
                for (var i = 0; i < count; i++) {
                    RemoveAt(index);
                }
            }
            private void ProcessItemsReplaced(int index, IList items) {
                foreach(var item in items) {
                    this[index++] = CreateFromSourceItem(item);
                }
            }
            private void ProcessItemsMoved(int oldIndex, int newIndex) {
                // The existing element is kept, not rebuilt, and newIndex is applied after the
                // removal.
                var item = this[oldIndex];
                RemoveAt(oldIndex);
                Insert(newIndex, item);
            }
            private void Populate() {
                // Clearing first means a null source leaves the list empty.
                Clear();

                var source = Source;
                if (source == null)
                    return;
                foreach (var item in source) {
                    Add(CreateFromSourceItem(item));
                }
            }
            void ElementPropertyChanged(ChartElementChangedEventArgs e) {
                OnElementChanged?.Invoke(e);
            }
            private T CreateFromSourceItem(object item) {
                // An item that is already a T becomes the element itself, and its DataContext is
                // left as it was.
                if (item is T typedItem)
                    return typedItem;

                var template = DataTemplate;
                // The template is used only if it matches the item; if it does not match or does
                // not build a T, a new T is made instead.
                var newItem = (template != null && template.Match(item) ? template.Build(item) as T : null) ?? new T();
                newItem.DataContext = item;
                return newItem;
            }
            /// <summary>
            /// A clear raises a Reset with no OldItems, so the handlers are removed here, before
            /// the items are dropped.
            /// </summary>
            protected override void ClearItems() {
                foreach (var item in this) {
                    item.ChartElementChanged -= ElementPropertyChanged;
                }
                base.ClearItems();
            }
            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
                // Removed or replaced elements stop forwarding their changes here, and new ones
                // start below.
                if (e.OldItems?.Count > 0) {
                    foreach (var item in e.OldItems) {
                        if (item is IChartElement chartElement)
                            chartElement.ChartElementChanged -= ElementPropertyChanged;
                    }
                }
                if (e.NewItems?.Count > 0) {
                    foreach (var item in e.NewItems) {
                        if (item is IChartElement chartElement)
                            chartElement.ChartElementChanged += ElementPropertyChanged;
                    }
                }
                // All elements are renumbered from 1 after every change; removing the first of
                // three gives the other two 1 and 2. This runs before base, so listeners already
                // see the new indexes.
                if (isIndexedType.Value) {
                    for (var i = 0; i < Count; i++) {
                        ((IIndexedChartElement)this[i]).Index = i + 1;
                    }
                }
                base.OnCollectionChanged(e);
            }
    }
}
