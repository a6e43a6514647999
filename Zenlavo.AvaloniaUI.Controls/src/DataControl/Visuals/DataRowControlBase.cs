/*
 * An abstract base for data-row controls. It hosts one CellControl per visible column inside the
 * templated PART_CellsPanel. OnApplyTemplate finds that panel and wires its callbacks, so the
 * panel creates, reuses, sizes and positions cells keyed by ColumnBase instances from Columns.
 * Initialize binds the row as DataContext, snapshots the visible columns, then refreshes cell data
 * and layout. DeInitialize clears the row, ends any edit in a focused row and releases the cells.
 * The Row setter moves an INotifyPropertyChanged subscription, so row property changes refresh the
 * affected cells.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml.Templates;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    [PseudoClasses(":editingState")]
    public abstract class DataRowControlBase : RowControlBase {
        public static readonly DirectProperty<DataRowControlBase, object> RowProperty
            = AvaloniaProperty.RegisterDirect<DataRowControlBase, object>(nameof(Row), o => o.Row);

        object row;

        public object Row {
            get => row;
            internal set {
                // The old row is always unsubscribed before the swap. The new one is subscribed
                // only when DataControl.SubscribePropertyChangedForVisibleRows is true. Removing a
                // handler that was never added does nothing.
                UnsubscribeRow(Row);
                SetAndRaise(RowProperty, ref row, value);
                if (ShouldSubscribeRowPropertyChanged)
                    SubscribeRow(Row);
            }
        }

        protected internal CellsPanel CellsPanel { get; set; }
        protected internal IList<ColumnBase> Columns { get; set; }

        protected bool ShouldSubscribeRowPropertyChanged
            => DataControl?.SubscribePropertyChangedForVisibleRows == true;

        const string CellsPanelElementName = "PART_CellsPanel";

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            CellsPanel = e.NameScope.Find<CellsPanel>(CellsPanelElementName);
            if (CellsPanel != null)
                InitCellsPanel();
        }

        /// <summary>
        /// This method needs a non-null DataControl, because the fixed-width, virtualization and
        /// offset setup dereference it. Keys handed to the container callbacks are ColumnBase
        /// instances, which is why they are cast back.
        /// </summary>
        protected virtual void InitCellsPanel() {
            CellsPanel.CreateContainer = () => CreateCellControl();
            CellsPanel.InitializeContainer = (CellControl cellControl, object key) => {
                cellControl.Initialize((ColumnBase)key);
            };
            CellsPanel.DeInitializeContainer = (CellControl cellControl) => {
                cellControl.DeInitialize();
            };
            CellsPanel.UpdateCompatibleContainer = (CellControl cellControl, object key) => {
                cellControl.UpdateCompatibleContainer((ColumnBase)key);
            };
            // Reports zero cells while Columns is still null, for example before UpdateColumns has
            // run.
            CellsPanel.GetItemCount = () => Columns != null ? Columns.Count : 0;
            CellsPanel.GetFixedMode = (int index) => Columns[index].FixedMode;
            CellsPanel.GetFixedLeftWidth = () => GetFixedLeftWidth();
            CellsPanel.GetFixedRightWidth = () => DataControl.FixedRightColumnWidthCore;
            CellsPanel.GetFixedSeparatorWidth = () => DataControl.FixedColumnSeparatorWidthCore;
            CellsPanel.GetItemWidth = (int index) => GetCellControlWidth(index);
            CellsPanel.GetItemKey = (int index) => Columns == null ? null : Columns[index];
            CellsPanel.IsReusableKey = (object x) => IsColumnReusable((ColumnBase)x);
            CellsPanel.AreCompatibleKeys = (object x, object y) => AreColumnsCompatible((ColumnBase)x, (ColumnBase)y);
            CellsPanel.AfterContainerMeasured = (CellControl cellControl) => OnCellControlMeasured(cellControl);
            // Virtualization and the horizontal scroll offset are copied once, when the template
            // is applied.
            CellsPanel.AllowVirtualization = DataControl.AllowHorizontalVirtualizationCore;
            CellsPanel.Offset = DataControl.ScrollViewer.Offset.X;
        }

        

        /// <summary>
        /// A column's cell can be reused only if the column has no cell template for this row or
        /// its template is a DataTemplate.
        /// </summary>
        private bool IsColumnReusable(ColumnBase column) {
            var cellTemplate = DataControl.GetCellTemplate(Index, column);
            return cellTemplate == null || cellTemplate is DataTemplate;
        }

        protected virtual double GetFixedLeftWidth() {
            return DataControl.ActualFixedLeftWidth;
        }

        /// <summary>
        /// Two columns can share a container in two cases. Either both lack a cell template and
        /// their ActualEditorProperties are of the same runtime type, or both resolve to the very
        /// same DataTemplate instance. Different template instances are never compatible.
        /// </summary>
        private bool AreColumnsCompatible(ColumnBase column0, ColumnBase column1) {
            var cellTemplate0 = DataControl.GetCellTemplate(Index, column0);
            var cellTemplate1 = DataControl.GetCellTemplate(Index, column1);
            if (cellTemplate0 == null && cellTemplate1 == null)
                return column0.ActualEditorProperties.GetType() == column1.ActualEditorProperties.GetType();
            return cellTemplate0 is DataTemplate && cellTemplate0 == cellTemplate1;
        }

        protected virtual void OnCellControlMeasured(CellControl cellControl) {
            // Reports the measured width plus 1.0 as the column's auto width. For example, a
            // desired width of 80 is reported as 81.
            cellControl.Column?.SetCellAutoWidth(cellControl.DesiredSize.Width + 1.0);
        }

        protected virtual double GetCellControlWidth(int index) {
            if (Columns == null)
                return 0;
            return Columns[index].CellWidth;
        }
        /// <summary>
        /// The order matters. DataContext and the Columns snapshot must be set before cells refresh
        /// their data and the panel lays them out.
        /// </summary>
        protected internal override void Initialize(object data) {
            DataContext = Row;
            UpdateColumns();
            UpdateCellsData();
            UpdateCellsLayout();
            base.Initialize(data);
        }
        /// <summary>
        /// CancelEditing hides the data control's editor only if this row is focused and the
        /// control is editing. Every cell is then told that its row control was released.
        /// </summary>
        protected internal override void DeInitialize() {
            DataContext = null;
            Row = null;
            Index = -1;
            CancelEditing();
            CellsPanel?.UpdateContainers(c => c.OnRowControlReleased());
            base.DeInitialize();
        }
        internal override void UpdateCellsData() {
            CellsPanel?.UpdateContainers(cell => cell.UpdateData());
        }
        internal override void UpdateCellData(ColumnBase column) {
            CellsPanel?.UpdateContainer(column, cell => cell.UpdateData());
        }
        /// <summary>
        /// Refreshes cells whose column is bound to fieldName, plus every column that has an
        /// UnboundDataType whatever the field name. Cells without a column are skipped.
        /// </summary>
        internal override void UpdateCellData(string fieldName) {
            CellsPanel?.UpdateContainers(cell => {
                if (cell.Column == null)
                    return;
                if (cell.Column.FieldName == fieldName || cell.Column.UnboundDataType != null)
                    cell.UpdateData();
            });
        }
        internal override void UpdateCellEditorAndData(ColumnBase column) {
            CellsPanel?.UpdateContainer(column, cell => cell.UpdateCellEditorAndData(this));
        }
        internal void UpdateCellsLayout() {
            CellsPanel?.Update();
        }
        internal override void UpdateCellsAppearance() {
            CellsPanel?.UpdateContainers(cell => cell.UpdateAppearanceProperties());
        }

        internal override void UpdateCellsEditorButtonVisibility() {
            CellsPanel?.UpdateContainers(cell => cell.UpdateEditorButtonsVisibility());
        }

        /// <summary>
        /// The row-level focused state shows only when the data control is not in cell navigation.
        /// </summary>
        protected override bool ShowFocusedState {
            get { return DataControl != null && !DataControl.IsCellNavigation; }
        }

        protected abstract internal CellControl CreateCellControl();

        /// <summary>
        /// The default implementations do nothing and GetCellValue returns null. Derived rows
        /// supply real value handling.
        /// </summary>
        protected internal virtual void OnEditorValueChanged(ColumnBase column, object value) { }
        protected internal virtual object GetCellValue(ColumnBase column) {
            return null;
        }
        protected internal virtual void SetCellValue(ColumnBase column, object value) { }
        /// <summary>
        /// ToList takes a snapshot, so later changes to VisibleColumns are seen only after
        /// UpdateColumns runs again. The result is null without a data control.
        /// </summary>
        internal void UpdateColumns() {
            Columns = DataControl?.VisibleColumns.ToList();
        }

        internal override void UpdateColumnsAndLayout() {
            UpdateColumns();
            UpdateCellsLayout();
        }

        protected internal IReadOnlyList<CellControl> GetCells() {
            return CellsPanel?.GetAllContainers();
        }
        protected internal CellControl GetCell(ColumnBase column) {
            return CellsPanel?.GetContainer(column);
        }
        protected internal override void UpdateSelectionState() {
            base.UpdateSelectionState();
            CellsPanel?.UpdateContainers(cell => cell.UpdateSelectionState());
        }

        void CancelEditing() {
            if(IsRowFocused) {
                if(DataControl?.IsEditing ?? false)
                    DataControl.HideEditor();
            }
        }

        void SubscribeRow(object row) {
            if (row is INotifyPropertyChanged notify)
                notify.PropertyChanged += OnRowPropertyChanged;
        }
        void UnsubscribeRow(object row) {
            if (row is INotifyPropertyChanged notify)
                notify.PropertyChanged -= OnRowPropertyChanged;
        }
        /// <summary>
        /// An empty or null property name means the whole object changed under
        /// INotifyPropertyChanged, so every cell is refreshed.
        /// </summary>
        void OnRowPropertyChanged(object? sender, PropertyChangedEventArgs e) {
            if (!string.IsNullOrEmpty(e.PropertyName))
                UpdateCellData(e.PropertyName);
            else UpdateCellsData();
        }

        protected internal virtual void OnCellEditorShown(Control editor) {
            PseudoClasses.Set(":editingState", true);
            DataControl?.RaiseEditorShown(editor);
        }
        protected internal virtual void OnCellEditorHidden(Control editor) {
            PseudoClasses.Set(":editingState", false);
            DataControl?.RaiseEditorHidden(editor);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // Editor button visibility depends on whether the row is focused, so it is recomputed
            // on each focus change.
            if(change.Property == IsRowFocusedProperty)
                UpdateCellsEditorButtonVisibility();
        }

        protected internal void UpdateAdditionalElements() {
            CellsPanel?.UpdateContainers(cell => cell.UpdateAdditionalElements());

        }
        protected internal void UpdateAdditionalElements(ColumnBase column) {
            CellsPanel?.UpdateContainer(column, cell => cell.UpdateAdditionalElements());

        }

        protected internal override ContainerType ContainerType => ContainerType.DataRow;
    }
}
