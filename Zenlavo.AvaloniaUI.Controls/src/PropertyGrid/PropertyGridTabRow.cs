/*
 * Groups property-grid rows into tabs, showing only the selected tab's rows in the grid.
 * PropertyGridTabRow holds PropertyGridTabRowItem children, either declared directly or built from
 * ItemsSource by a SyncCollectionHelper once a PropertyGridControl is attached. Each tab item
 * holds its own rows, declared or synced from RowsSource, and passes the grid and row-collection
 * changes on to them. Item collection changes, visibility changes and search-string changes all
 * re-check the selection, which falls back to the first visible tab. Changing the selection tells
 * the grid the old rows are gone, regenerates rows and refreshes row data.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Editors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;
using Avalonia.Controls.Templates;
using Avalonia.Controls;
using Avalonia.Metadata;
using Avalonia.Data;
using Avalonia.Collections;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridTabRow : PropertyGridRowBase {
        public static readonly DirectProperty<PropertyGridTabRow, PropertyGridTabRowItem> SelectedItemProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridTabRow, PropertyGridTabRowItem>(nameof(SelectedItem),
            o => o.SelectedItem, (o, v) => o.SelectedItem = v);

        public static readonly DirectProperty<PropertyGridTabRow, IEnumerable> ItemsSourceProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridTabRow, IEnumerable>(nameof(ItemsSource), o => o.ItemsSource, (o, v) => o.ItemsSource = v);
        
        /// <summary>
        /// ItemsSource changes are routed through OnItemsSourceChanged, which does nothing until a
        /// grid is attached.
        /// </summary>
        static PropertyGridTabRow() {
            ItemsSourceProperty.Changed.AddClassHandler<PropertyGridTabRow>((x, e) => x.OnItemsSourceChanged());
        }

        private PropertyGridTabRowItem selectedItem;
        private IEnumerable itemsSource;

        public PropertyGridTabRow() {
            // The add and remove callbacks keep the logical tree and each item's TabRow
            // back-reference in step with Items; the CollectionChanged hook then re-checks the
            // selection.
            Items = new PropertyGridItemsCollection<PropertyGridTabRowItem>(OnItemAdded, OnItemRemoved);
            Items.CollectionChanged += Items_CollectionChanged;
            syncCollectionHelper = new SyncCollectionHelper<PropertyGridTabRowItem>(Items, x => CreateTabItemFromSourceItem(x), x => OnTabSourceItemRemoved(x));
        }
        
        public PropertyGridTabRowItem SelectedItem {
            get { return selectedItem; }
            set {
                // Setting the same item again returns early, so the grid is not refreshed for
                // nothing.
                if (SelectedItem == value) {
                    return;
                }

                // Runs before the field changes, so at this point RowsCore still returns the old
                // tab's rows when the grid is told they are gone.
                PropertyGrid?.OnChildRowsRemoved(this);
                SetAndRaise(SelectedItemProperty, ref selectedItem, value);
                if(PropertyGrid == null) {
                    return;
                }

                // Regenerates rows for the new selection before the grid is told they are
                // populated and row data is refreshed; without a grid, only the field and change
                // notification are updated.
                RowsGenerator.UpdateRows(RowsCore, PropertyGrid, PropertyGrid);

                PropertyGrid.OnChildRowsPopulated(this);
                PropertyGrid.UpdateRowData();
            }
        }
        public IEnumerable ItemsSource {
            get => itemsSource;
            set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
        }

        [Content]
        public ObservableCollection<PropertyGridTabRowItem> Items { get; private set; }

        /// <summary>
        /// Only the selected tab's rows count as this row's rows; with no selection there are none.
        /// </summary>
        protected internal override IEnumerable<PropertyGridRowBase> RowsCore => SelectedItem?.Rows ?? Enumerable.Empty<PropertyGridRowBase>();
        /// <summary>
        /// Unlike RowsCore, this spans every tab, including hidden and unselected ones.
        /// </summary>
        protected internal override IEnumerable<PropertyGridRow> ChildRows => AllRows.SelectMany(x => x.ChildRows);
        private IEnumerable<PropertyGridRowBase> AllRows => Items.SelectMany(x => x.Rows);
        /// <summary>
        /// Counts this row plus the selected tab's rows. For example, a selected tab with two plain
        /// rows of count 1 gives 1 + 2 = 3, and no selection gives 1.
        /// </summary>
        protected internal override int TotalCount => 1 + RowsCore.Sum(x => x.TotalCount);
        protected internal override bool IsExpandedCore => true;

        internal event EventHandler ItemsVisibilityChanged;
        protected internal override PropertyGridRowDataBase CreateRowData() => new PropertyGridTabRowData(this);
        /// <summary>
        /// Order: the base stores the grid first, then ItemsSource is synced, since that needs the
        /// grid, then each tab refreshes its rows, and finally every row of every tab gets the
        /// grid.
        /// </summary>
        protected internal override void SetPropertyGrid(PropertyGridControl propertyGrid) {
            base.SetPropertyGrid(propertyGrid);
            OnItemsSourceChanged();
            foreach(var item in Items) {
                item.OnPropertyGridChanged();
            }
            foreach(var row in AllRows) {
                row.SetPropertyGrid(propertyGrid);
            }
        }
        /// <summary>
        /// A newly added tab is attached to the logical tree and told about the grid right away, so
        /// its rows pick it up even when it arrives after the grid is set.
        /// </summary>
        protected void OnItemAdded(PropertyGridTabRowItem item) {
            LogicalChildren.Add(item);
            item.TabRow = this;
            item.OnPropertyGridChanged();
        }
        protected void OnItemRemoved(PropertyGridTabRowItem item) {
            LogicalChildren.Remove(item);
            item.TabRow = null;
        }
        private SyncCollectionHelper<PropertyGridTabRowItem> syncCollectionHelper;
        /// <summary>
        /// The first tab whose rows match the grid's search criteria is selected when nothing is
        /// selected. Setting it regenerates rows, so the change is not forwarded as well. Otherwise
        /// the change goes to the grid, together with a flag saying whether it came from the
        /// selected tab.
        /// </summary>
        internal void OnRowsCollectionChanged(PropertyGridTabRowItem tabItem, NotifyCollectionChangedEventArgs e) {
            if(SelectedItem == null && PropertyGrid != null && tabItem.Rows.Any(x => PropertyGrid.FitSearchCriteria(x))) {
                SelectedItem = tabItem;
            }
            else {
                (PropertyGrid as IPropertyGridRowsOwner)?.OnRowsCollectionChanged(e, PropertyGrid, tabItem == SelectedItem);
            }
        }
        /// <summary>
        /// ItemsSource set before a grid is attached is not synced here; SetPropertyGrid calls this
        /// again later.
        /// </summary>
        private void OnItemsSourceChanged() {
            if(PropertyGrid != null) {
                syncCollectionHelper.Source = ItemsSource;
            }
        }
        internal PropertyGridTabRowItem CreateTabItemFromSourceItem(object item) {
            if(item is PropertyGridTabRowItem tabItem) {
                return tabItem;
            }
            // A source item that is already a tab item is used as is; otherwise the grid's row
            // template builds one. If there is no grid, no template, or a template result that is
            // not a PropertyGridTabRowItem, a default tab item is used instead, and the source
            // item becomes its DataContext.
            var result = PropertyGrid?.FindRowTemplate(item)?.Build(item) as PropertyGridTabRowItem ?? new PropertyGridTabRowItem();
            result.DataContext = item;
            return result;
        }
        internal void OnTabSourceItemRemoved(PropertyGridTabRowItem tabRowItem) {
            tabRowItem.DataContext = null;
        }
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            UpdateSelectedItemIfNeeded();
        }
        private void UpdateSelectedItemIfNeeded() {
            // Re-selects when the current tab is missing, hidden or filtered out by search, or has
            // been removed from Items. For example, if tab A is selected and the search filters it
            // out while B and C still match, B becomes selected; if none match, the selection
            // becomes null.
            if(SelectedItem == null || !SelectedItem.IsActuallyVisible || !Items.Contains(SelectedItem)) {
                SelectedItem = Items.Where(x => x.IsActuallyVisible).FirstOrDefault();
            }
        }
        protected internal override void ApplySearchString(string searchString) {
            foreach(var item in Items) {
                // An empty or null search string makes every tab fit; otherwise a tab fits only if
                // at least one of its rows matches the grid's search criteria.
                item.FitSearchString = string.IsNullOrEmpty(searchString) || item.Rows.Any(x => PropertyGrid.FitSearchCriteria(x));
            }
            UpdateSelectedItemIfNeeded();
            ItemsVisibilityChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Called by a tab item when its IsVisible changes, so a hidden selected tab gives way to
        /// the next visible one.
        /// </summary>
        internal void OnItemIsVisibleChanged() {
            UpdateSelectedItemIfNeeded();
            ItemsVisibilityChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    /// <summary>
    /// One tab of a PropertyGridTabRow: a header plus its own row collection. It reaches the grid
    /// only through its TabRow back-reference, so it has no grid until it is added to a tab row.
    /// </summary>
    public class PropertyGridTabRowItem : Control {
        static PropertyGridTabRowItem() {
            RowsSourceProperty.Changed.AddClassHandler<PropertyGridTabRowItem>((x, e) => x.OnRowsSourceChanged());
            IsVisibleProperty.Changed.AddClassHandler<PropertyGridTabRowItem>((x, e) => x.OnIsVisibleChanged());
        }
        public static readonly DirectProperty<PropertyGridTabRowItem, object> HeaderProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridTabRowItem, object>(nameof(Header),
            o => o.Header, (o, v) => o.Header = v);

        public static readonly DirectProperty<PropertyGridTabRowItem, IEnumerable> RowsSourceProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridTabRowItem, IEnumerable>(nameof(RowsSource),
            o => o.RowsSource, (o, v) => o.RowsSource = v);

        private object header;
        private IEnumerable rowsSource;
        
        public PropertyGridTabRowItem() {
            Rows = new PropertyGridItemsCollection<PropertyGridRowBase>(OnRowAdded, OnRowRemoved);
            Rows.CollectionChanged += Rows_CollectionChanged;
            // The lambdas read PropertyGrid when they run, not here; the helper's Source is only
            // assigned while a grid is present.
            syncCollectionHelper = new SyncCollectionHelper<PropertyGridRowBase>(Rows, x => PropertyGrid.CreateRowFromSourceItem(x), x => PropertyGrid.OnRowSourceItemRemoved(x));
        }
        internal bool FitSearchString { get; set; } = true;
        public object Header {
            get => header;
            set => SetAndRaise(HeaderProperty, ref header, value);
        }
        public IEnumerable RowsSource {
            get => rowsSource;
            set => SetAndRaise(RowsSourceProperty, ref rowsSource, value);
        }
        /// <summary>
        /// A tab counts as visible only if it is visible and also matches the current search.
        /// </summary>
        internal bool IsActuallyVisible => IsVisible && FitSearchString;
        [Content]
        public ObservableCollection<PropertyGridRowBase> Rows { get; }
        internal PropertyGridTabRow TabRow { get; set; }
        private PropertyGridControl PropertyGrid => TabRow?.PropertyGrid;
        private void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            TabRow?.OnRowsCollectionChanged(this, e);
        }
        private SyncCollectionHelper<PropertyGridRowBase> syncCollectionHelper;
        /// <summary>
        /// With RowsSource set, the rows are re-synced from it now that the grid may have changed;
        /// with no RowsSource, the declared rows are given the grid directly.
        /// </summary>
        internal void OnPropertyGridChanged() {
            if(RowsSource != null) {
                OnRowsSourceChanged();
            }
            else {
                foreach(var row in Rows) {
                    row.SetPropertyGrid(PropertyGrid);
                }
            }
        }
        private void OnRowsSourceChanged() {
            if(PropertyGrid != null) {
                syncCollectionHelper.Source = RowsSource;
            }
        }
        private void OnIsVisibleChanged() {
            TabRow?.OnItemIsVisibleChanged();
        }
        /// <summary>
        /// A row added before the tab has a TabRow gets a null grid here and receives the real one
        /// later from OnPropertyGridChanged or SetPropertyGrid.
        /// </summary>
        private void OnRowAdded(PropertyGridRowBase row) {
            LogicalChildren.Add(row);
            row.SetPropertyGrid(TabRow?.PropertyGrid);
        }
        private void OnRowRemoved(PropertyGridRowBase row) {
            LogicalChildren.Remove(row);
            row.SetPropertyGrid(null);
        }

    }
}
