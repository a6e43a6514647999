/*
 * Base for data row controls. It finds the CellsPanel in its template and wires the panel's
 * callbacks to its snapshot of visible columns and to the DataControl, so each column gets one
 * CellControl keyed by its ColumnBase. Initialize takes a new column snapshot, refreshes cell data
 * and requests layout, while DeInitialize clears the row and notifies cells. When the DataControl
 * asks for it and the row implements INotifyPropertyChanged, row property changes refresh the
 * matching cells. Cell update requests go through the panel's UpdateContainers and
 * UpdateContainer, so only realized cells receive them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    [PseudoClasses(":editingState")]
    public abstract class DataRowControlBase : RowControlBase
    {
        public static readonly DirectProperty<DataRowControlBase, object> RowProperty =
            AvaloniaProperty.RegisterDirect<DataRowControlBase, object>(
                nameof(Row),
                o => o.Row);

        object row;

        const string CellsPanelElementName = "PART_CellsPanel";

        protected internal CellsPanel CellsPanel { get; set; }
        protected internal System.Collections.Generic.IList<ColumnBase> Columns { get; set; }
        /// <summary>
        /// The old row is unsubscribed before the new one is stored, so assigning null only
        /// detaches. Whether to subscribe is decided by the DataControl flag at the moment of
        /// assignment.
        /// </summary>
        public object Row
        {
            get { return row; }
            internal set
            {
                UnsubscribeRow(Row);
                SetAndRaise(RowProperty, ref row, value);
                if (ShouldSubscribeRowPropertyChanged)
                    SubscribeRow(Row);
            }
        }

        protected bool ShouldSubscribeRowPropertyChanged => this.DataControl?.SubscribePropertyChangedForVisibleRows ?? false;

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            this.CellsPanel = e.NameScope.Find<CellsPanel>(CellsPanelElementName);
            if (CellsPanel != null)
            {
                InitCellsPanel();
            }

        }
        /// <summary>
        /// Panel keys are always ColumnBase, so the casts hold. GetItemCount returns 0 while
        /// Columns is null, which keeps the callbacks that index Columns from running.
        /// Virtualization and scroll offset are copied from the DataControl once, here, which
        /// expects DataControl to be set.
        /// </summary>
        protected virtual void InitCellsPanel()
        {
            this.CellsPanel.CreateContainer = () =>
            {
                return CreateCellControl();
            };
            this.CellsPanel.InitializeContainer = (cellControl, key) =>
            {
                cellControl.Initialize((ColumnBase)key);
            };
            this.CellsPanel.DeInitializeContainer = cellControl =>
            {
                cellControl.DeInitialize();
            };
            this.CellsPanel.UpdateCompatibleContainer = (cellControl, key) =>
            {
                cellControl.UpdateCompatibleContainer((ColumnBase) key);
            };
            this.CellsPanel.GetItemCount = () => Columns != null ? Columns.Count : 0;
            this.CellsPanel.GetFixedMode = index => Columns[index].FixedMode;
            this.CellsPanel.GetFixedLeftWidth = () => GetFixedLeftWidth();
            this.CellsPanel.GetFixedRightWidth = () => this.DataControl.FixedRightColumnWidthCore;
            this.CellsPanel.GetFixedSeparatorWidth = () => this.DataControl.FixedColumnSeparatorWidthCore;
            this.CellsPanel.GetItemWidth = index => GetCellControlWidth(index);
            this.CellsPanel.GetItemKey = index => Columns == null ? null : Columns[index];
            this.CellsPanel.IsReusableKey = x => IsColumnReusable((ColumnBase)x);
            this.CellsPanel.AreCompatibleKeys = (x, y) => AreColumnsCompatible((ColumnBase)x, (ColumnBase) y);
            this.CellsPanel.AfterContainerMeasured = cellControl => OnCellControlMeasured(cellControl);
            this.CellsPanel.AllowVirtualization = this.DataControl.AllowHorizontalVirtualizationCore;
            this.CellsPanel.Offset = this.DataControl.ScrollViewer.Offset.X;
        }

        protected virtual double GetFixedLeftWidth() => this.DataControl.ActualFixedLeftWidth;

        /// <summary>
        /// A column's cells can be matched for reuse when it has no cell template or its template
        /// is an Avalonia DataTemplate.
        /// </summary>
        bool IsColumnReusable(ColumnBase column)
        {
            var template = DataControl.GetCellTemplate(Index, column);
            return template == null || template is Avalonia.Markup.Xaml.Templates.DataTemplate;
        }
        /// <summary>
        /// Two template-less columns match when their editor properties have the same runtime type;
        /// otherwise both must use the same DataTemplate instance. A template-less column never
        /// matches a templated one.
        /// </summary>
        bool AreColumnsCompatible(ColumnBase column0, ColumnBase column1)
        {
            var template0 = DataControl.GetCellTemplate(Index, column0);
            var template1 = DataControl.GetCellTemplate(Index, column1);
            if (template0 == null && template1 == null)
            {
                return column0.ActualEditorProperties.GetType() == column1.ActualEditorProperties.GetType();
            }
            else
            {
                return template0 is Avalonia.Markup.Xaml.Templates.DataTemplate && template0 == template1;
            }
        }

        /// <summary>
        /// Stores the measured width on the column; the panel reads it back through GetItemWidth
        /// right after this call.
        /// </summary>
        protected virtual void OnCellControlMeasured(CellControl cellControl)
        {
            cellControl.Column?.SetCellAutoWidth(cellControl.DesiredSize.Width);
        }
        protected virtual double GetCellControlWidth(int index)
        {
            if (Columns == null)
                return 0;
            return Columns[index].CellWidth;
        }


        /// <summary>
        /// Columns are copied before cells refresh, and the layout is only invalidated, so the
        /// panel realizes cells for the new column list on the next measure.
        /// </summary>
        protected internal override void Initialize(object data, int index)
        {
            DataContext = Row;
            UpdateColumns();
            UpdateCellsData();
            UpdateCellsLayout();
            base.Initialize(data, index);
        }

        /// <summary>
        /// Setting Row to null also unsubscribes from the old row. An open editor is hidden only
        /// when this row has focus.
        /// </summary>
        protected internal override void DeInitialize()
        {
            DataContext = null;
            Row = null;
            Index = -1;
            CancelEditing();
            this.CellsPanel?.UpdateContainers(c => c.OnRowControlReleased());
            base.DeInitialize();
        }

        internal override void UpdateCellsData()
        {
            CellsPanel?.UpdateContainers(cell => cell.UpdateData(false));
        }

        internal override void UpdateCellData(ColumnBase column)
        {
            CellsPanel?.UpdateContainer(column, cell => cell.UpdateData(false));
        }
        /// <summary>
        /// Refreshes cells bound to the changed field and every cell whose column has an
        /// UnboundDataType, whatever the field.
        /// </summary>
        internal override void UpdateCellData(string fieldName)
        {
            CellsPanel?.UpdateContainers(cell => {
                if (cell.Column == null)
                    return;
                if (cell.Column.FieldName == fieldName || cell.Column.UnboundDataType != null)
                {
                    cell.UpdateData(false);
                }
            });
        }

        internal override void UpdateCellEditorAndData(ColumnBase column)
        {
            CellsPanel?.UpdateContainer(column, cell => cell.UpdateCellEditorAndData(this)); 
        }
        internal void UpdateCellsLayout()
        {
            CellsPanel?.Update();
        }
        internal override void UpdateCellsAppearance()
        {
            CellsPanel?.UpdateContainers(cell => cell.UpdateAppearanceProperties());
        }

        internal override void UpdateCellsEditorButtonVisibility()
        {
            CellsPanel?.UpdateContainers(cell => cell.UpdateEditorButtonsVisibility());
        }

        /// <summary>
        /// Row focus is shown only when the DataControl is not in cell navigation mode.
        /// </summary>
        protected override bool ShowFocusedState => this.DataControl != null && !this.DataControl.IsCellNavigation;

        protected abstract CellControl CreateCellControl();

        protected internal virtual void OnEditorValueChanged(ColumnBase column, object value) { }
        protected internal virtual object GetCellValue(ColumnBase column) { return null; }
        protected internal virtual void SetCellValue(ColumnBase column, object value) { }
        /// <summary>
        /// A copied list, so later changes to VisibleColumns take effect only on the next call; it
        /// is null when there is no DataControl.
        /// </summary>
        internal void UpdateColumns()
        {
            Columns = DataControl?.VisibleColumns.ToList();
        }
        internal override void UpdateColumnsAndLayout()
        {
            UpdateColumns();
            UpdateCellsLayout();
        }
        protected internal IReadOnlyList<CellControl> GetCells()
        {
            return this.CellsPanel?.GetAllContainers();
        }

        protected internal CellControl GetCell(ColumnBase column)
        {
            return this.CellsPanel?.GetContainer(column);
        }
        protected internal override void UpdateSelectionState()
        {
            base.UpdateSelectionState();
            this.CellsPanel?.UpdateContainers(cell => cell.UpdateSelectionState());
        }
        void CancelEditing()
        {
            if (IsRowFocused)
            {
                if(this.DataControl?.IsEditing == true)
                {
                    this.DataControl.HideEditor();
                }
            }
        }
        void SubscribeRow(object row)
        {
            if(row is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnRowPropertyChanged;
            }
        }
        void UnsubscribeRow(object row)
        {
            if(row is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnRowPropertyChanged;
            }

        }

        /// <summary>
        /// A null or empty property name refreshes all cells, as INotifyPropertyChanged uses it to
        /// mean that every property changed.
        /// </summary>
        void OnRowPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.PropertyName))
                UpdateCellData(e.PropertyName);
            else UpdateCellsData();
        }

        protected internal virtual void OnCellEditorShown(Control editor)
        {
            PseudoClasses.Set(":editingState", true);
            this.DataControl?.RaiseEditorShown(editor);
        }

        protected internal virtual void OnCellEditorHidden(Control editor)
        {
            PseudoClasses.Set(":editingState", false);
            this.DataControl?.RaiseEditorHidden(editor);
        }

        /// <summary>
        /// Editor button visibility depends on row focus, so it is recomputed whenever IsRowFocused
        /// changes.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if(change.Property == IsRowFocusedProperty)
            {
                UpdateCellsEditorButtonVisibility();
            }
        }

        protected internal override ContainerType ContainerType => ContainerType.DataRow;
    }
}
