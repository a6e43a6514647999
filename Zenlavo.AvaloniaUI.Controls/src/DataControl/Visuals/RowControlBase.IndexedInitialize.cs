/*
 * Abstract base for the row containers of a DataControlBase. Its state properties are public to
 * read but set only inside the assembly. UpdateAppearanceProperties refreshes them from the owning
 * DataControl and then maps selection and focus onto pseudo-classes for styling. Initialize and
 * DeInitialize bracket the container's use and report it to the DataControl. Pointer presses and
 * releases are forwarded to the DataControl with the row's Index, unless they start inside a cell
 * editor or a cell.
 */
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    [PseudoClasses(DataControlClasses.Selected, DataControlClasses.Focused, DataControlClasses.FocusedAndSelected, DataControlClasses.Editing)]
    public abstract class RowControlBase : TemplatedControl {
        #region Properties
        public static readonly DirectProperty<RowControlBase, int> LevelProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, int>(nameof(Level), o => o.Level);
        public static readonly DirectProperty<RowControlBase, double> LevelIndentProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, double>(nameof(LevelIndent), o => o.LevelIndent);
        public static readonly DirectProperty<RowControlBase, bool> IsRowSelectedProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, bool>(nameof(IsRowSelected), o => o.IsRowSelected);
        public static readonly DirectProperty<RowControlBase, bool> IsRowFocusedProperty =
             AvaloniaProperty.RegisterDirect<RowControlBase, bool>(nameof(IsRowFocused), o => o.IsRowFocused);
        public static readonly DirectProperty<RowControlBase, bool> IsHorizontalLineVisibleProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, bool>(nameof(IsHorizontalLineVisible), o => o.IsHorizontalLineVisible);
        public static readonly DirectProperty<RowControlBase, DataControlBase?> DataControlProperty =
            AvaloniaProperty.RegisterDirect<RowControlBase, DataControlBase?>(nameof(DataControl), o => o.DataControl);

        double levelIndent;
        int level;
        bool isRowSelected;
        bool isRowFocused;
        bool isHorizontalLineVisible;
        DataControlBase? dataControl;

        public int Level {
            get { return level; }
            internal set { SetAndRaise(LevelProperty, ref level, value); }
        }
        public double LevelIndent {
            get { return levelIndent; }
            internal set { SetAndRaise(LevelIndentProperty, ref levelIndent, value); }
        }
        public bool IsRowSelected {
            get { return isRowSelected; }
            internal set { SetAndRaise(IsRowSelectedProperty, ref isRowSelected, value); }
        }
        public bool IsRowFocused {
            get { return isRowFocused; }
            internal set { SetAndRaise(IsRowFocusedProperty, ref isRowFocused, value); }
        }
        public bool IsHorizontalLineVisible {
            get { return isHorizontalLineVisible; }
            internal set { SetAndRaise(IsHorizontalLineVisibleProperty, ref isHorizontalLineVisible, value); }
        }
        public DataControlBase? DataControl {
            get { return dataControl; }
            internal set { SetAndRaise(DataControlProperty, ref dataControl, value); }
        }
        /// <summary>
        /// Visible index of the row. It is compared with FocusedVisibleIndex and passed to the
        /// DataControl on pointer events.
        /// </summary>
        internal int Index { get; set; }
        #endregion
        /// <summary>
        /// Every subclass must supply Key and ContainerType, while AllowContextMenu defaults to
        /// false.
        /// </summary>
        protected internal abstract object Key { get; }
        protected internal virtual bool AllowContextMenu { get; }
        protected internal abstract ContainerType ContainerType { get; }
        internal double Top { get; set; }
        /// <summary>
        /// Depends on the last measure: a Top of 40 with a desired height of 24 gives 64.
        /// </summary>
        internal double Bottom => Top + DesiredSize.Height;
        /// <summary>
        /// The base version does not use data or index. Appearance is refreshed before the
        /// DataControl is told the row is initialized.
        /// </summary>
        protected internal virtual void Initialize(object data, int index) {
            UpdateAppearanceProperties();
            DataControl?.OnRowInitialized(this);
        }
        protected internal virtual void DeInitialize() {
            DataControl?.OnRowDeintialized(this);
        }
        protected internal virtual void UpdateAppearanceProperties() {
            // Without a DataControl the row keeps its current appearance values.
            if (DataControl == null)
                return;
            LevelIndent = DataControl.RowLevelIndent;
            MinHeight = DataControl.RowMinHeight;
            UpdateHorizontalLineVisibility();
            UpdateSelectionState();
        }
        protected virtual void UpdateHorizontalLineVisibility() {
            // A missing DataControl counts as hidden lines.
            IsHorizontalLineVisible = DataControl?.ShowHorizontalLinesCore == true;
        }
        protected override void OnPointerPressed(PointerPressedEventArgs e) {
            base.OnPointerPressed(e);
            // prevent cell editor's mouse events from being handled
            if (e.Source is ILogical logical && logical.FindLogicalParent<CellEditor>(this)!=null)
                return;
            DataControl?.ProcessPointerPressedOnRow(e, Index);
        }
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            base.OnPointerReleased(e);
            // prevent cell's mouse events from being handled
            if (e.Source is ILogical logical && logical.FindLogicalParent<CellControl>(this) != null)
                return;
            // A release counts only if the pointer is still over the row, checked in the parent's
            // coordinates, which Bounds also uses. The last argument tells the controller whether
            // the left button was the one released.
            if (!(Bounds.Contains(e.GetPosition((Parent as Visual)!))))
                return;
            var properties = e.GetCurrentPoint(this).Properties;
            DataControl?.NavigationController.ProcessPointerReleasedOnRow(e.KeyModifiers, Index, properties.PointerUpdateKind == PointerUpdateKind.LeftButtonReleased);
        }

        protected internal virtual void UpdateSelectionState() {
            // Without a DataControl both flags become false.
            IsRowFocused = Index == DataControl?.FocusedVisibleIndex;
            IsRowSelected = DataControl?.IsRowSelectedCore(Index) == true;
            UpdatePseudoClasses();
        }
        void UpdatePseudoClasses() {
            // At most one class is set: focused alone (only if ShowFocusedState is true), selected
            // alone, or both together as FocusedAndSelected. The Editing class is never set here.
            PseudoClasses.Set(DataControlClasses.Focused, IsRowFocused && !IsRowSelected && ShowFocusedState);
            PseudoClasses.Set(DataControlClasses.Selected, IsRowSelected && !IsRowFocused);
            PseudoClasses.Set(DataControlClasses.FocusedAndSelected, IsRowSelected && IsRowFocused);
        }
        /// <summary>
        /// A subclass returns false to keep a focused but unselected row from getting the focused
        /// class.
        /// </summary>
        protected virtual bool ShowFocusedState => true;

        /// <summary>
        /// These are empty in the base, so only subclass overrides do any work.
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
