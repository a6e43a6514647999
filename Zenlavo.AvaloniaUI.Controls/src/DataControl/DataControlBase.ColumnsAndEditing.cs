/*
 * Keeps a data control's columns, bands, sorting, selection and in-place editing in step with
 * column property changes and with its data source. Column property changes are routed by property
 * to header containers, the column chooser, SortedColumns and visible rows, and are ignored or
 * deferred while ColumnsCore is update-locked or the control is not initialized.
 * UpdateColumnsLayout turns column widths into fixed-left, scrolling and fixed-right totals, then
 * pushes the new layout to bands, headers, rows and the footer. Columns and nested bands can be
 * generated from DataColumns inside a columns and bands update lock. Data refreshes are batched
 * through updateLocker, selection goes through a lazily created SelectionController, and editing
 * and validation go through EditorOwner and the data columns' validation attributes.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;
using Zenlavo.AvaloniaUI.Controls.TreeList.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract partial class DataControlBase : TemplatedControl, ISortedInfoCollectionOwner, IBandsOwner {
        /// <summary>
        /// Splits FilterExpression into per-field parts and takes the expression paired with the
        /// first part whose Item1 equals the column's FieldName.
        /// </summary>
        internal ExpressionNode GetColumnFilterExpression(ColumnBase column) {
            return AffinityResolver.Split(FilterExpression).FirstOrDefault(x => x.Item1 == column.FieldName).Item2;
        }
        /// <summary>
        /// Resets the column's filter flag and auto-filter value before detaching it from the
        /// logical tree.
        /// </summary>
        protected internal virtual void OnColumnRemoved(ColumnBase column) {
            column.IsFiltered = false;
            column.AutoFilterValue = null;
            RemoveLogicalChild(column);
        }
        /// <summary>
        /// Each property touches only what depends on it. Caption and header template refresh just
        /// that column's header container. Sort index and direction changes wait until
        /// initialization and the end of any column update lock, and re-sort only when
        /// SortedColumns reports a change. A sort mode change re-sorts whenever the control is
        /// initialized.
        /// </summary>
        protected internal virtual void OnColumnDataPropertyChanged(ColumnBase column, AvaloniaProperty property, object oldValue) {
            if(property == DataControlColumnBase.ActualCaptionProperty)
                ColumnHeadersPanel?.UpdateContainer(column, (ColumnHeaderControl headerControl) => {
                    headerControl.UpdateHeaderContent();
                });
            if(property == ColumnBase.ColumnChooserHeaderProperty)
                columnChooser?.UpdateHeaderContent(column);
            if(property == DataControlColumnBase.HeaderTemplateProperty)
                ColumnHeadersPanel?.UpdateContainer(column, (ColumnHeaderControl headerControl) =>
                {
                    headerControl.UpdateHeaderTemplate();
                });
            if(property == ColumnBase.SortIndexProperty) {
                if(IsInitialized && !ColumnsCore.IsLockUpdate) {
                    // A null old value becomes -1, e.g. a column getting its first sort index has
                    // no earlier position for SortedColumns to move it from.
                    if(SortedColumns.ApplyColumnSortIndex(column, oldValue == null ? -1 : (int)oldValue)) {
                        OnColumnSortChanged();
                        SortData();
                    }
                }
            }
            if(property == ColumnBase.SortDirectionProperty) {
                if(IsInitialized && !ColumnsCore.IsLockUpdate && SortedColumns.ApplyColumnSortDirection(column, column.SortDirection)) {
                    OnColumnSortChanged();
                    SortData();
                }
            }
            if(property == ColumnBase.SortModeProperty) {
                if(IsInitialized) {
                    OnColumnSortChanged();
                    SortData();
                }
            }
            if(property == ColumnBase.UnboundDataTypeProperty && IsInitialized)
                OnColumnUnboundDataTypeChanged(column);
            // Unbound descriptors are keyed by FieldName, so renaming an unbound column rebuilds
            // DataColumns before each visible cell of the column gets a new editor and data.
            if(property == ColumnBase.FieldNameProperty) {
                if(IsUnboundMode(column))
                    PopulateDataColumns();
                UpdateCellEditorAndData(column);
            }
        }
        /// <summary>
        /// A column counts as unbound as soon as UnboundDataType is set, whatever its FieldName.
        /// </summary>
        protected virtual bool IsUnboundMode(ColumnBase column) => column.UnboundDataType != null;
        protected virtual void OnColumnSortChanged() { }
        protected internal virtual void OnColumnAppearancePropertyChanged(ColumnBase column, AvaloniaProperty property) {
            ColumnHeadersPanel?.UpdateContainer(column, (ColumnHeaderControl headerControl) => {
                headerControl.UpdateAppearanceProperties();
            });
        }
        protected internal void OnColumnEditorPropertiesChanged(ColumnBase column) {
            UpdateCellEditorAndData(column);
        }
        protected internal void OnAutoFilterRowCellTemplateChanged(ColumnBase column) {
            if(IsAutoFilterRowVisible)
                AutoFilterRowControl.UpdateCellEditorAndData(column);
        }
        /// <summary>
        /// Rebuilds the editor and data of this column's cell in each row UpdateVisibleRows visits.
        /// OnColumnUnboundDataTypeChanged passes false instead and refreshes only the cell data.
        /// </summary>
        protected void UpdateCellEditorAndData(ColumnBase column) {
            UpdateVisibleRows((RowControlBase rowControl) => {
                rowControl.UpdateCellEditorAndData(column);
            }, true);
        }
        /// <summary>
        /// DataColumns is repopulated first so the cells read data through the descriptor for the
        /// new unbound type.
        /// </summary>
        protected internal void OnColumnUnboundDataTypeChanged(ColumnBase column) {
            PopulateDataColumns();
            UpdateVisibleRows((RowControlBase rowControl) => {
                rowControl.UpdateCellData(column);
            }, false);
        }
        /// <summary>
        /// Skipped while columns are update-locked or columnsLayoutUpdateLocker is held. The
        /// calculator gets the viewport width minus the row indicator. Fixed-left and fixed-right
        /// totals add the separator width only when that side has columns, e.g. left columns of 80
        /// and 120 with a separator of 2 give 202, while an empty right side stays 0.
        /// TotalIndentWidth is taken off the grand total.
        /// </summary>
        protected internal virtual void UpdateColumnsLayout() {
            if(ColumnsCore.IsLockUpdate || columnsLayoutUpdateLocker.IsLocked) return;
            ColumnLayoutCalculator.CalculateColumnLayout(ViewportWidth - ActualRowIndicatorWidth);
            FixedLeftColumnWidthCore = GetColumnWidth(FixedMode.Left, true);
            FixedNoneColumnWidth = GetColumnWidth(FixedMode.None, false);
            FixedRightColumnWidthCore = GetColumnWidth(FixedMode.Right, true);
            TotalVisibleColumnsWidth = FixedLeftColumnWidthCore + FixedNoneColumnWidth + FixedRightColumnWidthCore - TotalIndentWidth;
            // HasStarColumns is true if any visible column has a star width.
            HasStarColumns = VisibleColumns.Any(c => c.Width.IsStar);
            UpdateBandsWidth(ActualBands);
            UpdateBandsSeparators();
            UpdateBandsSizeGripVisibility();
            BandHeadersPanel?.InvalidateMeasure();
            ColumnHeadersPanel?.Update();
            UpdateVisibleRows((RowControlBase rowControl) => rowControl.UpdateColumnsAndLayout(), false);
            // Posted to the UI dispatcher, so the adorner panel is remeasured after this method
            // and the row updates above have finished.
            Dispatcher.UIThread.Post(() => FocusedElementAdornerPanel?.InvalidateMeasure());
            // Local helper: the sum of HeaderWidth over visible columns with the given FixedMode,
            // plus the separator when asked for and the sum is positive.
            double GetColumnWidth(FixedMode fixedMode, bool addSeparatorWidth) {
                double newColumnWidth = VisibleColumns.Where(x => x.FixedMode == fixedMode)
                    .Sum(c => c.HeaderWidth);
                if(addSeparatorWidth && newColumnWidth > 0)
                    newColumnWidth += FixedColumnSeparatorWidthCore;
                return newColumnWidth;
            }
            // The footer is refreshed last, after widths, bands, headers and rows are updated.
            FooterPanel?.Update();
        }
        /// <summary>
        /// Scrolls horizontally just enough to show a non-fixed column; fixed columns never scroll,
        /// so they are left alone.
        /// </summary>
        protected void MakeColumnVisible(ColumnBase column) {
            // The column's position in the scrolling area is the sum of HeaderWidth of the
            // non-fixed visible columns before it.
            double GetColumnOffset(ColumnBase col) {
                double res = 0;
                for(int i = 0; i < VisibleColumns.Count; i++) {
                    ColumnBase current = VisibleColumns[i];
                    if(current == col) break;
                    if(current.FixedMode != FixedMode.None) continue;
                    res += current.HeaderWidth;
                }
                return res;
            }
            if(column == null || ScrollViewer == null)
                return;
            if(column.FixedMode != FixedMode.None)
                return;
            // Position relative to the current scroll offset; negative means the column starts
            // left of the visible area.
            double newOffsetValue = GetColumnOffset(column) - ScrollViewer.Offset.X;
            // Example: the column starts at 300 and the scroll offset is 350, giving -50, so the
            // view scrolls left by 50.
            if(newOffsetValue < 0) {
                ScrollViewer.Offset += new Vector(newOffsetValue, 0);
                return;
            }
            // Overflow of the column's right edge past the viewport. Example: relative start 100,
            // width 500, viewport 400 gives 200.
            double bottomAligningOffset = newOffsetValue + column.HeaderWidth - ScrollViewer.Viewport.Width;
            if(bottomAligningOffset > 0) {
                // Caps the scroll so the left edge is not pushed out: with the numbers above,
                // delta is 100 - 200 = -100, the scroll shrinks to 100, and the column's left edge
                // lands on the viewport's left edge.
                double delta = newOffsetValue - bottomAligningOffset;
                if(delta < 0)
                    bottomAligningOffset += delta;
                ScrollViewer.Offset += new Vector(bottomAligningOffset, 0);
            }
        }

        /// <summary>
        /// Ignored while columns are update-locked or before initialization. IsVisible and
        /// FixedMode changes rebuild VisibleColumns. IsVisible also re-validates the focused column
        /// against the rebuilt list before layout.
        /// </summary>
        protected internal void OnColumnVisibilityPropertyChanged(ColumnBase column, AvaloniaProperty property, object oldValue) {
            if(ColumnsCore.IsLockUpdate || !IsInitialized) return;
            if(property == ColumnBase.IsVisibleProperty) {
                VisibleColumns.Rebuild();
                ValidateAndInitalizeFocusedColumn();
                UpdateColumnsLayout();
            }
            else
            if(property == ColumnBase.VisibleIndexProperty) {
                // When UpdateColumnIndex reports no change to the visible order, the layout is
                // kept and only the column chooser list may be rebuilt.
                if(VisibleColumns.UpdateColumnIndex(column, column.VisibleIndex, oldValue == null ? -1 : (int)oldValue))
                    UpdateColumnsLayout();
                else
                    RebuildColumnChooserColumnsIfNeeded();
            }
            if(property == ColumnBase.FixedModeProperty) {
                VisibleColumns.Rebuild();
                UpdateColumnsLayout();
            }
        }
        /// <summary>
        /// An iterator, so its checks run while the result is enumerated, not when it is called. It
        /// yields descriptors for unbound columns with a non-empty FieldName, and skips any for
        /// which CreateUnboundColumnPropertyDescriptor returns null.
        /// </summary>
        internal IEnumerable<PropertyDescriptor> GetUnboundColumnDescriptors() {
            foreach (ColumnBase column in ColumnsCore) {
                if(column != null && column.UnboundDataType != null && !string.IsNullOrEmpty(column.FieldName)) {
                    // An unbound column may not reuse the name of an existing data column; that
                    // throws InvalidOperationException.
                    if(DataColumns[column.FieldName] != null)
                        throw new InvalidOperationException(UnboundColumnExistingFieldNameException);
                    PropertyDescriptor unboundDescriptor = CreateUnboundColumnPropertyDescriptor(column.FieldName, column.UnboundDataType);
                    if(unboundDescriptor != null)
                        yield return unboundDescriptor;
                }
            }
        }
        /// <summary>
        /// For a DataView source, the column also takes the DataTable column's Caption when a
        /// column with the descriptor's name exists, and is flagged as a DataView column either
        /// way.
        /// </summary>
        protected internal virtual DataColumnInfo CreateDataColumn(PropertyDescriptor descriptor) {
            DataColumnInfo column = new DataColumnInfo(descriptor);
            var dataView = ItemsSource as DataView;
            if(dataView != null) {
                var dataColumn = dataView.Table?.Columns[descriptor.Name];
                if(dataColumn != null)
                    column.Caption = dataColumn.Caption;
                column.IsDataViewColumn = true;
            }
            return column;
        }
        /// <summary>
        /// After DataColumns is rebuilt, every column re-reads its data-dependent properties.
        /// </summary>
        protected internal void OnDataColumnsPopulated() {
            UpdateColumns(column => {
                column.UpdateDataProperties();
            });
        }

        /// <summary>
        /// Falls back to CreateColumn when the override returns null; the source item becomes the
        /// column's DataContext.
        /// </summary>
        private ColumnBase CreateColumnFromSourceItem(object item) {
            ColumnBase column = CreateColumnFromSourceItemCore(item) ?? CreateColumn();
            column.DataContext = item;
            return column;
        }
        internal DataControlBandBase CreateBandFromSourceItem(object item) {
            DataControlBandBase band = CreateBandFromSourceItemCore(item) ?? CreateBand();
            band.DataContext = item;
            return band;
        }
        protected virtual ColumnBase CreateColumnFromSourceItemCore(object item) {
            return null;
        }
        protected virtual DataControlBandBase CreateBandFromSourceItemCore(object item) {
            return null;
        }
        /// <summary>
        /// Clearing DataContext detaches the column from its removed source item.
        /// </summary>
        private void OnColumnSourceItemRemoved(ColumnBase column) {
            column.DataContext = null;
        }
        private void OnBandSourceItemRemoved(DataControlBandBase band) {
            band.DataContext = null;
        }
        /// <summary>
        /// Does nothing before initialization; the editor is hidden before syncCollectionHelper
        /// gets the new source.
        /// </summary>
        protected void InitializeColumnsSourceColumns() {
            if(!IsInitialized) return;
            HideEditor();
            syncCollectionHelper.Source = ColumnsSourceCore;
        }
        protected void InitializeBandsSourceBands() {
            if(!IsInitialized) return;
            bandsSyncCollectionHelper.Source = BandsSourceCore;
            InitializeBandsSourceBands(BandsCore);
        }
        /// <summary>
        /// Walks the whole band tree depth-first, letting each band set up its own source bands
        /// before its child BandsCore is visited.
        /// </summary>
        private void InitializeBandsSourceBands(IEnumerable bands) {
            foreach(DataControlBandBase band in bands) {
                band.InitializeBandsSourceBands();
                InitializeBandsSourceBands((IEnumerable)band.BandsCore);
            }
        }
        protected internal virtual bool AutoGenerateColumnsCore => false;
        protected internal virtual bool AutoGenerateBandsCore => false;
        protected internal virtual bool ShowColumnHeadersCore => false;
        protected internal virtual bool ShowTotalSummariesCore => false;
        /// <summary>
        /// A data column gets a generated column only if it is browsable and no column with the
        /// same name exists yet, so manually defined columns are not duplicated.
        /// </summary>
        protected virtual bool CanPopulateColumn(DataColumnInfo dataColumn) {
            return dataColumn.Browsable && ColumnsCore[dataColumn.Name] == null;
        }
        /// <summary>
        /// Runs inside BeginUpdate/EndUpdate on columns and, if lockable, bands, with EndUpdate in
        /// finally so the locks are released even on an exception. Old generated columns and bands
        /// are removed even when generation is off and forcePopulate is false.
        /// </summary>
        protected internal virtual void PopulateColumnsCore(bool forcePopulate = false, bool populateDataColumns = true) {
            void ClearOldAutoGeneratedColumns() {
                // Iterates backwards so RemoveAt does not shift indices that are still to be
                // visited.
                for(int i = ColumnsCore.Count - 1; i >= 0; i--) {
                    if(ColumnsCore[i].IsAutoGenerated)
                        ColumnsCore.RemoveAt(i);
                }
            }
            void ClearOldAutoGeneratedBands() {
                for(int i = BandsCore.Count - 1; i >= 0; i--) {
                    if(((DataControlBandBase)BandsCore[i]).IsAutoGenerated)
                        BandsCore.RemoveAt(i);
                }
            }
            void InitializeColumnFromDataColumn(ColumnBase column, DataColumnInfo dataColumn) {
                DataColumnAttributes attributes = new DataColumnAttributes(dataColumn);
                column.FieldName = dataColumn.Name;
                // Header comes from ShortName, else DisplayName only when it differs from Name,
                // else null.
                column.Header = attributes.ShortName ?? (dataColumn.DisplayName != dataColumn.Name ? dataColumn.DisplayName : null);
                // AllowEditing and VisibleIndex are set only when the attributes give a value.
                // ReadOnly falls back to the data column's flag, and IsVisible defaults to true.
                if(attributes.AllowEditing != null)
                    column.AllowEditing = attributes.AllowEditing.Value;
                column.ReadOnly = attributes.ReadOnly ?? dataColumn.ReadOnly;
                column.IsVisible = attributes.AutoGenerateField ?? true;
                if(attributes.Order != null)
                    column.VisibleIndex = attributes.Order.Value;
                column.DataType = dataColumn.Type;
            }
            void GenerateBandIfNeeded(ColumnBase column, PropertyDescriptor propertyDescriptor) {
                if(AutoGenerateBandsCore) {
                    string bandInfo = GetBandInfo(propertyDescriptor);
                    if(string.IsNullOrEmpty(bandInfo)) return;
                    IEnumerable<string> bandNames = GetBandNames(bandInfo);
                    IList bands = this.BandsCore;
                    foreach(string currentBandName in bandNames) {
                        // The lookup searches only the current level, so the same name under
                        // different parents yields separate bands.
                        int bandIndex = bands.Cast<DataControlBandBase>().IndexOf(x => x.BandName == currentBandName);
                        if(bandIndex == -1) {
                            DataControlBandBase band = CreateBand();
                            band.BandName = currentBandName;
                            band.IsAutoGenerated = true;
                            bands.Add(band);
                            bandIndex = bands.Count - 1;
                        }
                        bands = ((DataControlBandBase)bands[bandIndex]).BandsCore;
                    }
                    column.BandName = bandNames.Last();
                }
            }
            // Band path of a generated column: the DisplayAttribute's GroupName, band names
            // separated by '/' (outermost first), e.g. "Address/Street".
            static string GetBandInfo(PropertyDescriptor propertyDescriptor) =>
                (propertyDescriptor.Attributes[typeof(System.ComponentModel.DataAnnotations.DisplayAttribute)] as System.ComponentModel.DataAnnotations.DisplayAttribute)?.GetGroupName();
            // Empty segments are dropped and the rest trimmed, e.g. " A // B " yields A and B.
            static IEnumerable<string> GetBandNames(string bandInfo) =>
                bandInfo.Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            ColumnsCore.BeginUpdate();
            (this.BandsCore as ILockable)?.BeginUpdate();
            try {
                ClearOldAutoGeneratedColumns();
                ClearOldAutoGeneratedBands();
                // Returning here still releases the locks in finally, but skips
                // RaiseAutoGeneratedColumns.
                if(!AutoGenerateColumnsCore && !forcePopulate) return;
                if(populateDataColumns)
                    PopulateDataColumns();
                foreach(DataColumnInfo dataColumn in DataColumns) {
                    if(CanPopulateColumn(dataColumn)) {
                        ColumnBase column = CreateColumn();
                        InitializeColumnFromDataColumn(column, dataColumn);
                        // RaiseAutoGeneratingColumn can reject a column, which is then neither
                        // added nor given a band; the base always accepts.
                        if(RaiseAutoGeneratingColumn(column)) {
                            GenerateBandIfNeeded(column, dataColumn.PropertyDescriptor);
                            column.IsAutoGenerated = true;
                            ColumnsCore.Add(column);
                        }
                    }
                }
            }
            finally {
                (this.BandsCore as ILockable)?.EndUpdate();
                ColumnsCore.EndUpdate();
            }
            RaiseAutoGeneratedColumns();
        }
        protected virtual bool RaiseAutoGeneratingColumn(ColumnBase column) => true;
        protected virtual void RaiseAutoGeneratedColumns() { }
        /// <summary>
        /// Created on first access, with this control as its owner.
        /// </summary>
        protected internal SortInfoCollection SortedColumns => field ??= new SortInfoCollection(this);
        protected internal virtual int GroupCountCore { get; set; } = 0;
        protected internal virtual bool ShowGroupedColumnsCore => false;
        /// <summary>
        /// Removes every sort entry and re-sorts the data.
        /// </summary>
        public void ClearSorting() {
            SortedColumns.Clear();
            SortData();
        }
        /// <summary>
        /// Header sort indicators are refreshed in every header container, and in the column
        /// chooser only while it is shown.
        /// </summary>
        protected void UpdateColumnHeaderSortIndicator() {
            ColumnHeadersPanel?.UpdateContainers((ColumnHeaderControl headerControl) => {
                headerControl.UpdateSortIndicator();
            });
            if(IsColumnChooserVisible) {
                ColumnChooser?.UpdateColumnChooserColumnsSortIndicator();
            }
        }
        protected internal void OnStartSorting() {
            RaiseEvent(new RoutedEventArgs(StartSortingEvent));
        }
        protected internal void OnEndSorting() {
            RaiseEvent(new RoutedEventArgs(EndSortingEvent));
        }
        /// <summary>
        /// An explicit AllowSorting on the column decides on its own. When it is unset, the data
        /// column must exist and report CanSort, and then AllowSortingCore decides. E.g.
        /// AllowSorting null, CanSort true and AllowSortingCore true give true; a missing data
        /// column gives false.
        /// </summary>
        protected internal bool CanSortColumn(ColumnBase column) {
            if(column == null || (!column.AllowSorting.HasValue && !CanSortDataColumn(DataColumns[column.FieldName])))
                return false;
            return column.AllowSorting ?? AllowSortingCore;
        }
        protected virtual bool CanSortDataColumn(DataColumnInfo columnInfo) {
            return columnInfo?.CanSort ?? false;
        }
        /// <summary>
        /// Control alone removes the column's sort (null direction). Any other combination toggles
        /// Ascending to Descending, and Descending or unsorted to Ascending. Clear is passed as
        /// true only when neither Control nor Shift is held. A grouped column can't lose its sort
        /// direction, so that case returns early.
        /// </summary>
        protected internal virtual void ChangeColumnSortDirection(ColumnBase column, KeyModifiers keyModifiers) {
            bool clear = keyModifiers.HasFlag(KeyModifiers.Control);
            bool invertCurrent = keyModifiers.HasFlag(KeyModifiers.Shift);
            ListSortDirection? newDirection = (clear && !invertCurrent) ? null : column.SortDirection switch {
                ListSortDirection.Ascending => ListSortDirection.Descending,
                _ => ListSortDirection.Ascending
            };
            if(column.IsGrouped && newDirection == null) {
                return;
            }
            ChangeColumnSortDirectionCore(column, newDirection, !clear && !invertCurrent);
        }
        /// <summary>
        /// Ignores a null column, and re-sorts only when SortedColumns reports that the direction
        /// was applied.
        /// </summary>
        internal void ChangeColumnSortDirectionCore(ColumnBase column, ListSortDirection? newDirection, bool clear = false) {
            if(column == null) return;
            if(SortedColumns.ApplyColumnSortDirection(column, newDirection, clear))
                SortData();
        }
        protected internal bool IsUpdateLocked { get { return updateLocker.IsLocked; } }
        protected internal virtual bool SubscribePropertyChangedForVisibleRows { get { return true; } }
        /// <summary>
        /// Only bound columns of items that implement INotifyPropertyChanged count as supporting
        /// change notifications.
        /// </summary>
        protected bool ItemSupportsNotifications(object item, ColumnBase column) {
            return (item is INotifyPropertyChanged && column.UnboundDataType == null);
        }
        public virtual void BeginDataUpdate() {
            updateLocker.Lock();
        }
        public virtual void EndDataUpdate() {
            EndDataUpdateCore();
        }
        /// <summary>
        /// Unlocks once. UpdateData runs only if updateLocker then reports unlocked and the control
        /// is initialized. CancelDataUpdate unlocks without any refresh.
        /// </summary>
        protected void EndDataUpdateCore(bool restoreState = true) {
            CancelDataUpdate();
            if(IsUpdateLocked || !IsInitialized) return;
            UpdateData(restoreState);
        }
        public void CancelDataUpdate() {
            updateLocker.Unlock();
        }
        /// <summary>
        /// EndDataUpdate sits in finally, so the lock is released even if the action throws.
        /// </summary>
        protected void PerformBatchDataUpdate(Action updateAction) {
            BeginDataUpdate();
            try {
                updateAction();
            }
            finally {
                EndDataUpdate();
            }
        }
        protected internal virtual string GetCustomCellDisplayText(int index, ColumnBase column, object value, string displayText) {
            return displayText;
        }
        protected virtual void SetDataSource() {
        }
        protected internal bool IsColumnReadOnly(string fieldName) {
            return DataColumns[fieldName]?.ReadOnly ?? false;
        }
        protected internal Type GetColumnDataType(string fieldName) {
            return DataColumns[fieldName]?.Type;
        }
        /// <summary>
        /// Runs under EditorOwner's content lock. A pending edit is committed if possible,
        /// otherwise the editor is hidden.
        /// </summary>
        private void BeforeItemsSourceChanged() {
            EditorOwner.UpdateContentLocker.DoLockedAction(() => {
                if(!CommitEditing())
                    HideEditor();
            });
        }
        /// <summary>
        /// The new source is set inside a data update. Ending it with restoreState false passes
        /// false to UpdateData. Focus and selection are set up only when no outer update lock
        /// remains.
        /// </summary>
        private void OnItemsSourceChanged() {
            BeginDataUpdate();
            try {
                SetDataSource();
            }
            finally {
                EndDataUpdateCore(false);
            }
            if(IsUpdateLocked)
                return;
            InitializeFocusAndSelection();
        }
        /// <summary>
        /// Editor properties supply the text when present; otherwise null stays null and other
        /// values use ToString.
        /// </summary>
        protected string GetDisplayTextFromEditorProperties(ColumnBase column, object value) {
            if(column.ActualEditorProperties != null)
                    return column.ActualEditorProperties.GetDisplayText(value);
            if(value == null)
                return null;
            return value.ToString();
        }
        /// <summary>
        /// The getter creates an ObservableCollection on first access, subscribes to it and
        /// refreshes the controller. The setter swaps subscriptions, accepts null, and notifies the
        /// controller only after initialization.
        /// </summary>
        public IList SelectedItems {
            get {
                if(selectedItems == null) {
                    selectedItems = CreateDefaultSelectedItemsCollection();
                    SubscribeSelectedItems(selectedItems);
                    SelectionController.UpdateSelectedItems(CollectionChangeAction.Refresh, null);
                }
                return selectedItems;
            }
            set {
                UnsubscribeSelectedItems(selectedItems);
                selectedItems = value;
                SubscribeSelectedItems(selectedItems);
                OnSelectedItemsChanged();
            }
        }
        public void ClearSelection() {
            SelectionController.ClearSelection();
        }
        public void SelectAll() {
            SelectionController.SelectAll();
        }
        public void BeginSelection() {
            SelectionController.BeginSelection();
        }
        public void EndSelection() {
            SelectionController.EndSelection();
        }
        /// <summary>
        /// Reports whether a collection exists, without creating the default one as the getter
        /// would.
        /// </summary>
        internal bool HasSelectedItems => selectedItems != null;
        protected void OnSelectedItemsChanged() {
            if(!IsInitialized)
                return;
            SelectionController.OnSelectedItemsChanged(SelectionControllerBase.ResetEvent);
        }
        void UnsubscribeSelectedItems(IList items) {
            if(selectedItemsNotificationController != null) {
                selectedItemsNotificationController.Dispose();
                selectedItemsNotificationController = null;
            } 
        }
        void SubscribeSelectedItems(IList items) {
            if(items == null) return;
            // Collection changes of the subscribed list are forwarded to the selection controller.
            selectedItemsNotificationController = NotificationController.Create(items, SelectedItemsCollectionChanged);
        }
        void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            SelectionController.OnSelectedItemsChanged(e);
        }
        IList CreateDefaultSelectedItemsCollection() {
            return new ObservableCollection<object>();
        }
        /// <summary>
        /// Created lazily through CreateSelectionController.
        /// </summary>
        internal ISelectionController SelectionController => selectionController ??= CreateSelectionController();
        /// <summary>
        /// Clears the old controller's selection, drops it so the next access builds a new one, and
        /// selects the focused row in that new controller.
        /// </summary>
        protected void UpdateSelectionController() {
            SelectionController.ClearSelection();
            selectionController = null;
            SelectionController.SetSelected(FocusedVisibleIndex);
        }
        internal bool IsRowSelectedCore(int visibleIndex) {
            return SelectionController.IsSelected(visibleIndex);
        }
        protected internal bool IsEditing {
            get { return ActiveEditor != null; }
        }
        /// <summary>
        /// The focused row is scrolled into view and the focused column scrolled horizontally, then
        /// layout is forced so the cell's visuals reflect the new scroll position before
        /// EditorOwner shows the editor.
        /// </summary>
        public bool ShowEditor() {
            ScrollIntoView(FocusedVisibleIndex);
            MakeColumnVisible(FocusedColumnCore);
            UpdateLayout();
            return EditorOwner.ShowEditorAndSelectAll();
        }
        public void HideEditor() {
            EditorOwner.HideEditor();
        }
        public bool PostEditor() {
            return EditorOwner.PostEditor();
        }
        public bool CloseEditor() {
            return EditorOwner.CloseEditor();
        }
        /// <summary>
        /// By default committing is just CloseEditor; overrides may do more.
        /// </summary>
        public virtual bool CommitEditing() {
            return CloseEditor();
        }
        protected internal virtual bool CanShowEditor() {
            // All three must hold: the CanShowEditor handlers allow it, navigation allows it, and
            // focus is not inside a visible search panel.
            return RaiseCanShowEditor() && CanShowEditorOnNavigation && !IsSearchPanelVisibleAndContainsFocus;
        }
        protected internal virtual bool ActualAllowEditing {
            // The focused column's AllowEditing wins over the control's; with no focused column
            // editing is off.
            get { return FocusedColumnCore != null ? FocusedColumnCore.AllowEditing ?? AllowEditing : false; }
        }
        protected internal virtual void RaiseEditorShown(Control editor) { }
        protected internal virtual void RaiseEditorHidden(Control editor) { }

        /// <summary>
        /// Converted by the field's data column; null when the field has no data column.
        /// </summary>
        protected internal object ConvertEditorValue(ColumnBase column, object value) {
            return DataColumns[column.FieldName]?.ConvertValue(value);
        }
        /// <summary>
        /// The auto-filter row never reports errors. Item-source errors come from validation
        /// attributes of bound columns only. The ValidateEditor event is raised here only when
        /// ValidateCellValuesOnShowAndUpdate is true.
        /// </summary>
        protected internal virtual ValidationInfo GetDataError(DataRowControlBase rowControl, ColumnBase column, object value) {
            if(rowControl is AutoFilterRowControl)
                return null;
            if(ShowItemsSourceErrors) {
                DataColumnInfo dataColumn = DataColumns[column.FieldName];
                if(dataColumn != null && column.UnboundDataType == null) {
                    var dataError = Zenlavo.AvaloniaUI.Editors.InplaceEditing.DataValidationHelper.GetDataError(rowControl.Row, dataColumn.Name, dataColumn.ValidationAttributes, value);
                    if(dataError != null)
                        return dataError;
                }
            }
            return ValidateCellValuesOnShowAndUpdate ? RaiseValidateEditor(column, rowControl, value) : null;
        }
        /// <summary>
        /// Attribute errors are checked first. The ValidateEditor event is raised here only when
        /// ValidateCellValuesOnShowAndUpdate is false, so for a given setting the event runs in
        /// just one of this method and GetDataError.
        /// </summary>
        protected internal virtual ValidationInfo ValidateEditor(ColumnBase column, DataRowControlBase rowControl, object editorValue) {
            if(column == null || rowControl == null || rowControl.Row == null || rowControl is AutoFilterRowControl)
                return null;
            DataColumnInfo dataColumn = DataColumns[column.FieldName];
            if(dataColumn != null && column.UnboundDataType == null) {
                var dataError = Zenlavo.AvaloniaUI.Editors.InplaceEditing.DataValidationHelper.GetValidationAttributesError(rowControl.Row, dataColumn.Name, dataColumn.ValidationAttributes, editorValue);
                if(dataError != null)
                    return dataError;
            }
            return ValidateCellValuesOnShowAndUpdate ? null : RaiseValidateEditor(column, rowControl, editorValue);
        }
        internal object RaiseInvalidRowValueException(object value, Exception e, object errorContent) {
            // Event args exist only if handlers are attached. Without handlers the original
            // errorContent is returned; with them, handlers may replace ErrorContent.
            InvalidCellValueExceptionEventArgs args = InvalidCellValueException == null ? null : new InvalidCellValueExceptionEventArgs(value, e, errorContent);
            InvalidCellValueException?.Invoke(this, args);
            return args == null ? errorContent : args.ErrorContent;
        }

        /// <summary>
        /// A null or empty-string result means no error; any other object is wrapped, e.g. "" gives
        /// null while "Required" gives a ValidationInfo.
        /// </summary>
        ValidationInfo RaiseValidateEditor(ColumnBase column, RowControlBase rowControl, object editorValue) {
            object rawResult = RaiseValidateEditorCore(column, rowControl, editorValue);
            string result = rawResult as string;
            if(result != null && string.IsNullOrEmpty(result))
                return null;
            if(rawResult == null) {
                return null;
            }
            return new ValidationInfo(rawResult);
        }
        protected internal void UpdateEditorButtonVisibility() {
            UpdateVisibleRows(rowControl => rowControl.UpdateCellsEditorButtonVisibility(), false);
        }
        private void OnPointerWheelChangedCore(object sender, PointerWheelEventArgs e) {
            // Marks the wheel event handled, stopping its further routing, whenever the active
            // edit cannot be committed.
            e.Handled = !CommitEditing();
        }
    }
}
