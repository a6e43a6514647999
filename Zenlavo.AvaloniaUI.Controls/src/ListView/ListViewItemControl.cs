/*
 * Represents one row of a list view and turns pointer input into focus, selection and click calls
 * on its owning ListViewControl. A press sets the owner's focused index, asks the owner to process
 * selection and marks the row pressed. The release then reports a single click. Focused, selected
 * and pressed states are mirrored into pseudo-classes from OnPropertyChanged. lastReleasedButton
 * and skipNextPointerRelease carry state from one release to the next press so that double clicks
 * can be reported.
 */
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Generators;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Utils;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.ListView;

[PseudoClasses(":focused", ":focus-visible", ":selected", ":pointerover", ":pressed")]
public class ListViewItemControl : ContentControl, ISelectable {
    /// <summary>
    /// Backed by the isItemFocused field. It binds OneWay by default, so bound values flow into it
    /// and are not written back.
    /// </summary>
    public static readonly DirectProperty<ListViewItemControl, bool> IsItemFocusedProperty
        = AvaloniaProperty.RegisterDirect<ListViewItemControl, bool>(nameof(IsItemFocused),
            o => o.IsItemFocused, (o, val) => o.IsItemFocused = val, unsetValue: false, defaultBindingMode: BindingMode.OneWay);

    public static readonly StyledProperty<bool> IsSelectedProperty
        = SelectingItemsControl.IsSelectedProperty.AddOwner<ListViewItemControl>();

    /// <summary>
    /// No setter is registered, so only the private IsPressed setter changes it, and SetAndRaise
    /// still reaches OnPropertyChanged.
    /// </summary>
    private static readonly DirectProperty<ListViewItemControl, bool> IsPressedProperty =
        AvaloniaProperty.RegisterDirect<ListViewItemControl, bool>(nameof(IsPressed),
            o => o.IsPressed);

    private bool isPressed;
    private bool isItemFocused;

    /// <summary>
    /// Set when a press reports a double click, so the matching release does not also report a
    /// single click.
    /// </summary>
    private bool skipNextPointerRelease = false;
    private MouseButton lastReleasedButton;

    internal bool IsPressed {
        get => isPressed;
        private set => SetAndRaise(IsPressedProperty, ref isPressed, value);
    }

    public bool IsItemFocused {
        get => isItemFocused;
        set => SetAndRaise(IsItemFocusedProperty, ref isItemFocused, value);
    }

    public bool IsSelected {
        get => GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public ListViewControl ListViewControl { get; internal set; }
    public int VisibleIndex { get; set; }
    public int ItemIndex { get; set; }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        if(change.Property == IsItemFocusedProperty)
            OnIsItemFocusedChanged();
        else if(change.Property == IsSelectedProperty)
            OnIsSelectedChanged();
        else if(change.Property == IsPressedProperty)
            OnIsPressedChanged();
    }

    void OnIsPressedChanged() {
        PseudoClasses.Set(":pressed", IsPressed);
    }

    protected virtual void OnIsSelectedChanged() {
        PseudoClasses.Set(":selected", IsSelected);
    }

    protected virtual void OnIsItemFocusedChanged() {
        UpdateFocusState();
    }

    /// <summary>
    /// :focus-visible also needs keyboard focus inside the owning list view, so a focused row shows
    /// only :focused otherwise.
    /// </summary>
    internal void UpdateFocusState() {
        PseudoClasses.Set(":focused", IsItemFocused);
        PseudoClasses.Set(":focus-visible", IsItemFocused && ListViewControl.IsKeyboardFocusWithin);
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e) {
        base.OnPointerPressed(e);
        e.Handled = true;
        IsPressed = true;
        // Without an owner, no focus or selection change happens, but the row still shows as
        // pressed.
        if(ListViewControl != null) {
            ListViewControl.FocusedItemIndex = ItemIndex;
            ListViewControl.ProcessSelection(this, e);
        }
        // Example: a left click is released and Left is stored. The next left press has ClickCount
        // 2 and matches, so a count of 2 is reported and the coming release is skipped. A
        // different button or ClickCount 3 reports nothing here.
        if(e.ClickCount % 2 == 0 && GetButton(e) == lastReleasedButton) {
            ListViewControl?.OnItemClickCore(this, lastReleasedButton, 2);
            skipNextPointerRelease = true;
        }
    }

    /// <summary>
    /// The buttons are checked left, then right, then middle, so the first button held down wins.
    /// </summary>
    MouseButton GetButton(PointerPressedEventArgs e) {
        var props = e.GetCurrentPoint(this).Properties;
        if(props.IsLeftButtonPressed)
            return MouseButton.Left;
        if(props.IsRightButtonPressed)
            return MouseButton.Right;
        if(props.IsMiddleButtonPressed)
            return MouseButton.Middle;
        return MouseButton.None;
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e) {
        base.OnPointerReleased(e);
        IsPressed = false;
        e.Handled = true;
        // Stored before the skip check, so a skipped release still records its button.
        lastReleasedButton = e.InitialPressMouseButton;
        if(skipNextPointerRelease) {
            skipNextPointerRelease = false;
            return;
        }
        ListViewControl?.OnItemClickCore(this, e.InitialPressMouseButton, 1);
    }

    /// <summary>
    /// Capture loss and focus loss clear the pressed state because no release may follow.
    /// </summary>
    protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e) {
        base.OnPointerCaptureLost(e);
        IsPressed = false;
    }

    protected override void OnLostFocus(RoutedEventArgs e) {
        base.OnLostFocus(e);
        IsPressed = false;
    }

    void OnContextRequested(object sender, ContextRequestedEventArgs e) {
        IsPressed = false;
        skipNextPointerRelease = false;
    }
}
