/*
 * View-model for a tab row. It mirrors the row's tab items as PropertyGridTabItemData wrappers and
 * keeps SelectedItem and each wrapper's visibility in step with the row. Any change to Items,
 * whether from the sync helper or elsewhere, refreshes both. Selection flows both ways: a change
 * on the row is looked up among the wrappers, and a wrapper picked here is written back to the
 * row.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using ObservablePropertyAttribute = CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public partial class PropertyGridTabRowData : PropertyGridRowDataBase
    {
        [ObservableProperty]
        private PropertyGridTabItemData selectedItem;

        /// <summary>
        /// Keeps Items mirrored to the row's Items collection.
        /// </summary>
        readonly SyncCollectionHelper<PropertyGridTabItemData> syncCollectionHelper;

        public PropertyGridTabRowData(PropertyGridTabRow propertyGridRow) : base(propertyGridRow)
        {
            // Items is created and hooked before the helper gets its Source, so each wrapper added
            // during the first sync triggers a selection and visibility refresh.
            Items = new ObservableCollection<PropertyGridTabItemData>();
            Items.CollectionChanged += Items_CollectionChanged;
            // The helper gets a factory that wraps each source item and an empty second callback.
            syncCollectionHelper = new SyncCollectionHelper<PropertyGridTabItemData>(Items, x => new PropertyGridTabItemData((PropertyGridTabRowItem)x), x => { });
            syncCollectionHelper.Source = propertyGridRow.Items;
            // Suppose the row has tabs A and B with B selected. While wrapper A is added, the
            // selection has no wrapper yet, so SelectedItem is null. Once wrapper B is added,
            // SelectedItem becomes wrapper B. This call repeats the lookup after the sync ends.
            UpdateSelectedItem();
            TabRow.ItemsVisibilityChanged += TabRow_ItemsVisibilityChanged;
        }

        public ObservableCollection<PropertyGridTabItemData> Items { get; }

        PropertyGridTabRow TabRow => (PropertyGridTabRow)PropertyGridRow;

        void UpdateSelectedItem()
        {
            // Finds the wrapper whose Item equals the row's selection, or null if there is none.
            SelectedItem = Items.FirstOrDefault(x => x.Item == TabRow.SelectedItem);
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectedItem();
            UpdateItemsVisibility();
        }

        protected override PropertyGridRowControlBase CreateRowControlCore()
        {
            return new PropertyGridTabRowControl();
        }

        protected internal override object RecycleKey => "TabRow";

        protected override void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            base.OnRowPropertyChanged(e);
            if (e.Property == PropertyGridTabRow.SelectedItemProperty)
                UpdateSelectedItem();
        }

        private void TabRow_ItemsVisibilityChanged(object sender, EventArgs e)
        {
            UpdateItemsVisibility();
        }

        private void UpdateItemsVisibility()
        {
            // Each wrapper copies its item's IsActuallyVisible. This runs on any change to Items
            // and whenever the row reports that item visibility changed.
            foreach (var item in Items)
                item.IsVisible = item.Item.IsActuallyVisible;
        }

        partial void OnSelectedItemChanged(PropertyGridTabItemData value)
        {
            // Writes the selection back to the tab row. A null only means the row's selection has
            // no wrapper in Items yet, so the row keeps its own.
            if (value != null)
                TabRow.SelectedItem = value.Item;
        }
    }
}
