/*
 * Connects the column header, band header and footer panels to the grid once their templates
 * apply, and drives them through callbacks over VisibleColumns so that each panel lays out one
 * slot per visible column with the same widths and fixed modes. A change to the scroll viewer
 * offset pushes the new horizontal offset into those panels and into every visible row's cells
 * panel. OnInitialized runs the startup sequence and sets focus and selection last. Row and cell
 * navigation works by changing FocusedVisibleIndex and FocusedColumnCore. Key, text and pointer
 * events are routed to EditorOwner, and changes to the column collection rebuild the visible and
 * sorted column lists.
 */
using Avalonia.Styling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Icons;
using DynamicData;
using Point = System.Drawing.Point;
using Size = Avalonia.Size;
using System.Collections.Immutable;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract partial class DataControlBase : TemplatedControl, ISortedInfoCollectionOwner, IBandsOwner {
        #region ColumnHeadersControl/BandHeadersControl apply
        /// <summary>
        /// The column headers panel exists only after the header control's template has applied.
        /// When the template yields no panel, nothing is wired and the property stays null.
        /// </summary>
        private void OnColumnHeadersControlTemplateApplied(object sender, TemplateAppliedEventArgs e) {
            ColumnHeadersPanel = ColumnHeadersControl?.HeadersPanel;
            if (ColumnHeadersPanel != null) {
                InitColumnHeaderPanel();
            }
        }
        /// <summary>
        /// Works like the header case: the footer panel is picked up from the applied template and
        /// configured only when it exists.
        /// </summary>
        private void OnFooterControlTemplateApplied(object sender, TemplateAppliedEventArgs e) {
            FooterPanel = FooterControl?.FooterPanel;
            if (FooterPanel != null) {
                InitFooterPanel();
            }
        }

        /// <summary>
        /// The band headers panel gets no layout callbacks here, only a back reference to this grid
        /// and the current horizontal virtualization flag.
        /// </summary>
        private void OnBandHeadersControlTemplateApplied(object sender, TemplateAppliedEventArgs e) {
            BandHeadersPanel = BandHeadersControl?.BandHeadersPanel;
            if (BandHeadersPanel != null) {
                BandHeadersPanel.DataControl = this;
                BandHeadersPanel.AllowVirtualization = AllowHorizontalVirtualizationCore;
            }
        }
        #endregion

        /// <summary>
        /// Only Offset changes are handled. Every horizontally synchronized part gets the same X
        /// value, so headers, bands, footer and realized row cells scroll together with the body.
        /// </summary>
        private void ScrollViewer_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == ScrollViewer.OffsetProperty) {
                var oldOffset = (Vector)e.OldValue;
                var offset = (Vector)e.NewValue;
                // Any actual move on either axis hides the editor. A notification that carries an
                // unchanged offset leaves it open.
                if (offset.Y != oldOffset.Y || offset.X != oldOffset.X)
                    HideEditor();
                if (BandHeadersPanel != null) {
                    BandHeadersPanel.Offset = offset.X;
                }
                if (ColumnHeadersPanel != null) {
                    ColumnHeadersPanel.Offset = offset.X;
                }
                if (FooterPanel != null) {
                    FooterPanel.Offset = offset.X;
                }
                // Rows that are not DataRowControlBase, or that have no cells panel yet, are
                // skipped.
                UpdateVisibleRows(x => {
                    if (x is DataRowControlBase row && row.CellsPanel != null) {
                        row.CellsPanel.Offset = ScrollViewer.Offset.X;
                    }
                }, true);
            }
        }

        #region VirtualizingControl
        /// <summary>
        /// The virtualizing control pulls these widths whenever it measures. Element width is
        /// columns plus indent plus row indicator, so 300 + 20 + 15 gives 335. The extent covers
        /// only the non-fixed columns. The fixed part is the left and right fixed columns plus the
        /// row indicator.
        /// </summary>
        protected virtual void InitVirtualizingControl() {
            VirtualizingControl.GetElementWidth = () => {
                return TotalVisibleColumnsWidth + TotalIndentWidth + ActualRowIndicatorWidth;
            };
            VirtualizingControl.GetExtentWidth = () => {
                return FixedNoneColumnWidth;
            };
            VirtualizingControl.GetFixedElementsWidth = () => {
                return FixedLeftColumnWidthCore + FixedRightColumnWidthCore + ActualRowIndicatorWidth;
            };
        }
        #endregion
        #region new implementation
        /// <summary>
        /// Computed on every read from the current drag and editor settings, so changing any of
        /// them takes effect without further updates.
        /// </summary>
        internal EditorShowMode ActualEditorShowMode { 
            get {
                // Editors opening on press would clash with dragging rows by mouse move, so the
                // The default mode (PointerPressed) becomes PointerReleasedInFocusedCell. A mode set explicitly is
                // kept.
                if (AllowDragDropCore && RowDragModeCore == RowDragMode.Row && EditorShowMode == EditorShowMode.PointerPressed) {
                    return EditorShowMode.PointerReleasedInFocusedCell;
                }

                return EditorShowMode;
            }
        }
        /// <summary>
        /// Data source, columns and bands are set up inside one data update batch. VisibleColumns
        /// is rebuilt before InitializeFocusedColumn, which picks the first navigable visible
        /// column. Focus and selection are initialized only after EndDataUpdateCore, so they see
        /// the finished row set.
        /// </summary>
        protected override void OnInitialized() {
            base.OnInitialized();
            BeginDataUpdate();
            SetDataSource();
            InitializeColumnsSourceColumns();
            InitializeBandsSourceBands();
            SortedColumns.Rebuild();
            VisibleColumns.Rebuild();
            BuildActualBands();
            InitializeFocusedColumn();
            InitializeFilter();
            EndDataUpdateCore(false);
            InitializeFocusAndSelection();
        }


        /// <summary>
        /// Runs only in cell navigation and only when no column is focused yet. If no visible
        /// column allows focus, the focused column stays null.
        /// </summary>
        private void InitializeFocusedColumn() {
            if(FocusedColumnCore == null && IsCellNavigation) {
                MoveFirstColumn();
            }
        }
        /// <summary>
        /// An existing selection is kept and re-announced. Without one, the focused row becomes the
        /// selected row, which is why InitializeFocusAndSelection sets the focused row first.
        /// </summary>
        protected void InitializeSelection() {
            if (HasSelectedItems) {
                SelectionController.OnFocusedItemChanged();
                OnSelectedItemsChanged();
            } else {
                SelectionController.SetSelected(FocusedVisibleIndex);
            }
        }
        #region ColumnHeaders
        /// <summary>
        /// The panel is generic and learns everything through these delegates. Item count and keys
        /// come from VisibleColumns, each container is initialized with the ColumnBase at its
        /// index, and IsReusableKey answers false for every key. After a header is measured, its
        /// desired width is fed back into its column.
        /// </summary>
        private void InitColumnHeaderPanel() {
            ColumnHeadersPanel.CreateContainer = () => CreateColumnHeaderControl();
            ColumnHeadersPanel.InitializeContainer = (headerControl, key) => headerControl.Initialize((ColumnBase)key);
            ColumnHeadersPanel.DeInitializeContainer = headerControl => headerControl.DeInitialize();
            ColumnHeadersPanel.GetItemCount = () => VisibleColumns.Count;
            ColumnHeadersPanel.GetItemWidth = (int index) => GetColumnHeaderWidth(index);
            ColumnHeadersPanel.GetFixedMode = (int index) => VisibleColumns[index].FixedMode;
            ColumnHeadersPanel.GetFixedLeftWidth = () => FixedLeftColumnWidthCore;
            ColumnHeadersPanel.GetFixedRightWidth = () => FixedRightColumnWidthCore;
            ColumnHeadersPanel.GetFixedSeparatorWidth = () => FixedColumnSeparatorWidthCore;
            ColumnHeadersPanel.GetItemKey = (index) => VisibleColumns[index];
            ColumnHeadersPanel.IsReusableKey = (key) => false;
            ColumnHeadersPanel.AfterContainerMeasured = (headerControl) => OnColumnHeaderMeasured(headerControl);
            ColumnHeadersPanel.AllowVirtualization = AllowHorizontalVirtualizationCore;
            DropTargetBase.SetDropTarget(ColumnHeadersPanel, new ColumnHeaderPanelDropTarget(this, ColumnHeadersPanel));
            ColumnHeaderControl.SetColumnHeaderPlacement(ColumnHeadersPanel, ColumnHeaderPlacement.HeaderPanel);
            // Min height is applied last, once the panel reference is known to be non-null.
            UpdateColumnPanelMinHeight();
        }

        /// <summary>
        /// Headers whose column is null are ignored. Otherwise the measured desired width becomes
        /// the column's header auto width.
        /// </summary>
        protected void OnColumnHeaderMeasured(ColumnHeaderControl headerControl) {
            headerControl.Column?.SetHeaderAutoWidth(headerControl.DesiredSize.Width);
        }
        /// <summary>
        /// Also used by the footer panel, so footer cells take exactly the widths of the header
        /// cells above them.
        /// </summary>
        protected internal double GetColumnHeaderWidth(int index) {
            return VisibleColumns[index].HeaderWidth;
        }
        /// <summary>
        /// Factory hook: an override can supply a derived header control for every container the
        /// panel creates.
        /// </summary>
        protected virtual ColumnHeaderControl CreateColumnHeaderControl() {
            return new ColumnHeaderControl();
        }

        /// <summary>
        /// Does nothing before the header template has applied; InitColumnHeaderPanel calls it
        /// again once the panel exists.
        /// </summary>
        protected void UpdateColumnPanelMinHeight() {
            if (ColumnHeadersPanel == null)
                return;
            ColumnHeadersPanel.MinHeight = HeaderPanelMinHeightCore;
        }
        /// <summary>
        /// The parameter is an action run on each header container. Nothing happens while the panel
        /// is absent.
        /// </summary>
        protected void UpdateColumnHeaders(Action<ColumnHeaderControl> headerControl) {
            ColumnHeadersPanel?.UpdateContainers(headerControl);
        }
        #endregion
        #region FooterCells

        /// <summary>
        /// Init-only collection that starts empty. GetSummaryValues filters it per column each time
        /// a footer cell is built or refreshed.
        /// </summary>
        protected SummaryCollection TotalSummariesCore { get; init; } = new SummaryCollection();

        /// <summary>
        /// Uses the same count, width, fixed-mode and key callbacks as the header panel, so footer
        /// cells line up column for column. De-initialization and after-measure do nothing, so a
        /// cell's FooterCellData survives and is reused by InitFooterCell.
        /// </summary>
        private void InitFooterPanel() {
            FooterPanel.CreateContainer = () => new FooterCellControl();
            FooterPanel.InitializeContainer = InitFooterCell;
            FooterPanel.DeInitializeContainer = cell => { };
            FooterPanel.GetItemCount = () => VisibleColumns.Count;
            FooterPanel.GetItemWidth = (int index) => GetColumnHeaderWidth(index);
            FooterPanel.GetFixedMode = (int index) => VisibleColumns[index].FixedMode;
            FooterPanel.GetFixedLeftWidth = () => FixedLeftColumnWidthCore;
            FooterPanel.GetFixedRightWidth = () => FixedRightColumnWidthCore;
            FooterPanel.GetFixedSeparatorWidth = () => FixedColumnSeparatorWidthCore;
            FooterPanel.GetItemKey = (index) => VisibleColumns[index];
            FooterPanel.IsReusableKey = (key) => false;
            FooterPanel.AfterContainerMeasured = (headerControl) => { };
            FooterPanel.AllowVirtualization = AllowHorizontalVirtualizationCore;
            FooterPanel.MinHeight = HeaderPanelMinHeightCore;
        }
        /// <summary>
        /// The base returns null for every summary item. Derived grids supply the computed total.
        /// </summary>
        protected virtual object GetTotalSummaryValueCore(SummaryItem item) {
            return null;
        }
        /// <summary>
        /// A recycled cell keeps its FooterCellData, and a new one is created only on first use.
        /// The values are recomputed every time the cell is bound to a column.
        /// </summary>
        private void InitFooterCell(FooterCellControl cell, object key) {
            var cellData = cell.DataContext as FooterCellData;
            if (cellData == null) {
                cellData = new FooterCellData();
                cell.DataContext = cellData;
            }
            var column = (ColumnBase)key;
            cell.Initialize(column);
            var values = GetSummaryValues(column).ToArray();
            cellData.UpdateValue(values);
        }

        /// <summary>
        /// An item appears in a column when ShowInColumn names that column, or when ShowInColumn is
        /// empty and FieldName names it. For example, an item with FieldName Price and ShowInColumn
        /// Total appears under Total, formatted by the Price column's editor and labelled with
        /// Price's caption. With ShowInColumn empty it appears under Price with an empty label. The
        /// query is lazy, so callers materialize it.
        /// </summary>
        private IEnumerable<(SummaryItemType, object, string)> GetSummaryValues(ColumnBase column) {
            return TotalSummariesCore
                .Where(x => x.ShowInColumn == column?.FieldName || (string.IsNullOrEmpty(x.ShowInColumn) && x.FieldName == column?.FieldName))
                .Select(x => {
                    if (!String.IsNullOrEmpty(x.ShowInColumn))
                    {
                        var switchedColumn = ColumnsCore[x.FieldName];
                        return GetSummaryValue(switchedColumn, x, (switchedColumn.ActualCaption as string) ?? string.Empty);
                    }
                    return GetSummaryValue(column, x, "");
                });
        }

        /// <summary>
        /// The third tuple element carries the label passed in, not a field name. The value is
        /// converted to display text through the column's editor properties before it is stored.
        /// </summary>
        private (SummaryItemType summaryType, object value, string fieldName) GetSummaryValue(ColumnBase column, SummaryItem sumItem, string fieldName)
        {
            var value = GetTotalSummaryValueCore(sumItem);
            var displayText = GetDisplayTextFromEditorProperties(column, value);
            return new (sumItem.SummaryType, displayText, fieldName);
        }

        /// <summary>
        /// Only realized footer cells are refreshed; cells created later compute their values in
        /// InitFooterCell. With no footer panel the loop runs over an empty sequence.
        /// </summary>
        protected void RefreshFooterCells() {
            var cells = FooterPanel?.Children.Select(x => x.DataContext).OfType<FooterCellData>();
            foreach (var cell in cells ?? Enumerable.Empty<FooterCellData>()) {
                var values = GetSummaryValues(cell.Column).ToArray();
                cell.UpdateValue(values);
            }
        }
        #endregion

        /// <summary>
        /// Is -1 when no column is focused or the focused column has no Owner. Otherwise it is the
        /// column's position among visible columns.
        /// </summary>
        protected internal int FocusedColumnIndex =>
            FocusedColumnCore != null && FocusedColumnCore.Owner != null ? FocusedColumnCore.ActualVisibleIndex : -1;
        /// <summary>
        /// Setting the current value does nothing. A failed CommitEditing cancels the move and
        /// leaves focus where it was. The old index is captured before the write so
        /// OnFocusedIndexChanged receives it. SetFocusedIndex skips all of this.
        /// </summary>
        protected internal int FocusedVisibleIndex {
            get => focusedVisibleIndex;
            set {
                if (FocusedVisibleIndex != value) {
                    if (!CommitEditing())
                        return;
                    var oldIndex = FocusedVisibleIndex;
                    SetFocusedIndex(value);
                    OnFocusedIndexChanged(oldIndex);
                }
            }
        }
        protected internal bool IsAutoFilterRowFocused =>
            IsAutoFilterRowVisible && FocusedVisibleIndex == AutoFilterRowIndex;
        
        protected internal virtual bool AllowCellFocus => IsCellNavigation;

        /// <summary>
        /// Reset to true on every key down before the key reaches the editor owner.
        /// </summary>
        internal bool CanShowEditorOnNavigation { get; set; } = true;
        /// <summary>
        /// With zero rows this sets the focused index to -1.
        /// </summary>
        protected internal void MoveLastRowCore() {
            FocusedVisibleIndex = VisibleRowCountCore - 1;
        }
        protected internal void MoveFirstRowCore() {
            FocusedVisibleIndex = 0;
        }
        /// <summary>
        /// Switching to cell navigation focuses the first visible column, and switching to row
        /// navigation clears the focused column. Visible rows then refresh their appearance.
        /// </summary>
        protected void OnNavigationModeChanged() {
            FocusedColumnCore = IsCellNavigation ? VisibleColumns.FirstVisible() : null;
            UpdateVisibleRows(x => x.UpdateAppearanceProperties(), false);
        }
        /// <summary>
        /// From the auto filter row, focus goes to row 0, but only when there are rows. On the last
        /// row the index stays put and the row is only scrolled into view, so with 10 rows index 9
        /// leads to ScrollIntoView(9).
        /// </summary>
        protected internal virtual void MoveNextRowCore() {
            var index = FocusedVisibleIndex;
            if (index == AutoFilterRowIndex) {
                if (VisibleRowCountCore > 0)
                    FocusedVisibleIndex = 0;
                return;
            }
            if (IsLastIndex(index)) {
                ScrollIntoView(index);
            } else {
                var newIndex = index + 1;
                FocusedVisibleIndex = newIndex;
            }
        }

        /// <summary>
        /// From the auto filter row nothing happens. From row 0, the filter row is entered only
        /// when it is visible and the caller allows it.
        /// </summary>
        protected internal virtual void MovePrevRowCore(bool allowNavigateToAutoFilterRow = false) {
            var index = FocusedVisibleIndex;
            if (index == AutoFilterRowIndex)
                return;
            if (index == 0 && IsAutoFilterRowVisible && allowNavigateToAutoFilterRow)
            {
                FocusedVisibleIndex = AutoFilterRowIndex;
                return;
            }
            // A negative index is treated as 1 so that the step below lands on row 0. For example,
            // -1 becomes 1, which is not first, so focus moves to 0.
            index = index < 0 ? 1 : index;
            if (IsFirstIndex(index)) {
                ScrollIntoView(index);
            } else {
                var newIndex = index - 1;
                FocusedVisibleIndex = newIndex;
            }
        }
        /// <summary>
        /// Wrapping to the previous row is tried first. It happens when the focused column is the
        /// first navigable one (or the CanMoveNextOrPreviousRow hook says yes), the row is not the
        /// first or the filter row, and auto row moves or Tab apply. The row moves up and the last
        /// navigable column is focused. The result tells whether focus moved.
        /// </summary>
        protected internal virtual bool MovePrevCellCore(bool isTabNavigation = false) {
            // With no focused column, the first navigable column is taken. With a column to the
            // left, the nearest navigable one is taken. When none remain leftward, focus wraps to
            // the previous row's last navigable column, but only under Tab or auto row moves and
            // never from row 0.
            bool MovePrevColumn(bool tn) {
                if (FocusedColumnIndex < 0) {
                    MoveFirstColumn(tn);
                    return true;
                }
                if (FocusedColumnIndex > 0) {
                    var prevColumnIndex = GetPrevColumnIndex(tn, FocusedColumnIndex);
                    if (prevColumnIndex < 0) {
                        if (!tn && !AutoMoveRowFocusCore)
                            return false;
                        var lastColumnIndex = GetPrevColumnIndex(tn, VisibleColumns.Count);
                        if (lastColumnIndex <= -1 || IsFirstIndex(FocusedVisibleIndex))
                            return false;
                        MovePrevRowCore();
                        FocusedColumnCore = VisibleColumns[lastColumnIndex];
                        return true;
                    }
                    FocusedColumnCore = VisibleColumns[prevColumnIndex];
                    return true;
                }
                // Reached when the focused column is already at index 0 and the row did not wrap.
                return false;
            }

            if (IsFirstColumnIndex(FocusedColumnIndex, isTabNavigation) || CanMoveNextOrPreviousRow(isTabNavigation)) {
                if (!IsFirstIndex(FocusedVisibleIndex) && !IsAutoFilterRowFocused && (AutoMoveRowFocusCore || isTabNavigation)) {
                    MovePrevRowCore();
                    MoveLastColumn(isTabNavigation);
                    return true;
                }
            }
            return MovePrevColumn(isTabNavigation);
        }
        /// <summary>
        /// Hook that lets a derived grid force the row wrap regardless of column position. The base
        /// answers false.
        /// </summary>
        protected virtual bool CanMoveNextOrPreviousRow(bool isTabNavigation) {
            return false;
        }
        /// <summary>
        /// Mirror of MovePrevCellCore, except that the Tab or auto-move condition gates the wrap
        /// check itself. For example, Tab from the last tab-stop column on row 3 of 10 focuses row
        /// 4 at its first tab-stop column.
        /// </summary>
        protected internal virtual bool MoveNextCellCore(bool isTabNavigation = false) {
            bool MoveNextColumn(bool tn) {
                if (FocusedColumnIndex < 0) {
                    MoveFirstColumn(tn);
                    return true;
                }
                if (FocusedColumnIndex < VisibleColumns.Count - 1) {
                    var nextColumnIndex = GetNextColumnIndex(tn, FocusedColumnIndex);
                    if (nextColumnIndex < 0) {
                        if (!tn && !AutoMoveRowFocusCore)
                            return false;
                        // Starting the scan at -1 finds the first navigable column, which becomes
                        // focused on the next row.
                        var lastColumnIndex = GetNextColumnIndex(tn, -1);
                        if (lastColumnIndex <= -1 || IsLastIndex(FocusedVisibleIndex))
                            return false;
                        MoveNextRowCore();
                        FocusedColumnCore = VisibleColumns[lastColumnIndex];
                        return true;
                    }
                    FocusedColumnCore = VisibleColumns[nextColumnIndex];
                    return true;
                }
                return false;
            }
            if ((AutoMoveRowFocusCore || isTabNavigation) && (IsLastColumnIndex(FocusedColumnIndex, isTabNavigation) || CanMoveNextOrPreviousRow(isTabNavigation))) {
                if (!IsAutoFilterRowFocused && !IsLastIndex(FocusedVisibleIndex)) {
                    MoveNextRowCore();
                    MoveFirstColumn(isTabNavigation);
                    return true;
                }
            }
            return MoveNextColumn(isTabNavigation);
        }

        /// <summary>
        /// Leaving the filter row writes index 0 directly, without commit or notification, so the
        /// page move starts from the first data row. The page result then goes through the full
        /// FocusedVisibleIndex setter.
        /// </summary>
        public void MoveNextPage() {
            if (VirtualizingControl == null)
                return;
            if (FocusedVisibleIndex == AutoFilterRowIndex)
                SetFocusedIndex(0);
            FocusedVisibleIndex = VirtualizingControl.MoveNextPage();
        }
        /// <summary>
        /// A page up from the auto filter row is ignored.
        /// </summary>
        public void MovePrevPage() {
            if (VirtualizingControl == null)
                return;
            if (FocusedVisibleIndex == AutoFilterRowIndex)
                return;
            FocusedVisibleIndex = VirtualizingControl.MovePrevPage();
        }
        protected internal CellControl FocusedCell { get; set; }

        /// <summary>
        /// Both use non-Tab rules, so columns with IsTabStop false can still be reached.
        /// </summary>
        protected internal void MoveFirstCell() {
            MoveFirstColumn();
        }
        protected internal void MoveLastCell() {
            MoveLastColumn();
        }

        /// <summary>
        /// Called only from the FocusedVisibleIndex setter, with the index that was focused before.
        /// </summary>
        protected virtual void OnFocusedIndexChanged(int oldIndex) { }
        protected internal void InitializeFocusAndSelection() {
            InitializeFocusedRowIndex();
            InitializeSelection();
        }
        /// <summary>
        /// Empty by default; derived grids choose the initial focused row here.
        /// </summary>
        protected internal virtual void InitializeFocusedRowIndex() {
        }
        /// <summary>
        /// Raw write: it commits no edit, raises no OnFocusedIndexChanged and does not scroll.
        /// </summary>
        protected void SetFocusedIndex(int index) {
            focusedVisibleIndex = index;
        }
        /// <summary>
        /// Leaves the focused column unchanged when no column is navigable.
        /// </summary>
        protected void MoveFirstColumn(bool isTabNavigation = false) {
            var nextColumnIndex = GetNextColumnIndex(isTabNavigation, -1);
            if (nextColumnIndex > -1) {
                FocusedColumnCore = VisibleColumns[nextColumnIndex];
            }
        }
        /// <summary>
        /// Scans right from currentIndex + 1, so -1 means "from the first column". With five
        /// columns where 1 and 2 disallow focus, a start at 0 returns 3. It returns -1 when nothing
        /// qualifies.
        /// </summary>
        protected int GetNextColumnIndex(bool isTabNavigation, int currentIndex) {
            for (var i = currentIndex + 1; i < VisibleColumns.Count; i++) {
                if (CanNavigateToColumn(VisibleColumns[i], isTabNavigation))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Starting at Count makes the backward scan begin at the last column.
        /// </summary>
        protected void MoveLastColumn(bool isTabNavigation = false) {
            var prevColumnIndex = GetPrevColumnIndex(isTabNavigation, VisibleColumns.Count);
            if (prevColumnIndex > -1) {
                FocusedColumnCore = VisibleColumns[prevColumnIndex];
            }
        }
        protected int GetPrevColumnIndex(bool isTabNavigation, int currentIndex) {
            for (var i = currentIndex - 1; i > -1; i--) {
                if (CanNavigateToColumn(VisibleColumns[i], isTabNavigation))
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// With no navigable column both sides are -1, so an unfocused column index of -1 counts as
        /// first. IsLastColumnIndex behaves the same way.
        /// </summary>
        protected bool IsFirstColumnIndex(int index, bool isTabNavigation = false) =>
            index == GetNextColumnIndex(isTabNavigation, -1);
        protected bool IsLastColumnIndex(int index, bool isTabNavigation = false) =>
            index == GetPrevColumnIndex(isTabNavigation, VisibleColumns.Count);
        /// <summary>
        /// Ignored before initialization and for negative indexes such as the -1 of an empty grid.
        /// </summary>
        protected internal void ScrollIntoView(int index) {
            if (!IsInitialized || index < 0)
                return;
            VirtualizingControl?.ScrollIntoView(index);
        }
        protected bool IsFirstIndex(int index) =>
            index == 0;
        /// <summary>
        /// With zero rows, -1 counts as the last index.
        /// </summary>
        protected bool IsLastIndex(int index) =>
            index == VisibleRowCountCore - 1;

        /// <summary>
        /// &amp;&amp; binds tighter than ||. Under Tab a column needs both IsTabStop and
        /// AllowFocus, otherwise AllowFocus alone. While the filter row is focused, every column
        /// qualifies.
        /// </summary>
        private bool CanNavigateToColumn(ColumnBase column, bool isTabNavigation) {
            return (isTabNavigation ? column.IsTabStop : true) && column.AllowFocus || IsAutoFilterRowFocused;
        }

        /// <summary>
        /// When the focused column loses AllowFocus, focus moves to the next cell, else to the
        /// previous one, which may also change rows. If neither move succeeds, the focused column
        /// is cleared.
        /// </summary>
        protected internal virtual void OnColumnNavigationPropertyChanged(ColumnBase column, AvaloniaProperty property) {
            if(property == ColumnBase.AllowFocusProperty) {
                if(FocusedColumnCore == column && !column.AllowFocus) {
                    if(MoveNextCellCore() || MovePrevCellCore()) {
                        return;
                    }
                    FocusedColumnCore = null;
                }
            }
        }
        protected internal INavigationController NavigationController { get; }
        /// <summary>
        /// Keys are ignored while the column filter popup is open. The filter row sees the key
        /// first but cannot mark it handled. A key the search panel handles, or any key while focus
        /// is inside the search panel, never reaches the editor owner.
        /// </summary>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e) {
            if (IsColumnFilterPopupOpened)
                return;
            ProcessAutoFilterRowKey(e);
            e.Handled = ProcessSearchPanelKey(e);
            if (e.Handled) {
                return;
            }
            if (IsSearchPanelVisibleAndContainsFocus) {
                return;
            }
            CanShowEditorOnNavigation = true;
            e.Handled = EditorOwner.ProcessKeyDown(e);
        }

        /// <summary>
        /// The context menu key always ends as handled, whatever the editor owner returned.
        /// </summary>
        protected virtual void OnKeyUp(object sender, KeyEventArgs e) {
            e.Handled = EditorOwner.ProcessKeyUp(e);
            if (IsContextMenuKey(e)) {
                ShowRowCellContextMenu();
                e.Handled = true;
            }
        }
        private void OnTextInput(object sender, TextInputEventArgs e) {
            EditorOwner.ProcessTextInput(e);
        }

        /// <summary>
        /// A press closes the editor unless it lands inside a cell editor, or inside an auto filter
        /// cell while that row is focused. A press in the search panel always closes it. If
        /// CloseEditor fails, the press is marked handled so it goes no further.
        /// </summary>
        private void OnPointerPressed(object sender, PointerPressedEventArgs e) {

            bool IsInAutoFilterCell(ILogical source) => IsAutoFilterRowFocused &&
              LogicalTreeHelper.FindLogicalParent<AutoFilterCellControl>(source) != null;
            bool IsInSearchPanel(ILogical source) => IsSearchPanelActualVisible &&
              SearchPanel.IsPartOfPanel(source as Interactive);
            bool IsInCellEditor(ILogical source) => 
                LogicalTreeHelper.FindLogicalParent<CellEditor>(source, this) != null;

            var source = e.Source as ILogical;
            // Presses whose source is not in the logical tree are left alone.
            if (source == null)
                return;
            if ((!IsInCellEditor(source) && !IsInAutoFilterCell(source)) || IsInSearchPanel(source))
                e.Handled = !CloseEditor();
        }
        protected internal virtual bool IsNavigationKey(Key key, KeyModifiers keyModifiers) => 
            NavigationController.IsNavigationKey(key, keyModifiers);
        #endregion
        #region Columns
        protected internal IColumnCollection ColumnsCore { get; }
        #endregion
        #region Bands

        protected internal IList BandsCore { get; }
        /// <summary>
        /// Bands are off in the base and appear only when a derived grid overrides this.
        /// </summary>
        protected internal virtual bool ShowBandsCore => false;
        internal List<BandInfo> ActualBands { get; } = new();
        #endregion
        #region ColumnsSource
        protected internal virtual System.Collections.IEnumerable ColumnsSourceCore { get; }
        protected internal virtual IEnumerable BandsSourceCore { get; }
        #endregion
        #region VisibleColumns
        protected internal VisibleColumnCollection VisibleColumns { get; }
        #endregion
        #region ColumnLayoutCalculator
        internal ColumnLayoutCalculator ColumnLayoutCalculator { get; }

        /// <summary>
        /// The virtualizing control is re-measured only on a real change. Its GetElementWidth
        /// callback reads this value, so the new width is picked up on the next measure.
        /// </summary>
        protected internal double TotalVisibleColumnsWidth {
            get { return totalVisibleColumnsWidth; }
            private set {
                if (totalVisibleColumnsWidth == value)
                    return;
                totalVisibleColumnsWidth = value;
                VirtualizingControl?.InvalidateMeasure();
            }
        }
        /// <summary>
        /// Feeds GetExtentWidth, so a change invalidates the virtualizing control's measure in the
        /// same way.
        /// </summary>
        protected internal double FixedNoneColumnWidth {
            get { return fixedNoneColumnWidth; }
            private set {
                if (fixedNoneColumnWidth == value)
                    return;
                fixedNoneColumnWidth = value;
                VirtualizingControl?.InvalidateMeasure();
            }
        }
        internal bool HasStarColumns { get; private set; }
        ColumnLayoutCalculator CreateColumnLayoutCalculator() {
            return new ColumnLayoutCalculator(this);
        }
        #endregion

        /// <summary>
        /// Changes made before initialization are ignored because OnInitialized rebuilds the column
        /// lists itself.
        /// </summary>
        void OnColumnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            if(!IsInitialized)
                return;
            OnColumnCollectionChangedCore(e);
        }
        /// <summary>
        /// For Add, Reset and Replace, data columns are repopulated when a column names a field
        /// missing from DataColumns or is unbound. Otherwise each column only refreshes its data
        /// properties. Every action, Remove and Move included, rebuilds the visible and sorted
        /// lists and revalidates the focused column.
        /// </summary>
        protected virtual void OnColumnCollectionChangedCore(NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Replace) {
                if (ColumnsCore.Cast<ColumnBase>().Any(column => (!string.IsNullOrEmpty(column.FieldName) && DataColumns[column.FieldName] == null) || column.UnboundDataType != null))
                    PopulateDataColumns();
                else
                    UpdateColumns(column => column.UpdateDataProperties());
            }
            VisibleColumns.Rebuild();
            SortedColumns.Rebuild();
            ValidateAndInitalizeFocusedColumn();
        }
        /// <summary>
        /// A null list gives false. A column counts as sorted when its SortIndex is 0 or more.
        /// </summary>
        protected bool HasColumnWithSorting(System.Collections.IList items) {
            return items?.Cast<ColumnBase>().Any(x => x.SortIndex >= 0) ?? false;
        }

        /// <summary>
        /// A null list gives false. A column counts as filtered when its AutoFilterValue is
        /// non-null.
        /// </summary>
        protected bool HasColumnWithFilter(System.Collections.IList items) {
            return items?.Cast<ColumnBase>().Any(x => x.AutoFilterValue != null) ?? false;
        }
        protected void UpdateColumns(Action<ColumnBase> updateAction) {
            ColumnsCore.Cast<ColumnBase>().ForEach((column) => {
                updateAction(column);
            });
        }
        #region FocusedColumn
        /// <summary>
        /// A focused column that is no longer visible is dropped first, so InitializeFocusedColumn
        /// can pick the first navigable column again in cell navigation.
        /// </summary>
        protected void ValidateAndInitalizeFocusedColumn() {
            if (FocusedColumnCore != null && !VisibleColumns.Contains(FocusedColumnCore))
                FocusedColumnCore = null;
            InitializeFocusedColumn();
        }
        #endregion
        /// <summary>
        /// The column joins this control's logical tree, and its filter properties are initialized
        /// from its current filter expression.
        /// </summary>
        protected internal virtual void OnColumnAdded(ColumnBase column) {
            AddLogicalChild(column);
            UpdateColumnFilterProperties(column, GetColumnFilterExpression(column));
        }
    }
}
