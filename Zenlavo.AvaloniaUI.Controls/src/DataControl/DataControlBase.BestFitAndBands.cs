/*
 * Supplies the column chooser lifecycle, drag-and-drop hooks, export entry points, filter popup
 * and filter panel updates, deferred layout actions, best-fit column sizing, band hierarchy
 * building and filter-expression propagation for the data control. Deferred work is queued by
 * EnqueuePostponedAction, which invalidates measure, and is drained in one batch by
 * OnLayoutUpdated. Best fit attaches temporary header and cell controls as children, measures them
 * at unbounded size and writes the larger width back to the column. Bands are resolved by name
 * into root-to-leaf chains per visible column, grouped into a BandInfo tree in ActualBands, and
 * then given widths, separators and grip flags. Setting FilterExpression pushes the change to
 * FilterString, the per-column filter state, the filter panel and the data, in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Input.Platform;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
#pragma warning disable CS0618
using Avalonia.Controls.Templates;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract partial class DataControlBase : TemplatedControl, ISortedInfoCollectionOwner, IBandsOwner {
        /// <summary>
        /// Converts the control's bottom-right corner to screen pixels and subtracts the default
        /// chooser size, so the chooser's bottom-right lines up with the control's. For example, a
        /// corner at screen (1000, 800) with a default size of 300 by 400 gives a position of (700,
        /// 400). The cast to int drops any fractional part of the defaults.
        /// </summary>
        ColumnChooser.ColumnChooserSettings CreateDefaultColumnChooserSettings() {
            var pixelPoint = this.PointToScreen(new Point(Bounds.Width, Bounds.Height));
            return new ColumnChooser.ColumnChooserSettings(
                new PixelPoint(pixelPoint.X - (int)ColumnChooser.DefaultWidth, pixelPoint.Y - (int)ColumnChooser.DefaultHeight),
                ColumnChooser.DefaultWidth, ColumnChooser.DefaultHeight);
        }

        /// <summary>
        /// Showing on load restores the chooser when IsColumnChooserVisible stayed true across an
        /// unload, because OnUnloaded disposes the chooser but leaves the flag unchanged.
        /// </summary>
        protected override void OnLoaded(RoutedEventArgs e) {
            base.OnLoaded(e);

            if (IsColumnChooserVisible) {
                ColumnChooser?.Show();
            }
        }
        /// <summary>
        /// Clearing the field after disposal means a later load goes back through the ColumnChooser
        /// property instead of touching the disposed instance.
        /// </summary>
        protected override void OnUnloaded(RoutedEventArgs e) {
            base.OnUnloaded(e);
            columnChooser?.Dispose();
            columnChooser = null;
        }
        /// <summary>
        /// Only turns the flag off when the control is hidden. Making the control visible again
        /// does not set it back to true.
        /// </summary>
        void UpdateColumnChooserOnVisibilityChanged() {
            if (!IsVisible && IsColumnChooserVisible) {
                IsColumnChooserVisible = false;
            }
        }
        /// <summary>
        /// Pushes AllowHorizontalVirtualizationCore to both header panels and to every row's cells
        /// panel. Passing true includes containers that are not currently shown, so they also carry
        /// the new setting when they are reused.
        /// </summary>
        protected void OnAllowHorizontalVirtualizationChanged() {
            if(ColumnHeadersPanel != null) {
                ColumnHeadersPanel.AllowVirtualization = AllowHorizontalVirtualizationCore;
            }
            if(BandHeadersPanel != null) {
                BandHeadersPanel.AllowVirtualization = AllowHorizontalVirtualizationCore;
            }
            UpdateVisibleRows(x => {
                if (x is DataRowControlBase rowControl && rowControl.CellsPanel != null)
                    rowControl.CellsPanel.AllowVirtualization = AllowHorizontalVirtualizationCore;
            }, true);
        }
        internal void RebuildColumnChooserColumnsIfNeeded() {
            if (IsColumnChooserVisible) {
                RebuildColumnChooserColumns();
            }
        }
        #region Drag'n'drop
        /// <summary>
        /// Creates the controller on first read. UpdateDragDropController reads this property when
        /// enabling but uses the field when disabling, and the row notifications also use the
        /// field, so none of those paths creates a controller just to unsubscribe or notify.
        /// </summary>
        protected internal RowDragAndDropController DragDropController {
            get =>  dragDropController ?? (dragDropController = CreateDragDropController());
        }
        protected internal virtual double AutoExpandDelayOnDragCore => DefaultAutoExpandDelayOnDrag;
        protected internal virtual bool AutoExpandOnDragCore => true;
        protected internal virtual bool AllowScrollingOnDragCore => true;
        protected internal virtual bool AllowDropInsideCore { get { return false; } }

        protected virtual RowDragAndDropController CreateDragDropController() {
            return new RowDragAndDropController(this);
        }
        /// <summary>
        /// In the base class every drop position is rejected. This method and the hooks below
        /// return neutral results (None, null or false) until a derived control overrides them.
        /// </summary>
        protected internal virtual DragDropEffects ValidateDropPosition(IRowDragData dragData, DropPosition? dropPosition, Control targetElement, DragDropData data) {
            return DragDropEffects.None;
        }
        protected internal virtual DropPosition? GetDefaultDropPosition(Control targetElement) {
            // Dropping onto the scroll viewer itself, rather than onto a row, defaults to Inside.
            // Any other target has no default position.
            if(targetElement is ScrollViewer) return DropPosition.Inside; 
            return null;
        }
        protected internal virtual IRowDragData CreateDragData(RowControlBase dragRowControl) {
            return null;
        }
        protected internal virtual IRowDropData CreateDropData(Control targetElement, DropPosition dropPosition) {
            return null;
        }
        protected internal virtual (DragDropEffects, DragDropData) RaiseStartDrag(object dragElement, IRowDragData dragData, DragDropData data) {
            return (DragDropEffects.None, data);
        }
        protected internal virtual (DragDropEffects, DropPosition) RaiseDragOver(IRowDragData dragData, IRowDropData dropData, DragDropData data, KeyModifiers keyModifiers, DragDropEffects effects) {
            return (DragDropEffects.None, DropPosition.Before);
        }
        protected internal virtual (DragDropEffects, bool) RaiseDropEvent(IRowDragData dragData, IRowDropData dropData, DragDropData data, DragDropEffects effects, KeyModifiers keyModifiers) {
            return (DragDropEffects.None, false);
        }
        protected internal virtual bool RaiseCompleteDragDrop(IRowDragData dragData, DragDropEffects effects) {
            return false;
        }
        protected internal virtual void DoDropRow(IRowDragData dragData, IRowDropData dropData, DataControlDragDropDataObject dataObject) {
        }
        /// <summary>
        /// Enabling sets AllowDrop and subscribes through the lazy property, which creates the
        /// controller if needed. Disabling clears AllowDrop and unsubscribes only a controller that
        /// already exists.
        /// </summary>
        protected void UpdateDragDropController() {
            if (AllowDragDropCore) {
                DragDrop.SetAllowDrop(this, true);
                DragDropController?.SubscribeEvents();
                return;
            }
            DragDrop.SetAllowDrop(this, false);
            dragDropController?.UnsubscribeEvents();
        }
        /// <summary>
        /// Has no effect until a controller has been created.
        /// </summary>
        protected void UpdateExpandDelayOnDrag() {
            dragDropController?.UpdateExpandDelayOnDrag();
        }
        protected internal virtual void ExpandRowOnDrag(Control targetElement) {}
        protected internal virtual bool CanExpandRowOnDrag(Control targetElement) { return false; }
        #region internal
        /// <summary>
        /// Rows initialized before the controller exists are not reported to it.
        /// </summary>
        internal void OnRowInitialized(RowControlBase rowControlBase) {
            dragDropController?.OnRowInitialized(rowControlBase);
        }
        internal void OnRowDeintialized(RowControlBase rowControlBase) {
            dragDropController?.OnRowDeInitialized(rowControlBase);
        }
        #endregion internal
        #endregion Drag'n'drop
        #region Export
        /// <summary>
        /// The xlsx and pdf paths pass options through unchanged. The image path substitutes a
        /// default ImageExportOptions when none is given.
        /// </summary>
        protected internal void ExportToXlsxCore(Stream stream, XlsxExportOptions options) {
            CreateXlsxExporter().Export(stream, options);
        }
        protected internal void ExportToPdfCore(Stream stream, PageExportOptions options) {
            CreateExporter().ExportToPdf(stream, options);
        }
        protected internal void ExportToImagesCore(string directory, string fileNameFormat, ImageExportOptions options) {
            var exporter = CreateExporter();
            exporter.ExportToImages(directory, fileNameFormat, options ?? new ImageExportOptions());
        }
        #endregion Export
        #region ColumnFilterPopup
        internal bool IsColumnFilterPopupOpened { get; set; }
        /// <summary>
        /// Refreshes only the header container bound to this column. The flag tells the header
        /// whether to rebuild its filter control or just refresh it.
        /// </summary>
        protected internal virtual void UpdateColumnFilterPopup(ColumnBase column, bool destroyFilterControl) {
            ColumnHeadersPanel?.UpdateContainer(column, (header) => header.UpdateColumnFilterPopup(destroyFilterControl));
        }
        protected internal virtual void UpdateColumnFilterPopup(bool destroyFilterControl) {
            ColumnHeadersPanel?.UpdateContainers((header) => header.UpdateColumnFilterPopup(destroyFilterControl));
        }
        /// <summary>
        /// A change to AllowColumnFiltering rebuilds the filter controls, while a display-mode
        /// change only refreshes them.
        /// </summary>
        protected void OnAllowColumnFilteringChanged() {
            UpdateColumnFilterPopup(true);
        }
        protected void OnColumnFilterButtonDisplayModeChanged() {
            UpdateColumnFilterPopup(false);
        }
        /// <summary>
        /// Only columns whose own FilterPopupMode is null are notified, since columns with an
        /// explicit value are not affected by the control-level setting.
        /// </summary>
        protected void OnColumnFilterPopupModeChanged() {
            foreach (ColumnBase column in ColumnsCore) {
                if(column.FilterPopupMode == null)
                    column.OnColumnFilterPopupPropertyChanged(true);
            }
        }
        #endregion ColumnFilterPopup
        #region FilterView
        protected internal FilterPanel FilterPanel { get; set; }
        /// <summary>
        /// Closing the panel both hides it and clears the filter. Clearing only the visibility
        /// would leave the data filtered.
        /// </summary>
        void OnFilterPanelCloseRequested() {
            IsFilterPanelVisibleCore = false;
            FilterString = null;
        }
        #endregion FilterView
        #region FilterPanel
        /// <summary>
        /// Never always wins. Otherwise the panel is shown only while FilterString is non-empty, so
        /// an empty or null filter hides it.
        /// </summary>
        bool CanShowFilterPanel() {
            if (FilterPanelDisplayModeCore == FilterPanelDisplayMode.Never)
                return false;
            return !string.IsNullOrEmpty(FilterString);
        }
        /// <summary>
        /// The text is recomputed before the visibility check, so the panel never appears with
        /// stale text.
        /// </summary>
        protected void UpdateFilterPanel() {
            FilterPanelTextCore = GetFilterPanelText();
            IsFilterPanelVisibleCore = CanShowFilterPanel();
        }
        /// <summary>
        /// Renders the date-processed FilterExpression as readable text. Field names become the
        /// column's ActualCaption, falling back to the raw field name. A value stays as it is when
        /// it has no field, when its column is unknown, or when the column filters by DisplayText;
        /// otherwise GetDisplayTextFromValue converts it.
        /// </summary>
        string GetFilterPanelText() =>
           ExpressionNodeDisplayTextHelper.GetDisplayText(DateTimeExpressionHelper.Process(FilterExpression),
               fieldName => ColumnsCore[fieldName]?.ActualCaption?.ToString() ?? fieldName,
               (args) => {
                   if (args.FieldName == null)
                       return args.Value;
                   var column = ColumnsCore[args.FieldName];
                   if (column == null || column.ColumnFilterMode == ColumnFilterMode.DisplayText)
                       return args.Value;
                   return GetDisplayTextFromValue(column, args.Value);
               }
       );
        #endregion FilterPanel
        #region View
        /// <summary>
        /// Skipped while updates are locked. The editor is hidden before the refresh unless the
        /// auto-filter row has focus, so typing in that row is not interrupted.
        /// </summary>
        protected internal void UpdateScrollPanel() {
            if(IsUpdateLocked)
                return;
            if (!IsAutoFilterRowFocused)
                HideEditor();
            VirtualizingControl?.RefreshItems();
        }
        #endregion View
        #region PostponedActions
        /// <summary>
        /// Copies the queue and clears it before running anything. An action that enqueues more
        /// work therefore adds to the next batch instead of changing the list being enumerated.
        /// </summary>
        protected void OnLayoutUpdated(object sender, EventArgs e) {
            if (postponedActions.Count == 0)
                return;
            List<Action> currentPostponedActions = [.. postponedActions];
            postponedActions.Clear();
            foreach (var action in currentPostponedActions)
                action();
        }
        /// <summary>
        /// Invalidating measure forces another layout pass, so a queued action still runs even when
        /// nothing else changes the layout.
        /// </summary>
        protected void EnqueuePostponedAction(Action action) {
            postponedActions.Add(action);
            InvalidateMeasure();
        }
        /// <summary>
        /// The flag merges repeated requests into a single UpdateScrollPanel per pass. It is reset
        /// only after the queued call has run.
        /// </summary>
        protected internal void EnqueueUpdateScrollPanel() {
            if (updateScrollPanelEnqueued)
                return;
            updateScrollPanelEnqueued = true;
            EnqueuePostponedAction(() => {
                UpdateScrollPanel();
                updateScrollPanelEnqueued = false;
            });
        }
        /// <summary>
        /// While a scroll is pending, later requests are ignored, so the first getIndex wins. It is
        /// evaluated only when the action runs, after layout, so it sees the index at that moment.
        /// </summary>
        protected void EnqueueScrollIntoView(Func<int> getIndex) {
            if (scrollIntoViewEnqueued)
                return;
            scrollIntoViewEnqueued = true;
            EnqueuePostponedAction(() => {
                VirtualizingControl?.ScrollIntoView(getIndex());
                scrollIntoViewEnqueued = false;
            });
        }
        #endregion PostponedActions
        #region UpdateVisibleRows
        /// <summary>
        /// The auto-filter row is visited first and is visited even when there is no virtualizing
        /// control. Ordinary rows come from the container list, optionally including invisible
        /// containers.
        /// </summary>
        protected internal void UpdateVisibleRows(Action<RowControlBase> action, bool includeInvisible = false) {
            if (IsAutoFilterRowVisible)
                action.Invoke(AutoFilterRowControl);
            if (VirtualizingControl == null)
                return;
            foreach (RowControlBase row in VirtualizingControl.GetContainers(includeInvisible))
                action.Invoke(row);
        }
        #endregion UpdateVisibleRows
        #region Sorting
        /// <summary>
        /// Exposes the columns as the field collection for sorting. The end of a batch update is
        /// treated as a change to the sorted columns.
        /// </summary>
        ICollection ISortedInfoCollectionOwner.FieldInfos => ColumnsCore;
        int ISortedInfoCollectionOwner.GroupCount => GroupCountCore;
        void ISortedInfoCollectionOwner.OnEndUpdate() {
            OnSortedColumnsCollectionChanged();
        }
        protected internal virtual object GetDragRowControlKey(RowControlBase rowControl) => rowControl.Key;
        #endregion Sorting
        #region
        /// <summary>
        /// The auto-filter row always uses the column's auto-filter template. Other rows prefer the
        /// column's CellTemplate and fall back to the control-level template.
        /// </summary>
        internal Avalonia.Controls.Templates.IDataTemplate GetCellTemplate(int index, ColumnBase column) {
            if (index == AutoFilterRowIndex)
                return column.AutoFilterRowCellTemplate;
            return column.CellTemplate ?? CellTemplateCore;
        }
        #region Best Fit
        /// <summary>
        /// Takes the larger of the header and cell widths and stores it as a fixed pixel width. For
        /// example, a 95 px header and 140 px cells give a 140 px column. ActualWidth is set
        /// directly so the layout update sees the new width at once.
        /// </summary>
        protected internal void BestFitCore(ColumnBase column) {
            double headerDesiredWidth = GetHeaderDesiredWidth(column);
            double cellsDesiredWidth = GetCellDesiredWidth(column);
            double width = Math.Max(headerDesiredWidth, cellsDesiredWidth);
            ((IColumn)column).SetWidth(width, GridUnitType.Pixel);
            column.ActualWidth = width;
            UpdateColumnsLayout();
        }
        /// <summary>
        /// Runs the loop under columnsLayoutUpdateLocker and then calls UpdateColumnsLayout once at
        /// the end. Columns whose ActualAllowBestFit is false keep their width.
        /// </summary>
        protected internal void BestFitAllColumnsCore() {
            columnsLayoutUpdateLocker.DoLockedAction(() => {
                foreach (var column in VisibleColumns) {
                    if (column.ActualAllowBestFit)
                        BestFitCore(column);
                }
            });
            UpdateColumnsLayout();
        }
        /// <summary>
        /// Uses the same lock-then-relayout pattern to restore every visible column's default
        /// width.
        /// </summary>
        protected internal void ResetColumnWidthCore() {
            columnsLayoutUpdateLocker.DoLockedAction(() => {
                foreach (var column in VisibleColumns) {
                    column.ResetDefaultWidth();
                }
            });
            UpdateColumnsLayout();
        }
        /// <summary>
        /// Builds a throwaway header placed as a header-panel header and adds it to the logical and
        /// visual children so it is in the tree while measured. Unbounded measuring gives its
        /// natural width. DesiredSize still holds that result after the header is detached. The row
        /// indent is subtracted when it applies, so a 150 px header with a 40 px indent yields 110
        /// px.
        /// </summary>
        double GetHeaderDesiredWidth(ColumnBase column) {
            var columnHeader = CreateColumnHeaderControl();
            ColumnHeaderControl.SetColumnHeaderPlacement(columnHeader, ColumnHeaderPlacement.HeaderPanel);
            columnHeader.Initialize(column);

            LogicalChildren.Add(columnHeader);
            VisualChildren.Add(columnHeader);

            columnHeader.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            columnHeader.DeInitialize();
            LogicalChildren.Remove(columnHeader);
            VisualChildren.Remove(columnHeader);
            var indentWidth = CanUseRowIndent(column) ? TotalIndentWidth : 0;
            return columnHeader.DesiredSize.Width - indentWidth;
        }
        /// <summary>
        /// Returns 0 when there are no visible rows. Otherwise it measures one reusable cell from a
        /// row created with Index -1 and no data item. The cell is attached to the tree only for
        /// the measurement, and one pixel is added to the widest result.
        /// </summary>
        double GetCellDesiredWidth(ColumnBase column) {
            if (VisibleRowCountCore == 0) return 0;
            var row = CreateRowControl();
            row.Index = -1;
            row.Initialize(null);
            var cell = row.CreateCellControl();

            // Full mode pushes every item into the cell, forces a fresh measure and keeps the
            // maximum reported by the virtual GetCellDesiredWidth.
            double GetCellDesiredWidth_AllRows() {
                double cellDesiredWidth = 0;
                foreach (var item in GetAllItems()) {
                    UpdateCellControlForBestFit(cell, item);
                    MeasureHelper.ForceMeasureControl(cell);
                    cell.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    cellDesiredWidth = Math.Max(cellDesiredWidth, GetCellDesiredWidth(cell));
                }
                return cellDesiredWidth;
            }
            // Fast mode measures once to build the editor, then assigns only the column's unique
            // values to the editor. It reads DesiredSize directly, bypassing the virtual override.
            // If the cell ends up with no editor, the result stays 0.
            double GetCellDesiredWidth_UniqueValues(ColumnBase column) {
                double cellDesiredWidth = 0;
                cell.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var editor = cell?.CellEditor?.Editor;
                if (editor != null) {
                    foreach (var item in GetColumnUniqueValues(column.FieldName)) {
                        editor.EditorValue = item;
                        MeasureHelper.ForceMeasureControl(cell);
                        cellDesiredWidth = Math.Max(cellDesiredWidth, cell.DesiredSize.Width);
                    }
                }
                return cellDesiredWidth;
            }

            // The cell must be bound to the column and its visible index before either strategy
            // measures it.
            cell.Initialize(column);
            ((ICellControl)cell).UpdateContainerProperties(column.ActualVisibleIndex);

            LogicalChildren.Add(cell);
            VisualChildren.Add(cell);
            var cellMaxWidth = GetActualBestFitMode(column) == BestFitMode.Full ? GetCellDesiredWidth_AllRows() : GetCellDesiredWidth_UniqueValues(column);
            cell.DeInitialize();
            row.DeInitialize();
            LogicalChildren.Remove(cell);
            VisualChildren.Remove(cell);
            // For example, a widest cell of 119 px returns 120 px.
            return cellMaxWidth + 1;
        }
        /// <summary>
        /// Only the Full strategy calls this, so an override does not affect Fast mode.
        /// </summary>
        protected virtual double GetCellDesiredWidth(CellControl cellControl) {
            return cellControl.DesiredSize.Width;
        }
        /// <summary>
        /// Precedence is the column's own mode, then the control-level mode, then Full when any
        /// cell template is set. When ShowItemsSourceErrors is on, validation attributes on the
        /// field also force Full. Everything else falls back to Fast.
        /// </summary>
        protected virtual BestFitMode GetActualBestFitMode(ColumnBase column) {
            if (column.BestFitMode != null) return column.BestFitMode.Value;
            if (BestFitModeCore != null) return BestFitModeCore.Value;
            if (CellTemplateCore != null || column.CellTemplate != null)
                return BestFitMode.Full;
            if (ShowItemsSourceErrors) {
                var columnInfo = DataColumns[column.FieldName];
                if (columnInfo != null && columnInfo.ValidationAttributes.Count > 0)
                    return BestFitMode.Full;
                // Only the first visible row object is checked for the error interfaces, so the
                // decision rests on that one item.
                var firstVisibleRow = GetFirstVisibleRow();
                if (firstVisibleRow is IDataErrorInfo || firstVisibleRow is INotifyDataErrorInfo)
                    return BestFitMode.Full;
            }
            return BestFitMode.Fast;
        }
        protected virtual object GetFirstVisibleRow() {
            return GetItemByVisibleIndex(0);
        }
        #endregion Best Fit
        #endregion BestFit
        #region Bands
        void IBandsOwner.OnBandsChanged() {
            BuildActualBands();
        }
        /// <summary>
        /// Added bands become logical children and get this control as their DataControl. Removal
        /// reverses both steps.
        /// </summary>
        void IBandsOwner.OnBandAdded(DataControlBandBase band) {
            AddLogicalChild(band);
            band.DataControl = this;
        }

        void IBandsOwner.OnBandRemoved(DataControlBandBase band) {
            RemoveLogicalChild(band);
            band.DataControl = null;
        }
        /// <summary>
        /// Rebuilds ActualBands from scratch. When no visible column resolves to a named band, the
        /// tree stays empty and the band header control ends up hidden. Otherwise every unmatched
        /// column is given the single-level chain of DefaultBand, so each column has an entry
        /// before grouping.
        /// </summary>
        internal void BuildActualBands() {
            ActualBands.Clear();
            var columnBandsCache = GetColumnBandsCache();
            if (columnBandsCache.Count > 0) {
                foreach (var column in VisibleColumns) {
                    if (!columnBandsCache.TryGetValue(column, out var bands)) {
                        columnBandsCache[column] = new List<DataControlBandBase> { DefaultBand };
                    }
                }
                BuildBands(0, VisibleColumns.Count, 0, ActualBands, columnBandsCache);
                UpdateBandsWidth(ActualBands);
                UpdateBandsSeparators();
            }
            UpdateBandControlVisibility();
            BandHeadersPanel?.InvalidateMeasure();
        }
        /// <summary>
        /// Created on first use and reused after that, so all unbanded columns share one band
        /// instance.
        /// </summary>
        internal DataControlBandBase DefaultBand {
            get {
                defaultBand ??= CreateBand();
                return defaultBand;
            }
        }
        /// <summary>
        /// Indexes every band in the tree by BandName, recursing into the children of unnamed bands
        /// as well. Dictionary.Add throws if the same name appears twice. For each matching column
        /// it walks up through Owner until reaching this control, inserting at the front to get a
        /// root-to-leaf chain. For example, band B owned by band A owned by the control gives [A,
        /// B].
        /// </summary>
        Dictionary<ColumnBase, IList<DataControlBandBase>> GetColumnBandsCache() {
            void AddBandsToCache(Dictionary<string, DataControlBandBase> cache, IEnumerable bands) {
                foreach (DataControlBandBase band in bands) {
                    if (!string.IsNullOrEmpty(band.BandName)) {
                        cache.Add(band.BandName, band);
                    }
                    AddBandsToCache(cache, band.BandsCore);
                }
            }
            var bandNameDict = new Dictionary<string, DataControlBandBase>();
            AddBandsToCache(bandNameDict, BandsCore);
            var result = new Dictionary<ColumnBase, IList<DataControlBandBase>>();
            foreach (var column in VisibleColumns) {
                if (!string.IsNullOrEmpty(column.BandName) && bandNameDict.TryGetValue(column.BandName, out var group)) {
                    var bands = new List<DataControlBandBase>();
                    while (true) {
                        bands.Insert(0, group);
                        if (group.Owner == this) break;
                        group = (DataControlBandBase)group.Owner;
                    }
                    result[column] = bands;
                }
            }
            return result;
        }
        /// <summary>
        /// Within a slice of columns at one level, groups adjacent columns into one BandInfo while
        /// their chains have equal length, the same band at this level and the same FixedMode. Each
        /// group recurses on the next level while the chain is deeper. For example, chains [A,X],
        /// [A,X], [A,Y] give one A node with child X over two columns and child Y over one.
        /// </summary>
        void BuildBands(int columnIndex, int columnsCount, int bandLevel, List<BandInfo> bandsInfo, Dictionary<ColumnBase, IList<DataControlBandBase>> columnBandsCache) {
            for (var i = columnIndex; i < columnIndex + columnsCount;) {
                var column = VisibleColumns[i];
                var bands = columnBandsCache[column];
                BandInfo bandInfo = new BandInfo() { 
                    Band = bands[bandLevel], 
                    Children = new List<BandInfo>(), 
                    Columns = [column], 
                    FixedMode = column.FixedMode
                };
                bandsInfo.Add(bandInfo);
                var index = i + 1;
                while (index < columnIndex + columnsCount) {
                    var nextColumn = VisibleColumns[index];
                    var nextBands = columnBandsCache[nextColumn];
                    if (bands.Count != nextBands.Count || bands[bandLevel] != nextBands[bandLevel] || column.FixedMode != nextColumn.FixedMode) break;
                    index++;
                    bandInfo.Columns.Add(nextColumn);
                }
                if (bandLevel < bands.Count - 1) {
                    BuildBands(i, index - i, bandLevel + 1, bandInfo.Children, columnBandsCache);
                }
                i = index;
            }
        }
        /// <summary>
        /// Each node's widths are the sums of its own columns' header and cell widths, so parents
        /// and children are totalled independently.
        /// </summary>
        void UpdateBandsWidth(List<BandInfo> bandsInfo) {
            foreach (var bandInfo in bandsInfo) {
                bandInfo.HeaderWidth = 0;
                bandInfo.Width = 0;
                foreach(var column in bandInfo.Columns) {
                    bandInfo.HeaderWidth += column.HeaderWidth;
                    bandInfo.Width += column.CellWidth;
                }
                UpdateBandsWidth(bandInfo.Children);
            }
        }
        /// <summary>
        /// A column shows a separator when vertical lines and band separators are both on, it is
        /// not the last visible column, and its BandName differs from the next column's. After
        /// that, the band-level flags are refreshed and the header panel redraws.
        /// </summary>
        protected void UpdateBandsSeparators() {
            for (int i = 0; i < VisibleColumns.Count; i++) {
                var column = VisibleColumns[i];
                column.HasBandSeparator = ShowVerticalLinesCore && ShowBandSeparatorsCore && i < VisibleColumns.Count - 1 && column.BandName != VisibleColumns[i + 1].BandName;
            }
            UpdateBandsHasSeparator(ActualBands);
            BandHeadersPanel?.UpdateHeaderAppearance();
        }
        /// <summary>
        /// A band counts as last when it ends its sibling list or the next sibling has a different
        /// FixedMode, and every ancestor was also last. Last bands get no band separator. A last
        /// fixed band hides its vertical line, while a last unfixed band hides it only when star
        /// columns or right-fixed columns exist.
        /// </summary>
        void UpdateBandsHasSeparator(List<BandInfo> bandsInfo, bool parentIsLast = true) {
            bool GetActualIsLast(BandInfo bandInfo, bool isLast) {
                if (bandInfo.FixedMode != FixedMode.None)
                    return isLast;
                return isLast && (HasStarColumns || FixedRightColumnWidthCore > 0);
            }
            for (int i = 0; i < bandsInfo.Count; i++) {
                var bandInfo = bandsInfo[i];
                var isLast = parentIsLast &&
                    (i == bandsInfo.Count - 1 ||
                    bandsInfo[i].FixedMode != bandsInfo[i + 1].FixedMode);
                bandInfo.IsVerticalLineVisible = ShowVerticalLinesCore && !GetActualIsLast(bandInfo, isLast);
                bandInfo.HasBandSeparator = ShowVerticalLinesCore && ShowBandSeparatorsCore && !isLast;
                UpdateBandsHasSeparator(bandInfo.Children, isLast);
            }
        }
        /// <summary>
        /// Grips require AllowBandResizingCore. When star columns exist, the band that is last at
        /// every level has no grip.
        /// </summary>
        protected void UpdateBandsSizeGripVisibility() {
            UpdateBandsSizeGripVisibility(ActualBands);
            BandHeadersPanel?.UpdateResizeGrip();
        }
        void UpdateBandsSizeGripVisibility(List<BandInfo> bandsInfo, bool parentIsLast = true) {
            for (int i = 0; i < bandsInfo.Count; i++) {
                var bandInfo = bandsInfo[i];
                var isLast = parentIsLast && i == bandsInfo.Count - 1;
                bandInfo.IsResizeGripVisible = AllowBandResizingCore && (!HasStarColumns || !isLast);
                UpdateBandsSizeGripVisibility(bandInfo.Children, isLast);
            }
        }
        /// <summary>
        /// The band header control is shown only when at least one band was built and ShowBandsCore
        /// is on.
        /// </summary>
        protected virtual void UpdateBandControlVisibility() {
            if (BandHeadersControl == null) return;
            BandHeadersControl.IsVisible = ActualBands.Count > 0 && ShowBandsCore;
        }
        #endregion Bands
        #region Filter

        /// <summary>
        /// Assigning an equal expression does nothing. Any other value runs the whole update chain.
        /// </summary>
        internal ExpressionNode FilterExpression {
            get => filterExpression;
            set {
                if (object.Equals(FilterExpression, value))
                    return;
                filterExpression = value;
                OnFilterExpressionChanged();
            }
        }
        /// <summary>
        /// FilterString is assigned while updateFilterStringLocker is held. Per-column state,
        /// IsFilterEnabled and the panel are updated before the data is filtered and the change is
        /// announced.
        /// </summary>
        void OnFilterExpressionChanged() {
            using (updateFilterStringLocker.Lock())
                FilterString = FilterExpression?.ToString();
            UpdateColumnFilterProperties();
            UpdateIsFilterEnabled();
            UpdateFilterPanel();
            FilterData(true);
            OnFilterChanged();
        }
        /// <summary>
        /// Only ever switches filtering on. A null expression leaves IsFilterEnabled as it is.
        /// </summary>
        void UpdateIsFilterEnabled() {
            if (FilterExpression != null)
                IsFilterEnabled = true;
        }
        /// <summary>
        /// Always re-filters the data, but raises the change notification only when an expression
        /// exists.
        /// </summary>
        void OnIsFilterEnabledChanged() {
            FilterData(true);
            if (FilterExpression != null)
                OnFilterChanged();
        }
        /// <summary>
        /// Splits the expression into per-field parts and ignores parts without a field. Columns
        /// with no matching part get null, which clears their filter state.
        /// </summary>
        void UpdateColumnFilterProperties() {
            var affinityDict = AffinityResolver.Split(FilterExpression).Where(x => x.FieldName != null).ToDictionary(x => x.FieldName, x => x.ExpressionNode);
            foreach (ColumnBase column in ColumnsCore) {
                if (column.FieldName != null) {
                    affinityDict.TryGetValue(column.FieldName, out ExpressionNode expressionNode);
                    UpdateColumnFilterProperties(column, expressionNode);
                }
            }
        }
        /// <summary>
        /// Both properties are written under updateFilterLocker, setting the auto-filter value from
        /// the column's part of the expression or clearing it to null.
        /// </summary>
        void UpdateColumnFilterProperties(ColumnBase column, ExpressionNode expressionNode) {
            updateFilterLocker.DoLockedAction(() => {
                if (expressionNode != null) {
                    column.IsFiltered = true;
                    column.AutoFilterValue = GetAutoFilterValue(column, expressionNode);
                } else {
                    column.IsFiltered = false;
                    column.AutoFilterValue = null;
                }
            });
        }
        #endregion Filter
    }
}
