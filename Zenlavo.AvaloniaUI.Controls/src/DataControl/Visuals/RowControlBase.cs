/*
 * Abstract base for row containers of a DataControlBase. It exposes read-only direct properties
 * whose internal setters raise change notifications. Initialize and DeInitialize report to the
 * owner, and UpdateAppearanceProperties pulls indent, minimum height, line visibility and
 * selection state from it. Pointer presses and releases are forwarded to the owner with the row's
 * Index, unless they come from a cell editor or a cell respectively. UpdateSelectionState turns
 * focus and selection into pseudo-classes used by styles.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    [PseudoClasses(":selectedState", ":focusedState", ":focusedAndSelectedState", ":editingState")]
    public abstract class RowControlBase : TemplatedControl
    {
        public static readonly DirectProperty<RowControlBase, int> LevelProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, int>(nameof(Level), o => o.Level, null, 0);
        public static readonly DirectProperty<RowControlBase, double> LevelIndentProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, double>(nameof(LevelIndent), o => o.LevelIndent, null, 0);
        public static readonly DirectProperty<RowControlBase, bool> IsRowSelectedProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, bool>(nameof(IsRowSelected), o => o.IsRowSelected, null);
        public static readonly DirectProperty<RowControlBase, bool> IsRowFocusedProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, bool>(nameof(IsRowFocused), o => o.IsRowFocused, null);
        public static readonly DirectProperty<RowControlBase, bool> IsHorizontalLineVisibleProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, bool>(nameof(IsHorizontalLineVisible), o => o.IsHorizontalLineVisible, null);
        public static readonly DirectProperty<RowControlBase, DataControlBase> DataControlProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, DataControlBase>(nameof(DataControl), o => o.DataControl, null);

        /// <summary>
        /// Backing fields for the direct properties below; SetAndRaise only notifies when the new
        /// value differs.
        /// </summary>
        double levelIndent;
        int level;
        bool isRowSelected, isRowFocused;
        bool isHorizontalLineVisible;
        DataControlBase dataControl;
        
        protected RowControlBase() { }

        public int Level { 
            get => level; 
            internal set => SetAndRaise(LevelProperty, ref level, value); 
        }
        
        public double LevelIndent { 
            get => levelIndent; 
            internal set => SetAndRaise(LevelIndentProperty, ref levelIndent, value); 
        }
        public bool IsRowSelected { 
            get => isRowSelected; 
            internal set => SetAndRaise(IsRowSelectedProperty, ref isRowSelected, value); 
        }
        public bool IsRowFocused { 
            get => isRowFocused; 
            internal set => SetAndRaise(IsRowFocusedProperty, ref isRowFocused, value); 
        }

        public bool IsHorizontalLineVisible {
            get => isHorizontalLineVisible;
            internal set => SetAndRaise(IsHorizontalLineVisibleProperty, ref isHorizontalLineVisible, value);
        }

        public DataControlBase DataControl {
            get => dataControl;
            internal set => SetAndRaise(DataControlProperty, ref dataControl, value);
        }

        /// <summary>
        /// Visible index, compared against DataControl.FocusedVisibleIndex and passed to the
        /// pointer handlers.
        /// </summary>
        internal int Index { get; set; }
        protected internal abstract object Key { get; }
        protected internal abstract ContainerType ContainerType { get; }
        /// <summary>
        /// With no setter and no override, the base value is false.
        /// </summary>
        protected internal virtual bool AllowContextMenu { get; }
        internal double Top { get; set; }
        /// <summary>
        /// Example: Top 40 with a desired height of 25 gives Bottom 65.
        /// </summary>
        internal double Bottom => Top + DesiredSize.Height;
        /// <summary>
        /// When set, UpdateSelectionState only applies the drag pseudo-class and leaves focus and
        /// selection untouched.
        /// </summary>
        internal bool IsDragElement { get; set; }

        /// <summary>
        /// Appearance is refreshed before the owner is told about the row, so the owner sees
        /// current indent and selection.
        /// </summary>
        protected internal virtual void Initialize(object data)
        {
            UpdateAppearanceProperties();
            DataControl?.OnRowInitialized(this);
        }

        protected internal virtual void DeInitialize()
        {
            DataControl?.OnRowDeintialized(this);
        }

        /// <summary>
        /// Does nothing until DataControl is assigned. Derived rows extend this to refresh their
        /// own parts.
        /// </summary>
        protected internal virtual void UpdateAppearanceProperties()
        {
            if (DataControl == null)
                return;
            LevelIndent = DataControl.RowLevelIndent;
            MinHeight = DataControl.RowMinHeight;
            UpdateHorizontalLineVisibility();
            UpdateSelectionState();
        }

        protected virtual void UpdateHorizontalLineVisibility()
        {
            // Lines are hidden when no owner is set.
            IsHorizontalLineVisible = DataControl?.ShowHorizontalLinesCore ?? false;
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);

            // Presses that originate inside a CellEditor of this row stay with the editor and are
            // not used for row navigation.
            if(e.Source is ILogical logical && LogicalTreeHelper.FindLogicalParent<CellEditor>(logical, this) != null)
                return;

            DataControl?.ProcessPointerPressedOnRow(e, Index);
        }

        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            base.OnPointerReleased(e);

            // Releases inside a cell are left to the cell; only releases on the row's own area
            // reach the navigation controller.
            if (e.Source is ILogical logical && LogicalTreeHelper.FindLogicalParent<CellControl>(logical, this) != null)
                return;

            //check if the row is released over the row
            //if it is the case if goes wrong: pressed in cell PointerMoved start drag, PointerReleased outside of the cell
            if (!Bounds.Contains(e.GetPosition(Parent as Visual)))
                return;

            // The last argument tells the controller whether the left button was the one released.
            var currentPointProperties = e.GetCurrentPoint(this).Properties;
            DataControl?.NavigationController.ProcessPointerReleasedOnRow(e.KeyModifiers, Index, 
                currentPointProperties.PointerUpdateKind == PointerUpdateKind.LeftButtonReleased);
        }

        protected internal virtual void UpdateSelectionState()
        {
            if (IsDragElement)
            {
                PseudoClasses.Set(":dragElementState", true);
                return;
            }

            // Without an owner, the null comparison is false, so the row reads as neither focused
            // nor selected.
            IsRowFocused = Index == DataControl?.FocusedVisibleIndex;
            IsRowSelected = DataControl?.IsRowSelectedCore(Index) ?? false;

            // Focused only sets :focusedState, provided ShowFocusedState allows it. Selected only
            // sets :selectedState, and both set :focusedAndSelectedState. With neither, all three
            // are cleared.
            PseudoClasses.Set(":focusedState", IsRowFocused && !IsRowSelected && ShowFocusedState);
            PseudoClasses.Set(":selectedState", IsRowSelected && !IsRowFocused);
            PseudoClasses.Set(":focusedAndSelectedState", IsRowSelected && IsRowFocused);
        }

        /// <summary>
        /// Derived rows override this to suppress the focused-only look.
        /// </summary>
        protected virtual bool ShowFocusedState => true;
        /// <summary>
        /// Hooks with empty base bodies, overridden by rows that hold cells and columns.
        /// </summary>
        internal virtual void UpdateColumnsAndLayout() { }
        internal virtual void UpdateCellsEditorButtonVisibility() { }
        internal virtual void UpdateCellsAppearance() { }
        internal virtual void UpdateCellEditorAndData(ColumnBase column) { }
        internal virtual void UpdateCellData(ColumnBase column) { }
        internal virtual void UpdateCellData(string fieldName) { }
        internal virtual void UpdateCellsData() { }
    }
}
