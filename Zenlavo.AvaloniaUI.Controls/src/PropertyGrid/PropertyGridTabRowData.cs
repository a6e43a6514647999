/*
 * View model for a tab row. It mirrors the row's Items into PropertyGridTabItemData wrappers
 * through SyncCollectionHelper and keeps SelectedItem in sync in both directions with the row's
 * SelectedItem. Any change to the wrapper collection, and any ItemsVisibilityChanged from the row,
 * copies each item's IsActuallyVisible into its wrapper again. Each wrapper raises Header again
 * when the tab item's header changes.
 */
using Avalonia;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public partial class PropertyGridTabRowData : PropertyGridRowDataBase {
        private readonly SyncCollectionHelper<PropertyGridTabItemData> syncCollectionHelper;
        [ObservableProperty]
        PropertyGridTabItemData selectedItem;
        public PropertyGridTabRowData(PropertyGridTabRow propertyGridRow) : base(propertyGridRow) {
            Items = new ObservableCollection<PropertyGridTabItemData>();
            // Subscribed before the source is set, so the initial population already triggers the
            // selection and visibility updates.
            Items.CollectionChanged += Items_CollectionChanged;
             // The factory casts each source object to PropertyGridTabRowItem, so the row's Items
             // must hold only such items.
             syncCollectionHelper = new SyncCollectionHelper<PropertyGridTabItemData>(Items, x => {
                var item = (PropertyGridTabRowItem)x;
                return new PropertyGridTabItemData(item);
            });
            syncCollectionHelper.Source = propertyGridRow.Items;
            UpdateSelectedItem();
            TabRow.ItemsVisibilityChanged += TabRow_ItemsVisibilityChanged;
        }

        public ObservableCollection<PropertyGridTabItemData> Items { get; }
        PropertyGridTabRow TabRow => (PropertyGridTabRow)PropertyGridRow;
        private void UpdateSelectedItem() {
            // Matches by reference on the wrapped tab item. When nothing matches, SelectedItem
            // becomes null.
            SelectedItem = Items.FirstOrDefault(x => ReferenceEquals(x.Item, TabRow.SelectedItem));
        }
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e){
            UpdateSelectedItem();
            UpdateItemsVisibility();
        }

        protected override PropertyGridRowControlBase CreateRowControlCore() {
            return new PropertyGridTabRowControl();
        }
        protected override void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
            base.OnRowPropertyChanged(e);
            if(e.Property == PropertyGridTabRow.SelectedItemProperty)
                UpdateSelectedItem();
        }
        /// <summary>
        /// If the row reports this change back through SelectedItemProperty, UpdateSelectedItem
        /// finds the same wrapper, so the exchange stops there.
        /// </summary>
        partial void OnSelectedItemChanged(PropertyGridTabItemData value) {
            TabRow.SelectedItem = SelectedItem?.Item;
        }
        private void TabRow_ItemsVisibilityChanged(object sender, EventArgs e) {
            UpdateItemsVisibility();
        }
        private void UpdateItemsVisibility() {
            foreach (var item in Items) {
                item.IsVisible = item.Item.IsActuallyVisible;
            }
        }
    }
    public partial class PropertyGridTabItemData : ViewModelBase {
        public PropertyGridTabRowItem Item { get; }

        public object Header => Item.Header;

        [ObservableProperty]
        private bool isVisible;

        public PropertyGridTabItemData(PropertyGridTabRowItem item) {
            Item = item;
            item.PropertyChanged += Item_PropertyChanged;
        }
        private void Item_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == PropertyGridTabRowItem.HeaderProperty)
                OnPropertyChanged(nameof(Header));
        }

        public override string ToString() {
            // Falls back to an empty string when there is no header.
            return Header?.ToString() ?? string.Empty;
        }
    }
}
