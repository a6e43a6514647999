/*
 * Shows one cell of a data row as a templated control whose DataContext is a CellData holding the
 * row, index, column and value, which an optional PART_CellEditor element displays and edits.
 * Values are read through the owning row control and written back through it. Focus, line and
 * first/last state are recalculated from DataControl settings and exposed as direct properties and
 * pseudo-classes. Pointer input is forwarded to DataControl, and the row-cell context menu is
 * attached on the first right-button press.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

[PseudoClasses(IsCellSelectedPseudoClassName, IsCellFocusedPseudoClassName, IsCellFocusedAndRowSelectedPseudoClassName)]
public class CellControl : TemplatedControl, ICellControl {
    public static readonly DirectProperty<CellControl, bool> IsCellSelectedProperty =
        AvaloniaProperty.RegisterDirect<CellControl, bool>(nameof(IsCellSelected), o => o.IsCellSelected);

    public static readonly DirectProperty<CellControl, bool> IsCellFocusedProperty =
        AvaloniaProperty.RegisterDirect<CellControl, bool>(nameof(IsCellFocused), o => o.IsCellFocused);

    public static readonly DirectProperty<CellControl, bool> IsVerticalLineVisibleProperty =
        AvaloniaProperty.RegisterDirect<CellControl, bool>(nameof(IsVerticalLineVisible), o => o.IsVerticalLineVisible);

    public static readonly DirectProperty<CellControl, bool> HasBandSeparatorProperty =
        AvaloniaProperty.RegisterDirect<CellControl, bool>(nameof(HasBandSeparator), o => o.HasBandSeparator);

    public static readonly DirectProperty<CellControl, bool> IsFirstProperty =
        AvaloniaProperty.RegisterDirect<CellControl, bool>(nameof(IsFirst), o => o.IsFirst);

    public static readonly DirectProperty<CellControl, bool> IsLastProperty =
        AvaloniaProperty.RegisterDirect<CellControl, bool>(nameof(IsLast), o => o.IsLast);

    public static readonly DirectProperty<CellControl, DataControlBase?> DataControlProperty =
        AvaloniaProperty.RegisterDirect<CellControl, DataControlBase?>(nameof(DataControl), o => o.DataControl);

    const string IsCellSelectedPseudoClassName = ":selectedState";
    const string IsCellFocusedPseudoClassName = ":focusedState";
    const string IsCellFocusedAndRowSelectedPseudoClassName = ":focusedAndSelectedState";

    const string CellEditorElementName = "PART_CellEditor";
    bool isCellSelected;
    bool isCellFocused;
    /// <summary>
    /// Wraps every write to CellData.Value made in SetCellDataValue; OnValueChanged checks it
    /// before marking the editor.
    /// </summary>
    readonly Locker setValueLocker;

    /// <summary>
    /// Set once the row-cell menu is attached, so the popup is assigned at most once and
    /// DeInitialize knows to remove it.
    /// </summary>
    bool isMenuAssigned;

    bool isVerticalLineVisible;
    bool isLast;
    bool isFirst;
    bool hasBandSeparator;
    public bool IsCellSelected {
        get => isCellSelected;
        private set => SetAndRaise(IsCellSelectedProperty, ref isCellSelected, value);
    }

    public bool IsCellFocused {
        get => isCellFocused;
        private set => SetAndRaise(IsCellFocusedProperty, ref isCellFocused, value);
    }
    public bool IsVerticalLineVisible {
        get => isVerticalLineVisible;
        internal set => SetAndRaise(IsVerticalLineVisibleProperty, ref isVerticalLineVisible, value);
    }
    public bool HasBandSeparator {
        get => hasBandSeparator;
        internal set => SetAndRaise(HasBandSeparatorProperty, ref hasBandSeparator, value);
    }

    public bool IsFirst {
        get => isFirst;
        private set => SetAndRaise(IsFirstProperty, ref isFirst, value);
    }

    public bool IsLast {
        get => isLast;
        private set => SetAndRaise(IsLastProperty, ref isLast, value);
    }

    /// <summary>
    /// CreateCellData is virtual and called here, so an override runs before a derived
    /// constructor's body. handledEventsToo lets the cell see presses and releases that child
    /// elements have already handled.
    /// </summary>
    public CellControl(DataRowControlBase rowControl) {
        setValueLocker = new();
        RowControl = rowControl;
        CellData = CreateCellData();
        DataContext = CellData;
        AddHandler(PointerPressedEvent, OnPointerPressed, handledEventsToo: true);
        AddHandler(PointerReleasedEvent, OnPointerReleased, handledEventsToo: true);
    }

    public CellData CellData { get; }

    public DataControlBase? DataControl => RowControl.DataControl;

    protected internal ColumnBase? Column => CellData.Column;

    protected internal DataRowControlBase? RowControl { get; private set; }

    protected bool AllowCellFocus => DataControl?.AllowCellFocus ?? false;

    protected bool IsRowSelected => RowControl?.IsRowSelected ?? false;

    protected internal CellEditor? CellEditor { get; private set; }

    internal bool IsAutoFilterRowCell => RowControl is AutoFilterRowControl;
    internal IDataTemplate? CellTemplate => DataControl!.GetCellTemplate(RowControl!.Index, Column);

    /// <summary>
    /// A column's own AllowEditing, when set, overrides the control-wide setting; without a
    /// DataControl or Column, editing is off.
    /// </summary>
    internal bool AllowEditing => DataControl is not null && Column is not null ? Column.AllowEditing ?? DataControl.AllowEditing : false;

    protected internal bool ShowEditorButtonsInInactiveMode {
        // Buttons are never shown for a read-only cell outside the auto-filter row; otherwise
        // EditorButtonShowMode chooses between always, focused cell or focused row.
        get => DataControl is null || RowControl is null || (!AllowEditing && !IsAutoFilterRowCell) ? false : DataControl.EditorButtonShowMode switch {
            EditorButtonShowMode.ShowAlways => true,
            EditorButtonShowMode.ShowForFocusedCell => IsCellFocused,
            EditorButtonShowMode.ShowForFocusedRow => RowControl.IsRowFocused,
            _ => false,
        };
    }

    protected virtual CellData CreateCellData() {
        return new CellData(this);
    }

    /// <summary>
    /// A template without PART_CellEditor leaves CellEditor null, and pointer presses then go to
    /// DataControl.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        CellEditor = e.NameScope.Find<CellEditor>(CellEditorElementName);
        if (CellEditor is not null)
            InitCellEditor();
    }

    void InitCellEditor() {
        CellEditor!.Owner = DataControl?.EditorOwner;
        CellEditor.CellControl = this;
        CellEditor.UpdateEditor(recreateContentForce: true);
    }

    internal void UpdateCellEditorAndData(DataRowControlBase rowControl) {
        // Comparing to false skips the reread both when updates are locked and when DataControl is
        // null, because null == false is false.
        if (DataControl?.IsUpdateLocked == false) {
            UpdateCellDataValue();
        }
        CellEditor?.UpdateEditor(recreateContentForce: true);
    }

    internal void OnRowControlReleased() {
        CellData.Row = null;
        CellData.Index = -1;
        ClearCellDataValue();
        ClearCellEditorValue();
    }

    private void ClearCellEditorValue() {
        CellEditor?.Editor?.ClearValue(Editors.BaseEditor.EditorValueProperty);
    }

    protected internal virtual void Initialize(ColumnBase column) {
        CellData.Column = column;
        UpdateData(recreateContentForce: true);
        UpdateAppearanceProperties();
    }

    protected internal virtual void UpdateCompatibleContainer(ColumnBase column) {
        CellData.Row = RowControl?.Row;
        CellData.Column = column;
        UpdateCellDataValue();
        CellEditor?.UpdateDataError();
        CellEditor?.UpdateEditorProperties();
        UpdateAppearanceProperties();
    }

    protected internal virtual void DeInitialize() {
        ClearCellDataValue();
        CellData.Column = null;
        CellEditor?.DeInitialize();
        if (isMenuAssigned)
            UpdateContextMenu();
    }
    /// <summary>
    /// Row, Index and Value are refreshed from the row control. While the editor is active it is
    /// not updated, so content being edited stays in place.
    /// </summary>
    internal void UpdateData(bool recreateContentForce = false) {
        CellEditor?.ClearContentIfNeeded();
        CellData.Row = RowControl!.Row;
        CellData.Index = RowControl!.Index;
        UpdateCellDataValue();
        if (CellEditor is null || CellEditor.IsActive)
            return;
        CellEditor.UpdateEditor(recreateContentForce);
    }

    internal void UpdateDataFromRow(object row, int index, object? value) {
        CellEditor?.ClearContentIfNeeded();
        CellData.Row = row;
        CellData.Index = index;
        SetCellDataValue(value);
        if (CellEditor is null || CellEditor.IsActive)
            return;
        CellEditor.UpdateEditor(recreateContentForce: false);
    }

    protected internal virtual void UpdateAppearanceProperties() {
        UpdateSelectionState();
        UpdateVerticalLineVisibility();
    }

    public void UpdateSelectionState() {
        // A cell is focused only when cell focus is allowed, its row is focused, and its column is
        // DataControl's focused column.
        IsCellFocused = AllowCellFocus && RowControl!.IsRowFocused && Column is not null && Column == DataControl!.FocusedColumnCore;
        UpdateFocusedCell();
        UpdatePseudoClasses();
    }

    public void UpdateVerticalLineVisibility() {
        // A last cell shows no vertical line, and a band separator needs both a visible line and a
        // column that has one.
        IsVerticalLineVisible = (DataControl?.ShowVerticalLinesCore ?? false) && !IsLast;
        HasBandSeparator = IsVerticalLineVisible && Column?.HasBandSeparator == true;
    }

    public void UpdateEditorButtonsVisibility() {
        CellEditor?.UpdateEditorButtonsVisibility();
    }

    /// <summary>
    /// FocusedCell is cleared only while it still points to this cell, so an unfocused cell never
    /// clears a focus that has moved elsewhere.
    /// </summary>
    void UpdateFocusedCell() {
        if (DataControl is null)
            return;

        if (IsCellFocused)
            DataControl.FocusedCell = this;
        else if (DataControl.FocusedCell == this)
            DataControl.FocusedCell = null;
        UpdateEditorButtonsVisibility();
    }

    /// <summary>
    /// The two focus pseudo-classes never apply together: the plain one is for an unselected row,
    /// the combined one for a selected row.
    /// </summary>
    protected void UpdatePseudoClasses() {
        PseudoClasses.Set(IsCellFocusedPseudoClassName, IsCellFocused && !IsRowSelected);
        PseudoClasses.Set(IsCellFocusedAndRowSelectedPseudoClassName, IsCellFocused && IsRowSelected);
    }

    internal void ShowEditor(bool focus) {
        CellEditor?.ShowEditor(focus);
        RowControl?.OnCellEditorShown(CellEditor?.Content as Control);
    }

    /// <summary>
    /// The editor is deactivated and focus returned to DataControl, unless it sits in the search
    /// panel, before the value is reread from the row and the editor hidden. The row is notified
    /// last.
    /// </summary>
    internal void HideEditor() {
        CellEditor?.DeactivateEditor();
        if (DataControl is InputElement inputElement && DataControlBase.GetIsFocusWithin(DataControl) &&
            !DataControl.IsSearchPanelVisibleAndContainsFocus) {
            inputElement?.Focus(NavigationMethod.Unspecified);
        }
        UpdateCellDataValue();
        CellEditor?.HideEditor();
        RowControl?.OnCellEditorHidden(CellEditor?.Content as Control);
    }

    /// <summary>
    /// Attaches the menu at most once, and not when no menu exists or the row disallows context
    /// menus.
    /// </summary>
    internal void AssignContextMenu() {
        if (DataControl is null || DataControl.RowCellMenuCore is null)
            return;
        if (RowControl?.AllowContextMenu == false)
            return;
        if (isMenuAssigned)
            return;

        ToolbarManager.SetContextPopup(this, DataControl.RowCellMenuCore);
        isMenuAssigned = true;
    }

    internal void UpdateContextMenu() {
        ToolbarManager.SetContextPopup(this, null);
        isMenuAssigned = false;
    }

    internal void OnEditorValueChanged(object? value) {
        RowControl?.OnEditorValueChanged(Column!, value);
    }

    internal bool PostEditor() {
        return CellEditor?.PostEditor() ?? false;
    }

    /// <summary>
    /// IsFirst comes from the index and IsLast from the column; line visibility is recomputed
    /// because it depends on IsLast.
    /// </summary>
    void ICellControl.UpdateContainerProperties(int index) {
        IsFirst = index == 0;
        UpdateIsLast();
        UpdateVerticalLineVisibility();
    }

    /// <summary>
    /// A scrollable last column counts as last only when star columns exist or fixed-right columns
    /// follow; otherwise it keeps its vertical line.
    /// </summary>
    void UpdateIsLast() {
        if (Column!.FixedMode != FixedMode.None) {
            IsLast = Column.IsLast;
            return;
        }

        IsLast = Column.IsLast && (DataControl!.HasStarColumns || DataControl!.FixedRightColumnWidthCore > 0);
    }

    internal void SetCellValue(object? value) {
        RowControl?.SetCellValue(Column!, value);
        UpdateCellDataValue();
    }

    protected internal virtual void UpdateAdditionalElements() {
    }

    bool ICellControl.IsAutoWidth => Column?.Width.IsAuto ?? false;

    internal Interactive? ActualEditor => CellEditor?.ActualEditor;

    void ICellControl.UpdateAdditionalElements() => UpdateAdditionalElements();

    /// <summary>
    /// A right-button press attaches the context menu first; the press itself goes to DataControl
    /// only when there is no editor element.
    /// </summary>
    void OnPointerPressed(object? sender, PointerPressedEventArgs e) {
        var properties = e.GetCurrentPoint(this).Properties;
        if (properties.IsRightButtonPressed) {
            AssignContextMenu();
        }
        if (CellEditor is not null || DataControl is null || RowControl is null)
            return;
        DataControl.ProcessPointerPressedOnCell(e, RowControl!.Index, Column);
    }

    void OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
        var properties = e.GetCurrentPoint(this).Properties;
        if (DataControl is null || RowControl is null)
            return;
        // The release is forwarded only when its position, taken in the coordinates of the row's
        // parent, lies inside the row's bounds. The flag tells whether the left button was the one
        // released.
        if (RowControl.Bounds.Contains(e.GetPosition(RowControl.Parent as Visual))) {
            DataControl.NavigationController.ProcessPointerReleasedOnRowCell(e.KeyModifiers, RowControl.Index, Column, properties.PointerUpdateKind == PointerUpdateKind.LeftButtonReleased);
        }
    }

    /// <summary>
    /// Outside SetCellDataValue's locked write, this marks the editor's value as changed.
    /// </summary>
    internal void OnValueChanged() {
        if (!setValueLocker.IsLocked) {
            CellEditor?.SetIsValueChanged();
        }
    }

    internal void PostValue(object? editorValue) {
        SetCellValue(editorValue);
    }

    internal void UpdateCellDataValue() {
        SetCellDataValue(RowControl?.GetCellValue(Column!));
    }

    internal void ClearCellDataValue() {
        SetCellDataValue(null);
    }

    void SetCellDataValue(object? value) {
        setValueLocker.DoLockedAction(() => CellData.Value = value);
    }

    internal void SetCellDataValidationError(ValidationInfo? errorInfo) {
        CellData.ValidationInfo = errorInfo;
    }
}
