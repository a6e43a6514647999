/*
 * Mirrors the tab row's items into an observable collection of item wrappers and keeps the
 * selection in step in both directions. When the row's selection changes, the matching wrapper is
 * picked. Setting SelectedItem writes the wrapped item back to the row. Each wrapper's IsVisible
 * is copied from its item whenever the collection changes or the row reports a visibility change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia;
using Avalonia.Data;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Model;
#nullable enable annotations

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;

public partial class PropertyGridTabRowData : PropertyGridRowDataBase {
    readonly SyncCollectionHelper<PropertyGridTabItemData> syncCollectionHelper;
    [ObservableProperty]
    PropertyGridTabItemData? selectedItem;
    public PropertyGridTabRowData(PropertyGridTabRow propertyGridRow) : base(propertyGridRow) {
        Items = [];
        // The handler is attached before Source is set, so the initial fill already updates
        // selection and visibility.
        Items.CollectionChanged += Items_CollectionChanged;
        // Each source object is cast to PropertyGridTabRowItem, and the second callback does
        // nothing.
        syncCollectionHelper = new SyncCollectionHelper<PropertyGridTabItemData>(Items, x => new PropertyGridTabItemData((PropertyGridTabRowItem)x), x => { });
        syncCollectionHelper.Source = propertyGridRow.Items;
        UpdateSelectedItem();
        TabRow.ItemsVisibilityChanged += TabRow_ItemsVisibilityChanged;
    }
    public ObservableCollection<PropertyGridTabItemData> Items { get; }
    PropertyGridTabRow TabRow => (PropertyGridTabRow)PropertyGridRow;
    void UpdateSelectedItem()
        => SelectedItem = Items.FirstOrDefault(x => x.Item == TabRow.SelectedItem);
    void Items_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
        UpdateSelectedItem();
        UpdateItemsVisibility();
    }
    protected override PropertyGridRowControlBase CreateRowControlCore() {
        return new PropertyGridTabRowControl();
    }
    protected internal override object RecycleKey => "TabRow";

    protected override void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
        base.OnRowPropertyChanged(e);
        if(e.Property == PropertyGridTabRow.SelectedItemProperty) {
            UpdateSelectedItem();
        }
    }

    void TabRow_ItemsVisibilityChanged(object? sender, EventArgs e) {
        UpdateItemsVisibility();
    }
    void UpdateItemsVisibility() {
        foreach(var item in Items) {
            item.IsVisible = item.Item.IsActuallyVisible;
        }
    }
    /// <summary>
    /// If the row reports the new selection back, UpdateSelectedItem finds the same wrapper, and
    /// the generated setter ignores the unchanged value.
    /// </summary>
    partial void OnSelectedItemChanged(PropertyGridTabItemData? value) {
        TabRow.SelectedItem = SelectedItem?.Item;
    }
}
