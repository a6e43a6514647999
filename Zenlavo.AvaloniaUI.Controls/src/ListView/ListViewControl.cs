/*
 * Shows the items of ItemsSource as a virtualized, optionally grouped list, with a DataController
 * doing the filtering, sorting and grouping. The DataController maps between source indices, row
 * indices (which include group rows) and visible indices. A VirtualizingWrapPanel found in the
 * template lays out the visible rows and calls back through IVirtualizingWrapPanelOwner to create,
 * recycle and prepare item and group containers. Focus is held as a row index and mirrored as an
 * object and a visible index, with guards so that a change to one updates the others once.
 * Selection lives in two row-index dictionaries kept in step with the SelectedItems list, and
 * SelectionChanged is batched behind a lock counter. Data work waits until the control is
 * initialized and no BeginDataUpdate lock is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.ListView.Data;
using Zenlavo.AvaloniaUI.Controls.ListView.Data.Internal;
using Zenlavo.AvaloniaUI.Controls.ListView.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Locker = Zenlavo.AvaloniaUI.Controls.Utils.Locker;

namespace Zenlavo.AvaloniaUI.Controls.ListView {
    /// <summary>
    /// Serves three roles: owner of the wrap panel, the data control that the DataController
    /// queries for filtering, field and focus information, and owner of the sort info collections.
    /// Many explicit interface members return fixed values or empty collections, so summaries,
    /// custom sorting and cell display text are not provided here.
    /// </summary>
    public class ListViewControl : TemplatedControl, IVirtualizingWrapPanelOwner, IDataControl, ISortedInfoCollectionOwner {
        /// <summary>
        /// Row index of the focused row. Its unset value is InvalidItemIndex, so clearing the
        /// property reports no focus rather than row 0. Changes are handled in
        /// OnFocusedItemIndexChanged, which also syncs FocusedItem, the visible index, container
        /// visuals and scrolling.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, int> FocusedItemIndexProperty =
            AvaloniaProperty.RegisterDirect<ListViewControl, int>(nameof(FocusedItemIndex),
                p => p.FocusedItemIndex, (p, val) => p.FocusedItemIndex = val, defaultBindingMode: BindingMode.OneWay, unsetValue: InvalidItemIndex);

        /// <summary>
        /// Data object of the focused row, or null when a group row is focused. Setting it from
        /// outside looks the object up and moves FocusedItemIndex to its row.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, object> FocusedItemProperty =
            AvaloniaProperty.RegisterDirect<ListViewControl, object>(nameof(FocusedItem),
                p => p.FocusedItem, (p, val) => p.FocusedItem = val, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Used as the ContentTemplate of every non-group container created by
        /// CreateContainerForItemOverride; when null, containers keep their default template.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty =
            AvaloniaProperty.Register<ListViewControl, IDataTemplate>(nameof(ItemTemplate));

        /// <summary>
        /// Used as the ContentTemplate of group-row containers when not null; the content these
        /// templates receive is the container's GroupData, not the raw group node.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate> GroupTemplateProperty =
            AvaloniaProperty.Register<ListViewControl, IDataTemplate>(nameof(GroupTemplate));

        /// <summary>
        /// The layout properties added from VirtualizingWrapPanel share the panel's property
        /// identity; when any of them changes, OnPropertyChanged copies the current values onto the
        /// panel through UpdatePanelParameters.
        /// </summary>
        public static readonly StyledProperty<double> ItemIndentProperty =
            VirtualizingWrapPanel.ItemIndentProperty.AddOwner<ListViewControl>();

        public static readonly StyledProperty<double> ItemWidthProperty =
            VirtualizingWrapPanel.ItemWidthProperty.AddOwner<ListViewControl>();

        public static readonly StyledProperty<double> ItemHeightProperty =
            VirtualizingWrapPanel.ItemHeightProperty.AddOwner<ListViewControl>();

        public static readonly StyledProperty<double> GroupHeightProperty =
            VirtualizingWrapPanel.GroupHeightProperty.AddOwner<ListViewControl>();

        public static readonly StyledProperty<ListViewItemLayoutMode> ItemLayoutModeProperty =
            VirtualizingWrapPanel.ItemLayoutModeProperty.AddOwner<ListViewControl>();

        /// <summary>
        /// Defaults to None, and in that mode SetSelected ignores every request to select, so
        /// nothing can be selected until the mode is changed.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, ListViewItemSelectionMode> SelectionModeProperty = AvaloniaProperty.RegisterDirect<ListViewControl, ListViewItemSelectionMode>
            (nameof(SelectionMode), p => p.SelectionMode, (p, val) => p.SelectionMode = val, ListViewItemSelectionMode.None);

        /// <summary>
        /// Reuses the ListBox SelectedItems property identity, with this control's lazily created
        /// list as the value.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, IList> SelectedItemsProperty =
            ListBox.SelectedItemsProperty.AddOwner<ListViewControl>(o => o.SelectedItems, (o, v) => o.SelectedItems = v);



        /// <summary>
        /// Attached property owned by ScrollViewer and hosted on any Control, with Auto as default,
        /// no inheritance and one-way binding by default.
        /// </summary>
        public static readonly AttachedProperty<ScrollBarVisibility> VerticalScrollBarVisibilityProperty =
AvaloniaProperty.RegisterAttached<ScrollViewer, Control, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility), ScrollBarVisibility.Auto, false, BindingMode.OneWay);

        public static readonly StyledProperty<string> ItemClassProperty =
            VirtualizingWrapPanel.ItemClassProperty.AddOwner<ListViewControl>();

        public static readonly StyledProperty<string> GroupClassProperty =
            VirtualizingWrapPanel.GroupClassProperty.AddOwner<ListViewControl>();

        /// <summary>
        /// Defaults to true; the value is pushed into DataController.AutoExpandAllGroups by the
        /// constructor and again each time it changes.
        /// </summary>
        public static readonly StyledProperty<bool> AutoExpandAllGroupsProperty =
            AvaloniaProperty.Register<ListViewControl, bool>("AutoExpandAllGroups", true, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Shared "no row" marker for focus, selection requests and parent lookups: SetSelected
        /// ignores it, UpdateParentSelectedState stops at it, and IsGroupActualExpanded treats it
        /// as the root above top-level groups.
        /// </summary>
        public const int InvalidItemIndex = int.MinValue;

        /// <summary>
        /// Changing the source clears the row-index selection dictionaries, rebinds the
        /// DataController inside a batch update and then reinitializes focus and selection.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, IEnumerable> ItemsSourceProperty =
            AvaloniaProperty.RegisterDirect<ListViewControl, IEnumerable>(nameof(ItemsSource), (o) => o.ItemsSource,
                (o, v) => o.ItemsSource = v);

        /// <summary>
        /// Once initialized, a non-blank value becomes an OR of Contains tests over every named
        /// field, which FilterData then ANDs with the parsed FilterString expression.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, string> SearchTextProperty =
            AvaloniaProperty.RegisterDirect<ListViewControl, string>(nameof(SearchText),
                o => o.SearchText, (o, v) => o.SearchText = v);

        /// <summary>
        /// Parsed with Expr.Parse when it changes after initialization, and the result becomes one
        /// operand of the combined filter expression.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, string> FilterStringProperty =
            AvaloniaProperty.RegisterDirect<ListViewControl, string>(nameof(FilterString),
                o => o.FilterString, (o, v) => o.FilterString = v);

        /// <summary>
        /// Number of grouping levels exposed to the sort info owner and, through
        /// DataController.DataControl, to the panel as MaxGroupLevel. A change reloads data and
        /// moves focus to the initial row.
        /// </summary>
        public static readonly StyledProperty<int> GroupCountProperty =
            AvaloniaProperty.Register<ListViewControl, int>(nameof(GroupCount));

        /// <summary>
        /// Copied onto each ListViewGroupControl as LevelIndent when its container is prepared.
        /// </summary>
        public static readonly StyledProperty<double> GroupLevelIndentProperty =
            AvaloniaProperty.Register<ListViewControl, double>(nameof(GroupLevelIndent));

        /// <summary>
        /// Direct routing, so handlers on this control receive it but ancestors do not; it is
        /// raised from OnItemClickCore.
        /// </summary>
        public static readonly RoutedEvent<ListViewItemClickEventArgs> ItemClickEvent =
            RoutedEvent.Register<ListViewControl, ListViewItemClickEventArgs>(nameof(ItemClick),
                RoutingStrategies.Direct);

        /// <summary>
        /// IsAutoWidth and MaxColumnCount are registered as measure-affecting in the constructor,
        /// and their change handler also invalidates the panel's measure through MxLayoutHelper.
        /// </summary>
        public static readonly StyledProperty<bool> IsAutoWidthProperty =
            AvaloniaProperty.Register<ListViewControl, bool>(nameof(IsAutoWidth));

        public static readonly StyledProperty<bool> IsAutoHeightProperty =
          AvaloniaProperty.Register<ListViewControl, bool>(nameof(IsAutoHeight));

        public static readonly StyledProperty<int> MaxRowCountProperty =
          AvaloniaProperty.Register<ListViewControl, int>(nameof(MaxRowCount));

        /// <summary>
        /// Copied onto the panel as StretchItemVertically whenever UpdatePanelParameters runs.
        /// </summary>
        public static readonly DirectProperty<ListViewControl, bool> StretchItemVerticallyProperty =
            AvaloniaProperty.RegisterDirect<ListViewControl, bool>(nameof(StretchItemVertically),
                o => o.StretchItemVertically, (o, v) => o.StretchItemVertically = v);

        public bool StretchItemVertically {
            get => stretchItemVertically;
            set => SetAndRaise(StretchItemVerticallyProperty, ref stretchItemVertically, value);
        }

        public int MaxRowCount {
            get => GetValue(MaxRowCountProperty);
            set => SetValue(MaxRowCountProperty, value);
        }

        public bool IsAutoHeight {
            get => GetValue(IsAutoHeightProperty);
            set => SetValue(IsAutoHeightProperty, value);
        }

        public bool IsAutoWidth {
            get => GetValue(IsAutoWidthProperty);
            set => SetValue(IsAutoWidthProperty, value);
        }

        public int MaxColumnCount {
            get => GetValue(MaxColumnCountProperty);
            set => SetValue(MaxColumnCountProperty, value);
        }

        /// <summary>
        /// Defaults to Alphabetical; a change reloads the data through UpdateData, which is skipped
        /// while update-locked or before initialization.
        /// </summary>
        public TextSortMode TextSortMode {
            get => GetValue(TextSortModeProperty);
            set => SetValue(TextSortModeProperty, value);
        }

        public static readonly StyledProperty<TextSortMode> TextSortModeProperty =
            AvaloniaProperty.Register<ListViewControl, TextSortMode>(nameof(TextSortMode), TextSortMode.Alphabetical);

        public static readonly StyledProperty<int> MaxColumnCountProperty =
            AvaloniaProperty.Register<ListViewControl, int>(nameof(MaxColumnCount));

        /// <summary>
        /// Held between BeginDataUpdate and EndDataUpdate or CancelDataUpdate; while it is held,
        /// UpdateData, UpdateScrollPanel and FilterData return without doing any work.
        /// </summary>
        private readonly Locker updateLocker = new Locker();
        /// <summary>
        /// Breaks the cycle between FocusedItem and FocusedItemIndex. UpdateFocusedItem sets
        /// FocusedItem under this lock, so OnFocusedItemChanged finds it locked and does not
        /// recompute the index. Likewise, a FocusedItem change sets the index under the lock, so
        /// the resulting UpdateFocusedItem call is skipped.
        /// </summary>
        private readonly Locker updateFocusedItemLocker = new Locker();
        /// <summary>
        /// Visible index of the focused row; -1 before any focus has been mapped.
        /// </summary>
        private int focusedVisibleIndex = -1;
        private bool stretchItemVertically;
        /// <summary>
        /// One instance is refilled through SetArgs for every row the FilterItem handler is asked
        /// about, so a handler that keeps a reference sees it overwritten by the next row.
        /// </summary>
        private readonly ListViewFilterEventArgs filterEventArgs = new ListViewFilterEventArgs();
        private int focusedItemIndex = InvalidItemIndex;
        private readonly SortInfoCollection sortInfoCore;
        private readonly ListViewFieldInfoCollection fieldInfos;
        /// <summary>
        /// Two distinct identity objects handed to the panel as recycle keys: group rows get
        /// groupRecycleKey and other non-control items get defaultRecycleKey.
        /// </summary>
        private readonly object groupRecycleKey = new object();
        private readonly object defaultRecycleKey = new object();
        private string searchText;
        private string filterString;
        private IEnumerable itemsSource;
        private IList selectedItems;
        private NotificationController selectedItemsNotificationController;
        private ListViewItemSelectionMode selectionMode;
        private object focusedItem;
        /// <summary>
        /// While true, ClearSelection leaves the selectedItems list alone. It is set while handling
        /// changes that came from that list, so the handler does not write back into the list it is
        /// reacting to.
        /// </summary>
        protected bool suppressModifySelectedItems;
        /// <summary>
        /// Selection state of data rows keyed by row index. Deselected rows keep an entry with
        /// false rather than being removed, so counts must filter on the value, as
        /// GetSelectedIndices does.
        /// </summary>
        private Dictionary<int, bool> itemsSelection = new Dictionary<int, bool>();
        /// <summary>
        /// Selection state of group rows keyed by row index; a row index is looked up here or in
        /// itemsSelection depending on whether the DataController reports it as a group row.
        /// </summary>
        private Dictionary<int, bool> groupsSelection = new Dictionary<int, bool>();
        /// <summary>
        /// Visible index where a Shift range selection starts; -1 means there is no anchor, and the
        /// next Shift click takes the focused row as the anchor.
        /// </summary>
        protected internal int SelectionAnchorStart { get; private set; } = -1;
        private ListViewCustomGroupValueDisplayTextEventArgs customGroupValueDisplayTextEventArgs = new ListViewCustomGroupValueDisplayTextEventArgs();

        /// <summary>
        /// The AffectsMeasure registration runs on every construction. The field info and sort
        /// collections are created before the DataController, which receives this control as its
        /// owner, and the auto-expand setting is then pushed into it.
        /// </summary>
        public ListViewControl() {
            Layoutable.AffectsMeasure<ListViewControl>(IsAutoWidthProperty, MaxColumnCountProperty);
            fieldInfos = new ListViewFieldInfoCollection(this);
            sortInfoCore = new SortInfoCollection(this);
            SortInfo = new ListViewSortInfoCollection(this);
            DataController = new ListViewDataController(this);
            UpdateDataControllerAutoExpandAllGroups();
        }


        private ListViewFieldInfoCollection FieldInfos => fieldInfos;

        int ISortedInfoCollectionOwner.GroupCount => GroupCount;

        /// <summary>
        /// Called when a batch of sort info changes ends; UpdateData reloads the controller unless
        /// an update lock is held or the control is not yet initialized.
        /// </summary>
        void ISortedInfoCollectionOwner.OnEndUpdate()
        {
            UpdateData();
        }

        ICollection ISortedInfoCollectionOwner.FieldInfos => FieldInfos;

        /// <summary>
        /// No summaries are supported, so both summary lists are empty arrays.
        /// </summary>
        IList<SummaryItem> IDataControl.TotalSummaries => Array.Empty<SummaryItem>();

        IList<SummaryItem> IDataControl.GroupSummaries => Array.Empty<SummaryItem>();

        public ScrollBarVisibility VerticalScrollBarVisibility {
            get => GetValue(VerticalScrollBarVisibilityProperty);
            set => SetValue(VerticalScrollBarVisibilityProperty, value);
        }

        public IDataTemplate ItemTemplate {
            get => GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public IDataTemplate GroupTemplate {
            get => GetValue(GroupTemplateProperty);
            set => SetValue(GroupTemplateProperty, value);
        }

        public int GroupCount
        {
            get => GetValue(GroupCountProperty);
            set => SetValue(GroupCountProperty, value);
        }

        public double GroupLevelIndent
        {
            get => GetValue(GroupLevelIndentProperty);
            set => SetValue(GroupLevelIndentProperty, value);
        }

        public bool AutoExpandAllGroups
        {
            get => GetValue(AutoExpandAllGroupsProperty);
            set => SetValue(AutoExpandAllGroupsProperty, value);
        }

        public string SearchText {
            get => searchText;
            set => SetAndRaise<string>(SearchTextProperty, ref searchText, value);
        }

        public string FilterString {
            get => filterString;
            set => SetAndRaise<string>(FilterStringProperty, ref filterString, value);
        }

        public event System.EventHandler<ListViewFilterEventArgs> FilterItem;
        public event System.EventHandler<ListViewCustomGroupValueDisplayTextEventArgs> CustomGroupValueDisplayText;

        /// <summary>
        /// Keeps focus on the same object after a data reload. It looks up the row of FocusedItem
        /// and falls back to GetInitialItemIndex when the lookup is negative. If the index is
        /// unchanged, no property change fires, so FocusedItem is refreshed directly so that it
        /// matches the row now at that index.
        /// </summary>
        protected internal void InitializeFocusedItemIndex() {
            var focusedItemIndex = DataController.GetRowIndexByItem(FocusedItem);
            if(focusedItemIndex < 0) {
                focusedItemIndex = GetInitialItemIndex();
            }
            if(FocusedItemIndex != focusedItemIndex) {
                FocusedItemIndex = focusedItemIndex;
            } else {
                UpdateFocusedItem();
            }
        }
        internal void UpdateFocusedItem() {
            updateFocusedItemLocker.DoLockedActionIfNotLocked(() => {
                // Group rows carry no data item, so focusing one sets FocusedItem to null.
                FocusedItem = IsGroupRow(FocusedItemIndex) ? null : DataController.GetItemByRowIndex(FocusedItemIndex);
            });
        }
        private bool IsGroupRow(int itemIndex) {
            return  DataController.IsGroupRow(itemIndex);
        }
        /// <summary>
        /// Empty data gives InvalidItemIndex. Ungrouped data gives row 0. With groups, row 0 is
        /// used only when every group above it is expanded; otherwise the row at visible index 0 is
        /// used. For example, if the first group is collapsed, the top visible row is that group's
        /// header, and its row index is returned.
        /// </summary>
        private int GetInitialItemIndex() {
            if(VisibleItemCount == 0)
                return InvalidItemIndex;
            if(DataController.GroupNodes.Count > 0) {
                var parentRowIndex = DataController.GetParentRowIndex(0);
                if(IsGroupActualExpanded(parentRowIndex))
                    return 0;
                return DataController.GetRowIndex(0);
            }
            return 0;
        }
        /// <summary>
        /// Expanded means expanded all the way up: it checks this group, then recurses to the
        /// parent until the parent is InvalidItemIndex. For example, if group B is expanded but its
        /// parent A is collapsed, the result is false.
        /// </summary>
        private bool IsGroupActualExpanded(int groupIndex) {
            if(!DataController.IsGroupRowExpanded(groupIndex))
                return false;
            var parentRowIndex = DataController.GetParentRowIndex(groupIndex);
            return parentRowIndex == InvalidItemIndex || IsGroupActualExpanded(parentRowIndex);
        }
        protected int VisibleItemCount => DataController.VisibleRowCount;
        /// <summary>
        /// Setting the same value does nothing; otherwise the new visible index is stored and
        /// OnFocusedVisibleIndexChanged maps it to a row and assigns FocusedItemIndex.
        /// </summary>
        protected internal int FocusedVisibleIndex {
            get => focusedVisibleIndex;
            set {
                if(FocusedVisibleIndex == value)
                    return;
                int oldIndex = FocusedVisibleIndex;
                focusedVisibleIndex = value;
                OnFocusedVisibleIndexChanged(oldIndex);
            }
        }
        protected virtual void OnFocusedVisibleIndexChanged(int oldIndex) {
            // Converts the visible index to a row index. OnFocusedItemIndexChanged only writes
            // FocusedVisibleIndex back when the two disagree, so this round trip does not loop.
            this.FocusedItemIndex = DataController.GetRowIndex(FocusedVisibleIndex);
        }
        protected internal SortInfoCollection SortInfoCore => sortInfoCore;
        public ListViewSortInfoCollection SortInfo {get;}
        bool IDataControl.HasPostponedUpdateActions => false;

        void IDataControl.OnDataColumnsPopulated() {}



        void IDataControl.UpdateFocusedRowVisibleIndex()
        {
        }
        bool IDataControl.AutoGenerateColumns => true;
        /// <summary>
        /// A filter counts as present when the DataController has an expression or a FilterItem
        /// handler is attached; either one makes the controller consult CustomRowFilter.
        /// </summary>
        bool IDataControl.HasFilter => DataController.FilterExpression != null || HasCustomFilterHandler;
        int IDataControl.FocusedVisibleIndex
        {
            get => FocusedVisibleIndex;
            set => FocusedVisibleIndex = value;
        }
        int IDataControl.FocusedRowIndex
        {
            get => FocusedItemIndex;
            set => FocusedItemIndex = value;
        }
        IDataFieldInfo IDataControl.FocusedFieldInfo => null;
        bool IDataControl.IsUpdateLocked => updateLocker.IsLocked;
        bool IDataControl.HasAutoFilter => false;

        bool IDataControl.HasCustomSortingHandler => false;
        SortInfoCollection IDataControl.SortInfos => sortInfoCore;
        DataController IDataControl.DataController => DataController;

        IEnumerable<IDataFieldInfo> IDataControl.FieldInfos => fieldInfos;

        IDataFieldInfo IDataControl.GetFieldInfo(string fieldName)
        {
            return FieldInfos[fieldName];
        }
        void IDataControl.OnStartSorting() { }
        void IDataControl.OnEndSorting() { }
        void IDataControl.UpdateFocusedItem()
        {
            UpdateFocusedItem();
        }
      void IDataControl.InitializeFocusedItemIndex()
      {
        InitializeFocusedItemIndex();
      }
        void IDataControl.EnqueueUpdateScrollPanel()
        {
            UpdateScrollPanel();
        }
        /// <summary>
        /// Rebuilds the field list from the DataController's current data columns every time,
        /// whatever the flags say, so sort info applied to fields must be reassigned afterwards,
        /// which UpdateSortInfo does.
        /// </summary>
        void IDataControl.PopulateFieldInfos(bool forcePopulate, bool populateDataColumns)
        {
            FieldInfos.Clear();
            foreach (var dataColumn in DataController.DataColumns)
            {
                FieldInfos.Add(CreateFieldInfo(dataColumn));
            }
        }

        private ListViewDataFieldInfo CreateFieldInfo(DataColumnInfo dataColumn)
        {
            return new ListViewDataFieldInfo(dataColumn);
        }
        /// <summary>
        /// Returns empty text for every cell; cell values still come from GetCellValue.
        /// </summary>
        string IDataControl.GetCellDisplayText(int index, object item, IDataFieldInfo info)
        {
            return string.Empty;
        }
        object IDataControl.GetCellValue(object item, IDataFieldInfo info)
        {
            return DataController.GetCellValue(item, info.FieldName);
        }
        int? IDataControl.CustomCompare(IDataFieldInfo column, int sourceIndex1, int sourceIndex2, object value1, object value2)
        {
            return null;
        }
        object IDataControl.CustomSummary(SummaryItem summaryItem, IEnumerable<int> rowIndexes)
        {
            throw new NotSupportedException();
        }
        DataColumnInfo IDataControl.CreateDataColumn(PropertyDescriptor pd)
        {
            return new DataColumnInfo(pd);
        }

        IEnumerable<PropertyDescriptor> IDataControl.GetUnboundColumnDescriptors()
        {
            return Array.Empty<PropertyDescriptor>();
        }
        protected virtual bool HasCustomFilterHandler => FilterItem != null;
        /// <summary>
        /// The index is a source index. The shared args receive that index, the item at it and the
        /// result already computed by the expression filter, and the handler's final Visible value
        /// decides whether the row is shown.
        /// </summary>
        bool IDataControl.CustomRowFilter(int index, bool calculatedResult) {
            filterEventArgs.SetArgs(index, DataController.GetItemBySourceIndex(index), calculatedResult);
            FilterItem?.Invoke(this, filterEventArgs);
            return filterEventArgs.Visible;
        }
        bool? IDataControl.CustomColumnGroup(IDataFieldInfo dataFieldInfo, int sourceIndex1, int sourceIndex2, object value1, object value2)
        {
            return null;
        }

        bool IDataControl.RequestUpdateVisibleRowCell(int visibleSourceIndex, IDataFieldInfo info) {
            return true;
        }
        protected internal bool IsUpdateLocked => updateLocker.IsLocked;
        protected internal virtual bool SubscribePropertyChangedForVisibleRows => true;
        protected bool ItemSupportsNotifications(object item, IDataFieldInfo info)
        {
            return item is INotifyPropertyChanged;
        }
        /// <summary>
        /// Pairs with EndDataUpdate; while the lock is held, data reloads, filtering and panel
        /// invalidation are skipped.
        /// </summary>
        public virtual void BeginDataUpdate() {
            updateLocker.Lock();
        }
        /// <summary>
        /// Only when EndDataUpdateCore actually reloaded data are focus and selection reinitialized
        /// against the new rows.
        /// </summary>
        public virtual void EndDataUpdate(){
            if(EndDataUpdateCore()) {
                InitializeFocusAndSelection();
            }
        }
        /// <summary>
        /// Unlocks first, then checks again: if the lock is still reported as held, or the control
        /// is not initialized, nothing is reloaded and false is returned.
        /// </summary>
        protected bool EndDataUpdateCore() {
            CancelDataUpdate();
            if(IsUpdateLocked || !IsInitialized)
                return false;
            UpdateData();
            return true;
        }
        public void CancelDataUpdate() {
            updateLocker.Unlock();
        }
        protected internal void InitializeFocusAndSelection() {
            InitializeFocusedItemIndex();
            InitializeSelection();
        }
        /// <summary>
        /// Reloads the controller without the lock and initialization checks of UpdateData; the
        /// following panel invalidation still applies those checks.
        /// </summary>
        public void RefreshData()
        {
            DataController.UpdateData(false);
            UpdateScrollPanel();
        }
        protected void UpdateData() {
            if(IsUpdateLocked || !IsInitialized)
                return;
                DataController.UpdateData(false);
                UpdateScrollPanel();
        }
        public void ExpandAllGroups() {
            DataController.ExpandAllGroups();
            UpdateScrollPanel();
        }
        public void CollapseAllGroups() {
            DataController.CollapseAllGroups();
            UpdateScrollPanel();
        }
        public int GetVisibleItemIndexByItemIndex(int rowIndex) {
            return DataController.GetVisibleIndexByRowIndex(rowIndex);
        }
        public int GetItemIndexByVisibleItemIndex(int visibleRowIndex) {
            return DataController.GetRowIndex(visibleRowIndex);
        }
        public int GetSourceItemIndexByItemIndex(int rowIndex) {
            return DataController.GetSourceIndexByRowIndex(rowIndex);
        }
        public int GetItemIndexBySourceItemIndex(int sourceItemIndex) {
            return DataController.GetRowIndexBySourceIndex(sourceItemIndex);
        }
        public int GetSourceItemIndexByVisibleItemIndex(int visibleRowIndex) {
            return DataController.GetSourceIndexByVisibleIndex(visibleRowIndex);
        }
        public int GetVisibleItemIndexBySourceItemIndex(int sourceItemIndex) {
            return DataController.GetVisibleIndexBySourceIndex(sourceItemIndex);
        }
        public int GetParentItemIndex(int itemIndex) {
            return DataController.GetParentRowIndex(itemIndex);
        }
        public int GetItemLevel(int itemIndex) {
            return DataController.GetRowLevel(itemIndex);
        }
        public void ExpandGroup(int rowIndex) {
            DataController.ExpandGroupRow(rowIndex);
            UpdateScrollPanel();
        }
        /// <summary>
        /// After collapsing, focus moves to the group row's own visible index, since its children
        /// are no longer shown.
        /// </summary>
        public void CollapseGroup(int rowIndex) {
            DataController.CollapseGroupRow(rowIndex);
            FocusedVisibleIndex = DataController.GetVisibleIndexByRowIndex(rowIndex);
            UpdateScrollPanel();
        }
        public bool IsGroupExpanded(int itemIndex) {
            return DataController.IsGroupRowExpanded(itemIndex);
        }
        public object GetGroupValue(int itemIndex) {
            return DataController.GetGroupRowValue(itemIndex);
        }
        public int GetGroupChildrenCount(int itemIndex) {
            return DataController.GetGroupChildCount(itemIndex);
        }
        public int GetGroupChildrenCount() {
            return DataController.GetGroupChildCount();
        }
        public int GetGroupChildItemIndex(int itemIndex, int childIndex) {
            return DataController.GetGroupChildRowIndex(itemIndex, childIndex);
        }
        public int GetGroupChildItemIndex(int childIndex) {
            return DataController.GetGroupChildRowIndex(childIndex);
        }
        /// <summary>
        /// The index here is a visible index, converted to a row index before the event is raised.
        /// The default text is the value's ToString, or empty for null, and it is returned
        /// unchanged when no handler is attached.
        /// </summary>
        internal string GetGroupValueDisplayText(int index, IDataFieldInfo fieldInfo, object groupValue) {
            var defaultDisplayText = groupValue != null ? groupValue.ToString() : string.Empty;
            if(CustomGroupValueDisplayText == null) 
                return defaultDisplayText;
            return RaiseCustomGroupValueDisplayText(DataController.GetRowIndex(index), (ListViewDataFieldInfo)fieldInfo, groupValue, defaultDisplayText);
        }
        /// <summary>
        /// Converts the row index to a visible index and asks the panel to bring it in with top
        /// alignment; it does nothing before the template supplies a panel.
        /// </summary>
        public void ScrollTo(int itemIndex) {
            PanelCore?.ScrollIntoViewCoreTop(GetVisibleItemIndexByItemIndex(itemIndex));
        }
        public int GetGroupIndex(string fieldName, object groupValue) {
            return DataController.GetGroupRowIndex(fieldName, groupValue);
        }
        /// <summary>
        /// The index is passed through to the panel, and the action runs only on a realized
        /// container, cast to ListViewItemControl.
        /// </summary>
        protected internal void UpdateVisibleItem(int index, Action<ListViewItemControl> action) {
            PanelCore?.UpdateContainer(index, (x) => {
                action((ListViewItemControl)x);
            });
        }
        protected DataController DataController { get; }
        public IEnumerable ItemsSource {
            get => itemsSource;
            set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
        }

        public event EventHandler<ListViewItemClickEventArgs> ItemClick {
            add => AddHandler(ItemClickEvent, value);
            remove => RemoveHandler(ItemClickEvent, value);
        }
        /// <summary>
        /// With a non-empty SelectedItems list, the list is rebuilt from the index dictionaries.
        /// Otherwise the focused row is selected, which SetSelected ignores under mode None or for
        /// InvalidItemIndex.
        /// </summary>
        protected void InitializeSelection() {
            if(HasSelectedItems) {
                SynchronizeSelectedItemsByIndices();
                OnSelectedItemsChanged();
            } else {
                SetSelected(FocusedItemIndex, true);
            }
        }
        /// <summary>
        /// Reading SelectedItems here creates the default list on first use.
        /// </summary>
        protected bool HasSelectedItems => SelectedItems.Count > 0;
        /// <summary>
        /// The getter lazily creates an observable list, subscribes to its changes and fills it
        /// from the current indices. The setter swaps subscriptions, rebuilds the index
        /// dictionaries from the new list's items, and then refills that list from the indices.
        /// </summary>
        public IList SelectedItems {
            get {
                if(selectedItems == null) {
                    selectedItems = CreateDefaultSelectedItemsCollection();
                    SubscribeSelectedItems(selectedItems);
                    UpdateSelectedItemsSource();
                }
                return selectedItems;
            }
            set {
                UnsubscribeSelectedItems(selectedItems);
                this.selectedItems = value;
                SubscribeSelectedItems(selectedItems);
                SynchronizeIndicesBySelectedItems();
                OnSelectedItemsChanged();
            }
        }
        /// <summary>
        /// Each listed item is looked up by row and marked selected. Two items that resolve to the
        /// same row index make Dictionary.Add throw, so the list must not contain the same row
        /// twice.
        /// </summary>
        private void SynchronizeIndicesBySelectedItems() {
            itemsSelection.Clear();
            groupsSelection.Clear();
            foreach(var item in SelectedItems) {
                var index = GetItemIndex(item);
                itemsSelection.Add(index, true);
            }
        }
        /// <summary>
        /// The indices are captured before the list is cleared. If the list raises Reset on Clear,
        /// as ObservableCollection does, the change handler wipes both dictionaries. The Add calls
        /// that follow then restore each row through the handler's selection path.
        /// </summary>
        private void SynchronizeSelectedItemsByIndices() {
            var indexes = GetSelectedIndices();
            selectedItems.Clear();
            for(int i = 0; i < indexes.Length; i++) {
                selectedItems.Add(GetItemByIndex(indexes[i]));
            }
        }
        private void UpdateSelectedItemsSource() {
            if(selectedItems == null)
                return;
                SynchronizeSelectedItemsByIndices();
        }
        private object GetItemByIndex(int index) {
            return DataController.GetItemByRowIndex(index);
        }
        private void OnSelectedItemsChanged() {
            UpdateSelectedItemsSource();
        }
        private IList CreateDefaultSelectedItemsCollection() {
            return new ObservableCollection<object>();
        }
        private void UnsubscribeSelectedItems(IList items) {
            if(selectedItemsNotificationController != null) {
                selectedItemsNotificationController.Dispose();
                selectedItemsNotificationController = null;
            }
        }
        private void SubscribeSelectedItems(IList items) {
            if(items == null) return;
            selectedItemsNotificationController = NotificationController.Create(items, SelectedItemsCollectionChanged);
        }
        /// <summary>
        /// Reset clears all selection state while leaving the list untouched. Removed items are
        /// deselected by row. Added items are selected by row with list writes suppressed, and
        /// group rows are skipped, so group selection is never driven from the list.
        /// </summary>
        void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if(e.Action == NotifyCollectionChangedAction.Reset) {
                suppressModifySelectedItems = true;
                try {
                    ClearSelection();
                }
                finally {
                    suppressModifySelectedItems = false;
                }
            }
            else {
                if(e.OldItems != null) {
                    foreach(var item in e.OldItems) {
                        var index = GetItemIndex(item);
                        SetSelected(index, false);
                    }
                }
                if(e.NewItems != null) {
                    suppressModifySelectedItems = true;
                    try {
                        foreach(var item in e.NewItems) {
                            var index = GetItemIndex(item);
                            if(!IsGroupRow(index))
                                SetSelected(index, true);
                        }
                    }
                    finally {
                        suppressModifySelectedItems = false;
                    }
                }
            }
        }

        /// <summary>
        /// Row index of an object as the DataController reports it; callers pass the result
        /// straight on, so a not-found result reaches SetSelected or the dictionaries as is.
        /// </summary>
        private int GetItemIndex(object item) {
            return this.DataController.GetRowIndexByItem(item);
        }

        public string ItemClass
        {
            get => GetValue(ItemClassProperty);
            set => SetValue(ItemClassProperty, value);
        }
        
        public string GroupClass
        {
            get => GetValue(GroupClassProperty);
            set => SetValue(GroupClassProperty, value);
        }

        public ListViewItemSelectionMode SelectionMode {
            get => selectionMode;
            set => SetAndRaise(SelectionModeProperty, ref selectionMode, value);
        }

        public int FocusedItemIndex
        {
            get => focusedItemIndex;
            set => SetAndRaise(FocusedItemIndexProperty, ref focusedItemIndex, value);
        }
        public object FocusedItem
        {
            get => focusedItem;
            set => SetAndRaise(FocusedItemProperty, ref focusedItem, value);
        }
        public double ItemWidth
        {
            get => GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }
        public double ItemHeight
        {
            get => GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public double GroupHeight
        {
            get => GetValue(GroupHeightProperty);
            set => SetValue(GroupHeightProperty, value);
        }
        public double ItemIndent
        {
            get => GetValue(ItemIndentProperty);
            set => SetValue(ItemIndentProperty, value);
        }
        public ListViewItemLayoutMode ItemLayoutMode
        {
            get => GetValue(ItemLayoutModeProperty);
            set => SetValue(ItemLayoutModeProperty, value);
        }
        protected internal VirtualizingWrapPanel PanelCore { get; private set; }
        protected internal ScrollViewer ScrollViewer { get; private set; }
        ExpressionNode SearchFilterExpression { get; set; }
        ExpressionNode FilterExpression { get; set; }
        /// <summary>
        /// Detaches the scroll handler from the previous ScrollViewer before replacing it, so a
        /// reapplied template does not leave the old viewer calling back. SubscribeEvents
        /// dereferences the new viewer, so the template is expected to contain PART_ScrollViewer.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            PanelCore = e.NameScope.Find<VirtualizingWrapPanel>("PART_Panel");
            UnsubscibeEvents();
            ScrollViewer = e.NameScope.Find<ScrollViewer>("PART_ScrollViewer");
            SubscribeEvents();
        }

        private void UnsubscibeEvents() {
            if(this.ScrollViewer != null) {
                this.ScrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
              
            }
        }

        /// <summary>
        /// Re-raises the viewer's scroll notifications through this control's ScrollChanged event,
        /// keeping the viewer as the sender.
        /// </summary>
        private void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.ScrollViewer != null)
            {
                ScrollChanged?.Invoke(sender, e);
            }
        }

        private void SubscribeEvents() {
            ScrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
        }
        /// <summary>
        /// Group width is always infinity and orientation always Vertical; the remaining sizes,
        /// layout mode, classes and stretch flag are copied from this control. Subclasses can
        /// override to push other values.
        /// </summary>
        protected virtual void UpdatePanelParameters(VirtualizingWrapPanel panel) {
            panel.GroupWidth = double.PositiveInfinity;
            panel.GroupHeight = this.GroupHeight;
            panel.ItemWidth = this.ItemWidth;
            panel.ItemHeight = this.ItemHeight;
            panel.ItemIndent = this.ItemIndent;
            panel.ItemLayoutMode = this.ItemLayoutMode;
            panel.Orientation = Orientation.Vertical;
            panel.ItemClass = this.ItemClass;
            panel.GroupClass = this.GroupClass;
            panel.StretchItemVertically = StretchItemVertically;
        }
        /// <summary>
        /// Only the first matching branch runs. ItemIndent and ItemTemplate trigger a full panel
        /// invalidation, while changes to item size, group height, layout mode and classes are
        /// copied onto the panel directly.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == ItemIndentProperty || change.Property == ItemTemplateProperty) {
                UpdateScrollPanel();
            } else if(change.Property == FocusedItemProperty) {
                OnFocusedItemChanged(change);
            }
            else if(change.Property == FocusedItemIndexProperty) {
                OnFocusedItemIndexChanged(change);
            }
            else if(
                change.Property == ItemIndentProperty ||
                change.Property == ItemWidthProperty ||
                change.Property == ItemHeightProperty ||
                change.Property == GroupHeightProperty ||
                change.Property == ItemLayoutModeProperty ||
                change.Property == GroupClassProperty ||
                change.Property == ItemClassProperty ||
                change.Property == StretchItemVerticallyProperty) {
                if(PanelCore != null) {
                    UpdatePanelParameters(PanelCore);
                }
            } else if(change.Property == SelectionModeProperty) {
                OnSelectionModeChanged(change);
            }
            else if(change.Property == ItemsSourceProperty) {
                OnItemsSourceChanged(change);
            } else if(change.Property == SearchTextProperty) {
                OnSearchTextChanged();
            } else if(change.Property == FilterStringProperty) {
                OnFilterStringChanged();
            }
            else if(change.Property == GroupCountProperty) {
                OnGroupCountChanged(change);
            }
            else if(change.Property == IsAutoWidthProperty || change.Property == MaxColumnCountProperty) {
                MxLayoutHelper.InvalidateMeasure(PanelCore, this);
            }
            else if(change.Property == StretchItemVerticallyProperty) {
                UpdateScrollPanel();
            } else if(change.Property == AutoExpandAllGroupsProperty) {
                UpdateDataControllerAutoExpandAllGroups();
            } else if(change.Property == TextSortModeProperty) {
                UpdateData();
            }
        }
        /// <summary>
        /// Called from the constructor and on property change, so the DataController always follows
        /// the current AutoExpandAllGroups value.
        /// </summary>
        private void UpdateDataControllerAutoExpandAllGroups() {
            DataController.AutoExpandAllGroups = AutoExpandAllGroups;
        }
        /// <summary>
        /// Regrouping changes which row sits at each index, so after the reload focus is reset to
        /// the initial row rather than kept by index.
        /// </summary>
        private void OnGroupCountChanged(AvaloniaPropertyChangedEventArgs change) {
            if(!IsInitialized)
                return;
                UpdateData();
                FocusedItemIndex = GetInitialItemIndex();
        }
        private void OnSearchTextChanged() {
            if(!IsInitialized)
                return;
                UpdateSearchFilterExpression();
                FilterData();
        }
        private void OnFilterStringChanged() {
            if(!IsInitialized)
                return;
                FilterExpression = Expr.Parse(FilterString);
                FilterData();
        }
        private void UpdateSearchFilterExpression() {
            SearchFilterExpression = GetSearchFilterExpressionFromSearchText();
        }
        /// <summary>
        /// Blank or whitespace text gives null, meaning no search filter. Otherwise, starting from
        /// null, each field with a non-empty name is folded in with OrElseSafe. For example, fields
        /// Name and City with text "ab" give Contains(Name,"ab") OrElse Contains(City,"ab"). With
        /// no named fields the result stays null.
        /// </summary>
        ExpressionNode GetSearchFilterExpressionFromSearchText() {
            FunctionExpressionNode CreateSearchFilterExpression(string fieldName) {
                return Expr.Function("Contains", ImmutableArray.Create<ExpressionNode>(Expr.Property(fieldName), Expr.LiteralOrNull(SearchText)));
            }
            if(string.IsNullOrWhiteSpace(SearchText))
                return null;
            ExpressionNode searchFilterExpression = null;
            foreach (var fieldInfo in FieldInfos) {
                var fieldName = fieldInfo.FieldName;
                if(string.IsNullOrEmpty(fieldName))
                    continue;
                searchFilterExpression = Expr.OrElseSafe(searchFilterExpression,
                    CreateSearchFilterExpression(fieldName));
            }
            return searchFilterExpression;
        }
        /// <summary>
        /// Combines the parsed filter and the search expression with AndAlsoSafe and assigns the
        /// result to the DataController, then refreshes the panel and re-finds the focused object's
        /// row. While update-locked it returns false and nothing is applied, although both
        /// expressions remain stored.
        /// </summary>
        bool FilterData() {
            if(IsUpdateLocked)
                return false;
                DataController.FilterExpression = Expr.AndAlsoSafe(FilterExpression, SearchFilterExpression);
                UpdateScrollPanel();
                InitializeFocusedItemIndex();
            return true;

        }

        /// <summary>
        /// Any mode change after initialization drops the whole selection, including the
        /// SelectedItems list unless a list change is being handled.
        /// </summary>
        private void OnSelectionModeChanged(AvaloniaPropertyChangedEventArgs change) {
            if(!IsInitialized)
                return;
            ClearSelection();
        }
        /// <summary>
        /// The finally block ensures EndDataUpdate runs, and so releases the lock, even when the
        /// action throws.
        /// </summary>
        protected void PerformBatchDataUpdate(Action updateAction)
        {
            BeginDataUpdate();
            try {
                updateAction();
            }
            finally {
                EndDataUpdate();
            }
        }
        /// <summary>
        /// The index dictionaries are cleared first because their row indices refer to the old
        /// source; the SelectedItems list itself is not cleared here. After the batch, the panel is
        /// invalidated and focus and selection are initialized against the new rows.
        /// </summary>
        private void OnItemsSourceChanged(AvaloniaPropertyChangedEventArgs change) {
            ClearSelectedIndices();
            PerformBatchDataUpdate(() =>
                        {
                            SetDataSource();
                        });
            UpdateScrollPanel();
            InitializeFocusAndSelection();
        }
        void ClearSelectedIndices() {
            itemsSelection.Clear();
            groupsSelection.Clear();
        }
        /// <summary>
        /// Property handlers skip their work until the control is initialized, so this applies the
        /// stored source, sort info, search text and filter string in one pass, then loads data and
        /// sets focus and selection.
        /// </summary>
        protected override void OnInitialized() {
            base.OnInitialized();
            SetDataSource();
            InitializeFilter();
            UpdateData();
            InitializeFocusAndSelection();
        }
        /// <summary>
        /// Passes ItemsSource through ListTypeHelper.ExtractIList before assigning it, then
        /// reapplies the sort info, which only takes effect once initialized.
        /// </summary>
        private void SetDataSource() {
            DataController.DataSource = ListTypeHelper.ExtractIList(ItemsSource);
            UpdateSortInfo();
        }
        /// <summary>
        /// The search expression must be built first, because OnFilterStringChanged ends in
        /// FilterData, which combines both expressions.
        /// </summary>
        private void InitializeFilter() {
            UpdateSearchFilterExpression();
            OnFilterStringChanged();
        }
        int ItemsCount => DataController.VisibleRowCount;

        IDataControlSelectionController IDataControl.SelectionController => EmptyDataControlSelectionController.Instance;

        /// <summary>
        /// Expands ancestors so the row can be shown and invalidates the panel if MakeRowVisible
        /// reports true. It syncs the visible index only when it is out of step, selects the row in
        /// Single mode and syncs FocusedItem. It then moves the focus visual from the old row's
        /// container to the new one and scrolls the new row into view.
        /// </summary>
        private void OnFocusedItemIndexChanged(AvaloniaPropertyChangedEventArgs change) {
            if(!IsInitialized)
                return;
                if(DataController.MakeRowVisible(FocusedItemIndex))
                    UpdateScrollPanel();
                if (FocusedItemIndex == InvalidItemIndex || DataController.GetRowIndex(FocusedVisibleIndex) != FocusedItemIndex)
                    FocusedVisibleIndex = DataController.GetVisibleIndexByRowIndex(FocusedItemIndex);
                if(SelectionMode == ListViewItemSelectionMode.Single)
                    SetSelected(FocusedItemIndex, true);
                UpdateFocusedItem();
                UpdateItemViewFocusedState(change.GetOldValue<int>(), false);
                UpdateItemViewFocusedState(change.GetNewValue<int>(), true);
                ScrollIntoView(FocusedItemIndex);
        }
        /// <summary>
        /// The three panel invalidations are skipped before initialization and while an update lock
        /// is held, and do nothing until a template supplies the panel.
        /// </summary>
        private void UpdateScrollPanel() {
            if(!IsInitialized || IsUpdateLocked) return;
                PanelCore?.InvalidateSizes();
                PanelCore?.InvalidateLayout();
                PanelCore?.InvalidateMeasure();
        }
        private void ScrollIntoView(int itemIndex) {
            PanelCore?.ScrollIntoViewCore(DataController.GetVisibleIndexByRowIndex(itemIndex));
        }
        private void OnFocusedItemChanged(AvaloniaPropertyChangedEventArgs change) {
            if(!IsInitialized)
                return;
                updateFocusedItemLocker.DoLockedActionIfNotLocked(() => 
                    FocusedItemIndex = GetItemIndex(FocusedItem)
                );
            if(SelectionMode == ListViewItemSelectionMode.Single) {
                ClearSelection();
                SetSelected(FocusedItemIndex, true);
            }
        }
        /// <summary>
        /// Only realized containers are updated; a row scrolled out of view gets its focus flag
        /// when PrepareContainerForItemOverride runs for it.
        /// </summary>
        private void UpdateItemViewFocusedState(int itemIndex, bool focused) {
            if(itemIndex == InvalidItemIndex) return;
                var visibleIndex = DataController.GetVisibleIndexByRowIndex(itemIndex);
            var itemInfo = PanelCore?.VisibleItems.FirstOrDefault(i => i.VisibleIndex == visibleIndex)?.Container as ListViewItemControl;
            if(itemInfo != null) 
                itemInfo.IsItemFocused = focused;
        }
        /// <summary>
        /// Finds the realized container whose data item is the focused object by reference and lets
        /// it recompute its focus visuals after the control gains or loses keyboard focus.
        /// </summary>
        private void UpdateFocusedItemState() {
            var itemInfo = PanelCore?.VisibleItems.FirstOrDefault(i => i.DataItem == FocusedItem)?.Container as ListViewItemControl;
            itemInfo?.UpdateFocusState();
        }
        private void SetItemContainerSelected(object item, bool selected) {
            if(item == null)
                return;
            var itemInfo = PanelCore?.VisibleItems.FirstOrDefault(i => i.DataItem == item)?.Container as ListViewItemControl;
            if(itemInfo != null) 
                itemInfo.IsSelected = selected;
        }
        /// <summary>
        /// Items that are already controls are shown as they are, with no recycle key and no
        /// container. Every other item gets a container keyed as a group or data row by its visible
        /// index.
        /// </summary>
        protected bool NeedsContainerOverride(object item, int visibleIndex, out object recycleKey) {
            if(item is Control) {
                recycleKey = null;
                return false;
            }
            recycleKey = defaultRecycleKey;
            if(((IVirtualizingWrapPanelOwner)this).GetIsGroupItem(visibleIndex))
                recycleKey = groupRecycleKey;
            return true;
        }
        /// <summary>
        /// A ListViewItemControl passed as an item is used as its own container. Otherwise a group
        /// or item container is created by visible index, given the matching template if one is
        /// set, and given the item as initial content.
        /// </summary>
        protected Control CreateContainerForItemOverride(object item, int visibleIndex, object recycleKey) {
            if(item is ListViewItemControl) return (ListViewItemControl)item;
            var isGroupItem = ((IVirtualizingWrapPanelOwner)this).GetIsGroupItem(visibleIndex);
            var container = isGroupItem ? new ListViewGroupControl() : new ListViewItemControl();
            if(isGroupItem && GroupTemplate != null) {
                container.ContentTemplate = GroupTemplate;
            }
            else if(!isGroupItem && ItemTemplate != null) {
                container.ContentTemplate = ItemTemplate;
            }
            container.Content = item;
            return container;
        }

        /// <summary>
        /// Runs for new and recycled containers, so every realized row gets its indices, owner,
        /// focus flag and selection flag from current state. For a group row the item is a
        /// GroupNode. It initializes the container's GroupData, which replaces the node as both
        /// DataContext and Content.
        /// </summary>
        protected void PrepareContainerForItemOverride(Control container, object item, int visibleIndex) {
            container.DataContext = item;
            var itemIndex = DataController.GetRowIndex(visibleIndex);
            var itemControl = container as ListViewItemControl;
            if(itemControl != null) {
                var group = itemControl as ListViewGroupControl;
                if(group != null) {
                    (group).GroupData.Initialize(this, ((GroupNode)item), itemIndex);
                    itemControl.DataContext = group.GroupData;
                    group.LevelIndent = this.GroupLevelIndent;
                    itemControl.Content = group.GroupData;
                }
                else {
                    itemControl.Content = item;
                }
                itemControl.ItemIndex = itemIndex;
                itemControl.VisibleIndex = visibleIndex;
                itemControl.ListViewControl = this;
                itemControl.IsItemFocused = item == FocusedItem;
                itemControl.IsSelected = GetIsSelected(itemIndex);
            }
        }

        protected void ClearContainerForItemOverride(Control container) {

        }
        /// <summary>
        /// The guard makes nested calls return at once. Clearing selectedItems raises Reset, which
        /// calls back into ClearSelection while the first call is still running. The pending count
        /// becomes 1 only when itemsSelection held entries, and the unlock raises SelectionChanged
        /// when no outer lock remains.
        /// </summary>
        public void ClearSelection() {
            if(inClearSelection) return;
            inClearSelection = true;
            LockSelectionChanged();
            selectionChangedCount = itemsSelection.Count > 0 ? 1 : 0;
            try {
                itemsSelection.Clear();
                groupsSelection.Clear();
                if(selectedItems != null && !suppressModifySelectedItems) {
                    selectedItems.Clear();
                }
            }
            finally {
                inClearSelection = false;
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Set only for the duration of ClearSelection, so that re-entrant calls made during it
        /// return immediately.
        /// </summary>
        bool inClearSelection;
        /// <summary>
        /// Works only in Multiple mode. It walks visible indices 0 to ItemsCount-1, so rows inside
        /// collapsed groups are not selected, while visible group rows are selected as groups. All
        /// changes report through one SelectionChanged.
        /// </summary>
        public void SelectAll() {
            if(SelectionMode != ListViewItemSelectionMode.Multiple)
                return;
            LockSelectionChanged();
            try {
                for(int i = 0; i < ItemsCount; i++) {
                    SetSelected(DataController.GetRowIndex(i), true);
                }
            }
            finally {
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Selects or deselects a single row without cascading to a group's children or updating
        /// parent groups.
        /// </summary>
        public void SetSelected(int itemIndex, bool value) {
            SetSelected(itemIndex, value, false, false);
        }
        /// <summary>
        /// Raised once per batch of changes, when the outermost selection lock is released and at
        /// least one change is pending.
        /// </summary>
        public event Action<object, EventArgs> SelectionChanged;

        /// <summary>
        /// Nesting counter; only the call that brings it back to zero can raise SelectionChanged.
        /// </summary>
        protected void LockSelectionChanged() {
            selectionChangedLockCount++;
        }
        protected bool IsSelectionChangedLocked => selectionChangedLockCount > 0;
        /// <summary>
        /// The count never drops below zero. At zero with pending changes, the realized containers
        /// are refreshed, the event is raised once and the pending count is reset. For example,
        /// ProcessSelection locks (1), SetSelected locks (2) and unlocks (1), and the final unlock
        /// (0) raises one event.
        /// </summary>
        protected void UnlockSelectionChanged() {
            if(selectionChangedLockCount > 0)
                selectionChangedLockCount--;
            if(selectionChangedLockCount == 0 && selectionChangedCount > 0) {
                UpdateContainersSelectionState();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
                selectionChangedCount = 0;
            }
        }
        /// <summary>
        /// Only realized containers are touched; others receive their selection state when
        /// prepared.
        /// </summary>
        private void UpdateContainersSelectionState() {
            if(PanelCore == null)
                return;
            for(int i = 0; i < PanelCore.VisibleItems.Count; i++) {
                UpdateContainerSelectionState(PanelCore.VisibleItems[i]);
            }
        }
        /// <summary>
        /// Reads selection by the container's stored row index, so the result tracks the
        /// dictionaries rather than the data item.
        /// </summary>
        private void UpdateContainerSelectionState(VirtualizingWrapPanel.WrapItemInfo info) {
            if(info.Container == null)
                return;
            var itemControl = (ListViewItemControl)info.Container;
            itemControl.IsSelected = GetIsSelected(itemControl.ItemIndex);
        }
        /// <summary>
        /// Releases one lock level and discards the pending changes when the count reaches zero,
        /// without raising SelectionChanged.
        /// </summary>
        protected void CancelSelectionChanged() {
            if(selectionChangedLockCount>0)
                selectionChangedLockCount--;
            if(selectionChangedLockCount == 0) {
                selectionChangedCount = 0;
            }
        }
        /// <summary>
        /// Depth of nested LockSelectionChanged calls.
        /// </summary>
        int selectionChangedLockCount;
        /// <summary>
        /// Number of selection changes made since SelectionChanged was last raised or cancelled.
        /// </summary>
        int selectionChangedCount;
        /// <summary>
        /// Selecting under mode None, or any request for InvalidItemIndex, is ignored, and a row
        /// already in the requested state is left alone without counting a change. Single mode
        /// clears first. Group rows can be selected only in Multiple mode, although they can be
        /// deselected in any mode. The early return inside the try still releases the lock in
        /// finally.
        /// </summary>
        protected void SetSelected(int itemIndex, bool value, bool selectChildren = false, bool updateParentSelectedState = false) {
            if((value && SelectionMode == ListViewItemSelectionMode.None) || itemIndex == InvalidItemIndex) return;
            if(GetIsSelected(itemIndex) == value)
                return;
            if(SelectionMode == ListViewItemSelectionMode.Single)
                ClearSelection();
            selectionChangedCount++;
            LockSelectionChanged();
            try {
                // Without groups every row is a data row, so the group and parent logic is
                // skipped.
                if(!HasGroups) {
                    SetItemSelectedCore(itemIndex, value);
                    return;
                }
                if(IsGroupRow(itemIndex)) {
                    if(value && SelectionMode != ListViewItemSelectionMode.Multiple)
                        return;
                    SetGroupSelectedCore(itemIndex, value);
                    if(selectChildren)
                        SetChildrenSelected(itemIndex, value);
                }
                else {
                    SetItemSelectedCore(itemIndex, value);
                }
                if(updateParentSelectedState)
                    UpdateParentSelectedState(GetParentIndex(itemIndex));
            }
            finally {
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Stores the value, keeping false entries, then mirrors it into selectedItems, adding only
        /// when absent. When that list notifies this control, the echoed Add or Remove reaches
        /// SetSelected, finds the row already in the requested state and stops.
        /// </summary>
        private void SetItemSelectedCore(int itemIndex, bool value) {
            itemsSelection[itemIndex] = value;
            var item = DataController.GetRowObject(itemIndex);
            if(this.selectedItems == null)
                return;
            if(value && !selectedItems.Contains(item)) {
                selectedItems.Add(item);
            }
            else if(!value) {
                selectedItems.Remove(item);
            }
        }
        /// <summary>
        /// Group selection is kept only in the dictionary; group rows never enter SelectedItems.
        /// </summary>
        private void SetGroupSelectedCore(int itemIndex, bool value) {
            groupsSelection[itemIndex] = value;
        }
        /// <summary>
        /// Assumes a group's children sit on the visible rows right after it. For example, a group
        /// at visible index 4 with 3 children covers visible indices 5, 6 and 7. Child groups are
        /// marked through the plain overload, so their own children are not cascaded.
        /// </summary>
        void SetChildrenSelected(int groupIndex, bool value) {
            var childrenVisibleStartIndex = DataController.GetVisibleIndexByRowIndex(groupIndex) + 1;
            var count = GetGroupChildrenCount(groupIndex);
            for(var i = childrenVisibleStartIndex; i < childrenVisibleStartIndex + count; i++) {
                SetSelected(DataController.GetRowIndex(i), value);
            }
        }
        /// <summary>
        /// Walks up from a group. A selected group with any unselected child becomes unselected,
        /// and an unselected group whose children are all selected becomes selected. Each flip
        /// repeats the check on its parent, and the walk stops at InvalidItemIndex or at the first
        /// group whose state does not change.
        /// </summary>
        private void UpdateParentSelectedState(int groupIndex) {
            if(groupIndex == InvalidItemIndex)
                return;
            bool isGroupSelected;
            groupsSelection.TryGetValue(groupIndex, out isGroupSelected);
            if(isGroupSelected) {
                if(HasUnselectedItems(groupIndex)) {
                    groupsSelection[groupIndex] = false;
                    UpdateParentSelectedState(GetParentIndex(groupIndex));
                }
            }
            else if(AllItemsAreSelected(groupIndex)) {
                groupsSelection[groupIndex] = true;
                UpdateParentSelectedState(GetParentIndex(groupIndex));
            }
        }
        /// <summary>
        /// The first child decides the kind of check: if it is a group row, all children are looked
        /// up in groupsSelection, otherwise in itemsSelection. A missing entry counts as
        /// unselected, and a group with zero children reports none unselected.
        /// </summary>
        bool HasUnselectedItems(int groupIndex) {
            var firstChildVisibleIndex = DataController.GetVisibleIndexByRowIndex(groupIndex) + 1;
            var childrenCount = GetGroupChildrenCount(groupIndex);
            if(IsGroupRow(DataController.GetRowIndex(firstChildVisibleIndex))) {
                for(int i = firstChildVisibleIndex; i < firstChildVisibleIndex + childrenCount; i++) {
                    var childGroupIndex = DataController.GetRowIndex(i);
                    bool isSelected;
                    if(!groupsSelection.TryGetValue(childGroupIndex, out isSelected) || !isSelected)
                        return true;
                }
                return false;
            }
            else {
                for(int i = firstChildVisibleIndex; i < firstChildVisibleIndex + childrenCount; i++) {
                    var childItemIndex = DataController.GetRowIndex(i);
                    bool isSelected;
                    if(!itemsSelection.TryGetValue(childItemIndex, out isSelected) || !isSelected)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Mirror of HasUnselectedItems with the same child layout rules; a missing entry fails the
        /// test, and a group with zero children counts as fully selected.
        /// </summary>
        bool AllItemsAreSelected(int groupIndex) {
            var firstChildVisibleIndex = DataController.GetVisibleIndexByRowIndex(groupIndex) + 1;
            var childrenCount = GetGroupChildrenCount(groupIndex);
            if(IsGroupRow(DataController.GetRowIndex(firstChildVisibleIndex))) {
                for(int i = firstChildVisibleIndex; i < firstChildVisibleIndex + childrenCount; i++) {
                    var childGroupIndex = DataController.GetRowIndex(i);
                    bool isSelected;
                    if(!groupsSelection.TryGetValue(childGroupIndex, out isSelected) || !isSelected)
                        return false;
                }
                return true;
            }
            else {
                for(int i = firstChildVisibleIndex; i < firstChildVisibleIndex + childrenCount; i++) {
                    var childItemIndex = DataController.GetRowIndex(i);
                    bool isSelected;
                    if(!itemsSelection.TryGetValue(childItemIndex, out isSelected) || !isSelected)
                        return false;
                }
            }
            return true;
        }
        void ClearChildrenSelection(int groupIndex) {
            var firstChildVisibleIndex = DataController.GetVisibleIndexByRowIndex(groupIndex) + 1;
            var childrenCount = GetGroupChildrenCount(groupIndex);
            var isGroup = IsGroupRow(DataController.GetRowIndex(firstChildVisibleIndex));
            for(int i = 0; i < childrenCount; i++) {
                var index = DataController.GetRowIndex(firstChildVisibleIndex + i);
                if(isGroup) {
                    ClearChildrenSelection(index);
                    groupsSelection[index] = false;
                }
                else
                    itemsSelection[index] = false;
            }
        }
        /// <summary>
        /// Routes to the group or item dictionary by row type; a row with no entry reads as false
        /// through TryGetValue's default.
        /// </summary>
        public bool GetIsSelected(int itemIndex) {
            bool value;
            if(IsGroupRow(itemIndex)) {
                groupsSelection.TryGetValue(itemIndex, out value);
                return value;
            }
            else {
                itemsSelection.TryGetValue(itemIndex, out value);
                return value;
            }
        }
        /// <summary>
        /// Focus counts as valid when either the object or the row index is set.
        /// </summary>
        bool IVirtualizingWrapPanelOwner.HasValidFocusedItem()
        {
            return FocusedItem != null || FocusedItemIndex != InvalidItemIndex;
        }

        /// <summary>
        /// The panel works in visible indices; setting goes through FocusedItemIndex so that every
        /// focus side effect runs.
        /// </summary>
        int IVirtualizingWrapPanelOwner.FocusedIndex {
            get => DataController.GetVisibleIndexByRowIndex(FocusedItemIndex);
            set => FocusedItemIndex = DataController.GetRowIndex(value);
        }
        int IVirtualizingWrapPanelOwner.ItemsCount => DataController.VisibleRowCount;

        /// <summary>
        /// The panel callbacks receive visible indices and forward them to the container helpers
        /// above, which convert them to row indices where needed.
        /// </summary>
        bool IVirtualizingWrapPanelOwner.NeedsContainer(object item, int index, out object recycleKey) {
            return NeedsContainerOverride(item, index, out recycleKey);
        }

        void IVirtualizingWrapPanelOwner.PrepareItemContainer(Control container, object item, int index) {
            PrepareContainerForItemOverride(container, item, index);
        }
        void IVirtualizingWrapPanelOwner.ItemContainerPrepared(Control container, object item, int index)
        {
        }

        Control IVirtualizingWrapPanelOwner.CreateItemContainer(object item, int index, object recycleKey) {
            return CreateContainerForItemOverride(item, index, recycleKey);
        }

        void IVirtualizingWrapPanelOwner.ClearItemContainer(Control itemContainer) {
            ClearContainerForItemOverride(itemContainer);
        }
        protected bool HasGroups => DataController.GroupNodes.Count > 0;

        int GetParentIndex(int index) {
            return DataController.GetParentRowIndex(index);
        }
        /// <summary>
        /// Converts the panel's visible index to a row index before asking the DataController
        /// whether it is a group row.
        /// </summary>
        bool IVirtualizingWrapPanelOwner.GetIsGroupItem(int index) {
            return IsGroupRow(DataController.GetRowIndex(index));
        }
        int IVirtualizingWrapPanelOwner.GetGroupChildrenCount(int index) {
            return DataController.GetGroupChildCount(DataController.GetRowIndex(index));
        }
        bool IVirtualizingWrapPanelOwner.GetIsGroupExpanded(int index) {
            return DataController.IsGroupRowExpanded(DataController.GetRowIndex(index));
        }
        int IVirtualizingWrapPanelOwner.MaxGroupLevel => DataController.DataControl.GroupCount;
        /// <summary>
        /// Converts visible to row, row to parent row, and parent row back to visible, so the panel
        /// receives a visible index.
        /// </summary>
        int IVirtualizingWrapPanelOwner.GetParentIndex(int index) {
            int parentIndex = DataController.GetParentRowIndex(DataController.GetRowIndex(index));
            return this.DataController.GetVisibleIndexByRowIndex(parentIndex);
        }
        bool IVirtualizingWrapPanelOwner.GetHasGroups() {
            return DataController.GroupNodes.Count > 0;
        }
        void IVirtualizingWrapPanelOwner.UpdateParameters(VirtualizingWrapPanel panel) {
            UpdatePanelParameters(panel);
        }

        /// <summary>
        /// The panel adds and removes realized containers as logical children of this control.
        /// </summary>
        void IVirtualizingWrapPanelOwner.RemoveLogicalChild(Control child)
        {
            LogicalChildren.Remove(child);
        }

        void IVirtualizingWrapPanelOwner.AddLogicalChild(Control child)
        {
            LogicalChildren.Add(child);
        }

        /// <summary>
        /// Converts the visible index to a row and returns that row's object as the panel's data
        /// item.
        /// </summary>
        object IVirtualizingWrapPanelOwner.GetItemByIndex(int index) {
            return DataController.GetRowObject(DataController.GetRowIndex(index));
        }

        /// <summary>
        /// Returns -1 when nothing is visible; otherwise the visible position of row 0.
        /// </summary>
        int IVirtualizingWrapPanelOwner.GetOriginDataItemIndex() {
            if(DataController.VisibleRowCount == 0)
                return -1;
            return DataController.GetVisibleIndexByRowIndex(0);
        }

        /// <summary>
        /// Returns -1 when the data is not grouped; otherwise the visible index the DataController
        /// reports for row index -1.
        /// </summary>
        int IVirtualizingWrapPanelOwner.GetOriginGroupItemIndex() {
            if(DataController.GroupNodes.Count == 0)
                return -1;
            return DataController.GetVisibleIndexByRowIndex(-1);
        }

        Thickness IVirtualizingWrapPanelOwner.Padding => this.Padding;

        /// <summary>
        /// Taking keyboard focus on press lets the arrow, plus and minus keys in OnKeyDown act on
        /// this control.
        /// </summary>
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            Focus();
            CheckProcessClickOnEmptySpace(e);
        }

      /// <summary>
      /// A press whose source has no ListViewItemControl ancestor counts as a click on empty space,
      /// which drops the Shift anchor and clears the selection.
      /// </summary>
      private void CheckProcessClickOnEmptySpace(PointerPressedEventArgs e) {
            if(VisualTreeHelper.FindVisualParent<ListViewItemControl>((e.Source as Visual))!=null)
                return;
        SelectionAnchorStart = -1;
            ClearSelection();
        }
        /// <summary>
        /// With Control held, Left and Right collapse or expand a focused group; otherwise the
        /// arrows move focus through the panel. Plus and minus expand or collapse a focused group.
        /// Ctrl+A selects all in Multiple mode but leaves the event unhandled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            if(e.Key == Key.Left) {
                if(e.KeyModifiers.HasFlag(KeyModifiers.Control) && IsGroupRow(FocusedItemIndex)) {
                    CollapseGroup(FocusedItemIndex);
                    e.Handled = true;
                }
                else {
                    PanelCore?.NavigateLeft();
                    e.Handled = true;
                }
            } 
            else if(e.Key == Key.Right) {
                if(e.KeyModifiers.HasFlag(KeyModifiers.Control) && IsGroupRow(FocusedItemIndex)) {
                    ExpandGroup(FocusedItemIndex);
                    e.Handled = true;
                }
                else {
                    PanelCore?.NavigateRight();
                    e.Handled = true;
                }
            } 
            else if(e.Key == Key.Up) {
                PanelCore?.NavigateUp();
                e.Handled = true;
            } else if(e.Key == Key.Down) {
                PanelCore?.NavigateDown();
                e.Handled = true;
            } else if(e.Key == Key.OemPlus) {
                if(IsGroupRow(FocusedItemIndex)) {
                    ExpandGroup(FocusedItemIndex);
                    e.Handled = true;
                }
            } else if(e.Key == Key.OemMinus) {
                if(IsGroupRow(FocusedItemIndex)) {
                    CollapseGroup(FocusedItemIndex);
                    e.Handled = true;
                }
            } else if(e.Key == Key.A && e.KeyModifiers.HasFlag(KeyModifiers.Control) && SelectionMode == ListViewItemSelectionMode.Multiple) {
                SelectAll();
            }
        }
        /// <summary>
        /// The array is sized by counting true values, so deselected entries are left out. Indices
        /// come in dictionary enumeration order, not sorted.
        /// </summary>
        public int[] GetSelectedIndices() {
            var result = new int[itemsSelection.Values.Count(v => v)];
            int j = 0;
            foreach(var kv in itemsSelection) {
                if(!kv.Value)
                    continue;
                result[j] = kv.Key;
                j++;
            }
            return result;
        }
        /// <summary>
        /// Works only in Multiple mode. Modifiers are compared for equality, so Ctrl+Shift counts
        /// as neither toggle nor range and acts as a plain click. All changes are batched into one
        /// SelectionChanged.
        /// </summary>
        protected internal void ProcessSelection(ListViewItemControl item, PointerPressedEventArgs e) {
            if(SelectionMode != ListViewItemSelectionMode.Multiple) return;
            var toggleKeyPressed = e.KeyModifiers == KeyModifiers.Control && SelectionMode == ListViewItemSelectionMode.Multiple;
            var shiftKeyPressed = e.KeyModifiers == KeyModifiers.Shift && SelectionMode == ListViewItemSelectionMode.Multiple;
            LockSelectionChanged();
            try {
                var index = DataController.GetRowIndex(item.VisibleIndex);
                if(DataController.IsGroupRow(index)) {
                    //process click on group row
                    if(SelectionMode != ListViewItemSelectionMode.Multiple) return;
                    if(!toggleKeyPressed && !shiftKeyPressed)
                        ClearSelection();
                    // On a group row: plain click clears and selects the group, Ctrl toggles it,
                    // and Shift selects it without clearing. The anchor moves to the group except
                    // on Ctrl.
                    if(toggleKeyPressed) {
                        ToggleSelected(index);
                    }
                    else {
                        SetSelected(index, true);
                        SelectionAnchorStart = item.VisibleIndex;
                    }
                }
                else {
                    //process click on non-group rows
                    if(shiftKeyPressed) {
                        // With an anchor, the selection is replaced by every data row between the
                        // anchor and the clicked visible index. Without one, the focused row's
                        // visible position becomes the anchor and only the clicked row is
                        // selected.
                        if(SelectionAnchorStart != -1) {
                            ClearSelection();
                            SetSelectedByVisibleIndex(SelectionAnchorStart, item.VisibleIndex, true);
                        }
                        else {
                            SelectionAnchorStart = DataController.GetVisibleIndexByRowIndex(FocusedItemIndex);
                            SetSelected(index, true);
                        }
                        // Returning here leaves the anchor in place for the next Shift click; the
                        // finally block still releases the lock.
                        return;
                    }
                    var value = GetIsSelected(index);
                    if(toggleKeyPressed) {
                        SetSelected(index, !value);
                        SelectionAnchorStart = item.VisibleIndex;
                    }
                    else {
                        ClearSelection();
                        SetSelected(index, true);
                        SelectionAnchorStart = item.VisibleIndex;
                    }
                }
            }
            finally {
                UnlockSelectionChanged();
            }
        }
        /// <summary>
        /// Flips the row's current state; selecting is still subject to the SelectionMode rules in
        /// SetSelected.
        /// </summary>
        public void ToggleSelected(int itemIndex) {
            SetSelected(itemIndex, !GetIsSelected(itemIndex));
        }
        void SetSelected(int selectionStartIndex, int selectionEndIndex, bool value) {
            if(selectionStartIndex > selectionEndIndex) {
                var temp = selectionEndIndex;
                selectionEndIndex = selectionStartIndex;
                selectionStartIndex = temp;
            }
            for(int i = selectionStartIndex; i <= selectionEndIndex; i++) {
                if(!IsGroupRow(i))
                    SetSelected(i, value);
            }
        }
        /// <summary>
        /// The ends may come in either order and both are included. For example, anchor 7 and click
        /// 3 cover visible indices 3 to 7, and any group rows in that span are skipped.
        /// </summary>
        void SetSelectedByVisibleIndex(int selectionStartIndex, int selectionEndIndex, bool value) {
            if(selectionStartIndex > selectionEndIndex) {
                var temp = selectionEndIndex;
                selectionEndIndex = selectionStartIndex;
                selectionStartIndex = temp;
            }
            for(int i = selectionStartIndex; i <= selectionEndIndex; i++) {
                var rowIndex = DataController.GetRowIndex(i);
                if(!IsGroupRow(rowIndex))
                    SetSelected(rowIndex, value);
            }
        }
        /// <summary>
        /// Reports whether the left button was used and the click count, then raises ItemClickEvent
        /// on this control.
        /// </summary>
        protected internal void OnItemClickCore(ListViewItemControl item, MouseButton button, int clickCount) {
            var args = new ListViewItemClickEventArgs(item, clickCount, button == MouseButton.Left) { RoutedEvent = ItemClickEvent };
            RaiseEvent(args);
        }
        /// <summary>
        /// The focused container's visuals depend on whether the list has keyboard focus, so both
        /// gaining and losing focus refresh it.
        /// </summary>
        protected override void OnGotFocus(GotFocusEventArgs e) {
            base.OnGotFocus(e);
            UpdateFocusedItemState();
        }
        protected override void OnLostFocus(RoutedEventArgs e) {
            base.OnLostFocus(e);
            UpdateFocusedItemState();
        }

        /// <summary>
        /// Removed entries are detached and unparented, and added entries are parented to this
        /// control and watched for changes, before the sort is reapplied. Every entry is cast to
        /// ListViewSortInfo.
        /// </summary>
        protected internal void OnSortInfoCollectionChanged(NotifyCollectionChangedEventArgs args) {
            if(args.OldItems != null) {
                foreach(ListViewSortInfo item in args.OldItems) {
                    item.PropertyChanged -= OnSortItemInfoPropertyChanged;
                    ((ISetLogicalParent)item).SetParent(null);
                }
            }
            if(args.NewItems != null) {
                foreach(ListViewSortInfo item in args.NewItems) {
                    ((ISetLogicalParent)item).SetParent(this);
                    item.PropertyChanged += OnSortItemInfoPropertyChanged;
                }
            }
            UpdateSortInfo();
        }

        /// <summary>
        /// Only field name, direction and sort index changes reapply the sort; other property
        /// changes are ignored.
        /// </summary>
        private void OnSortItemInfoPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if(e.Property == ListViewSortInfo.FieldNameProperty || e.Property == ListViewSortInfo.SortDirectionProperty ||
               e.Property == ListViewSortInfo.SortIndexProperty)
                UpdateSortInfo();
        }

        void UpdateSortInfoInDataFields(){
            foreach(var sort in SortInfo) {
                AssignSortInfoToDataField(sort);
            }
        }

        /// <summary>
        /// Does nothing before initialization, and OnInitialized reaches it through SetDataSource.
        /// It copies each entry's index and direction onto the matching field, then rebuilds the
        /// core sort collection from the fields.
        /// </summary>
        protected void UpdateSortInfo() {
            if(!IsInitialized) return;
            UpdateSortInfoInDataFields();
            SortInfoCore.Rebuild();
        }
        /// <summary>
        /// Entries whose field name finds no field are ignored.
        /// </summary>
        void AssignSortInfoToDataField(ListViewSortInfo info) {
            var field = FieldInfos[info.FieldName];
            if(field != null) {
                field.SortIndex = info.SortIndex;
                field.SortDirection = info.SortDirection;
            }
        }
        /// <summary>
        /// Invokes the event without a null check, so callers must confirm a handler exists, as
        /// GetGroupValueDisplayText does. The shared args are refilled on each call, and the
        /// handler's DisplayText is returned.
        /// </summary>
        protected internal string RaiseCustomGroupValueDisplayText(int rowIndex, ListViewDataFieldInfo info, object value, string displayText) {
            customGroupValueDisplayTextEventArgs.SetArgs(rowIndex, info, value, displayText);
            CustomGroupValueDisplayText(this, customGroupValueDisplayTextEventArgs);
            return customGroupValueDisplayTextEventArgs.DisplayText;
        }

        public event EventHandler<ScrollChangedEventArgs> ScrollChanged;
        /// <summary>
        /// The gap between this control's size and the scroll viewer's is treated as fixed chrome
        /// and added to the panel's preferred size. For example, a 300x200 control around a 296x196
        /// viewer adds 4x4. Both ScrollViewer and PanelCore must already come from the applied
        /// template.
        /// </summary>
        internal Size CalcBestSize() {
            var borderThickness = this.Bounds.Size - ScrollViewer.Bounds.Size;
            return PanelCore.CalcBestSize() + borderThickness;
        }
    }
}
