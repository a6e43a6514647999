/*
 * Hosts a floating toolbar inside its window. It mirrors the toolbar's name into Caption and finds
 * the caption area and close button in its template. A left-button press over the caption starts a
 * toolbar drag from the press offset. Double-tapping the caption ends any drag and restores the
 * first contained toolbar's dock state, and the close button closes the ancestor Window found on
 * attach. Hookups are undone before template parts are looked up again, so a reapplied template
 * leaves no handlers on old parts.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public class ToolbarFloatingWindowClientControl : ContentControl {
    public static readonly DirectProperty<ToolbarFloatingWindowClientControl, Toolbar> ToolbarProperty =
        AvaloniaProperty.RegisterDirect<ToolbarFloatingWindowClientControl, Toolbar>("Toolbar",
            o => o.Toolbar, (o, v) => o.Toolbar = v);

    private Toolbar toolbar;

    public Toolbar Toolbar {
        get => toolbar;
        set => SetAndRaise(ToolbarProperty, ref toolbar, value);
    }

    public static readonly DirectProperty<ToolbarFloatingWindowClientControl, string> CaptionProperty =
        AvaloniaProperty.RegisterDirect<ToolbarFloatingWindowClientControl, string>("Caption",
            o => o.Caption, (o, v) => o.Caption = v);

    private Window Window { get; set; }
    private string caption;

    public string Caption {
        get => caption;
        set => SetAndRaise(CaptionProperty, ref caption, value);
    }

    protected internal FloatingToolbarCloseButton CloseButton { get; private set; }
    internal ContentControl CaptionArea { get; private set; }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        if (change.Property == ToolbarProperty)
            OnToolbarChanged(change);
    }

    private void OnToolbarChanged(AvaloniaPropertyChangedEventArgs change) {
        // Moving the PropertyChanged handler from the old toolbar to the new one lets only the
        // current toolbar refresh the caption; a null new value sets Caption to null.
        if (change.OldValue is Toolbar oldToolbar)
            oldToolbar.PropertyChanged -= OnToolbarPropertyChanged;
        if (change.NewValue is Toolbar newToolbar)
            newToolbar.PropertyChanged += OnToolbarPropertyChanged;
        UpdateCaption();
    }

    private void OnToolbarPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
        if (e.Property == Toolbar.ToolbarNameProperty) UpdateCaption();
    }

    private void UpdateCaption() {
        Caption = Toolbar?.ToolbarName;
    }

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnAttachedToVisualTree(e);
        // Null when there is no Window ancestor; then the close button does nothing and the drag
        // offset falls back to (0,0).
        Window = VisualTreeHelper.FindVisualParent<Window>(this);
        
        PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        // Unsubscribing before the parts are replaced removes handlers from the previous
        // template's parts; either part may be absent, so every hookup is null-checked.
        UnsubscribeEvents();
        CaptionArea = e.NameScope.Find<ContentControl>("PART_CaptionArea");
        CloseButton = e.NameScope.Find<FloatingToolbarCloseButton>("PART_CloseButton");
        SubscribeEvents();
    }

    protected virtual void UnsubscribeEvents() {
        if (CloseButton != null) CloseButton.Click -= CloseButtonOnClick;
        if (CaptionArea != null) CaptionArea.DoubleTapped -= CaptionAreaOnDoubleTapped;
    }

    protected virtual void SubscribeEvents() {
        if (CloseButton != null) CloseButton.Click += CloseButtonOnClick;
        if (CaptionArea != null) CaptionArea.DoubleTapped += CaptionAreaOnDoubleTapped;
    }

    private void CaptionAreaOnDoubleTapped(object sender, TappedEventArgs e) {
        if (Content is ToolbarContainerControl containerControl) {
            // Only the container's first item is used; an empty container makes the double-tap do
            // nothing.
            var toolbar = containerControl.Items.Count > 0 ? (Toolbar)containerControl.Items[0] : null;
            if (toolbar != null) {
                toolbar.Manager?.EndDragToolbar();
                toolbar.RestoreDockState();
            }
        }
    }

    private void CloseButtonOnClick(object sender, RoutedEventArgs e) {
        Window?.Close();
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e) {
        base.OnPointerPressed(e);
        if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed && CaptionAreaHit(e) && Toolbar != null) {
            Toolbar.FloatingDragOffset = GetDeltaPoint(e);
            Toolbar.StartDrag();
        }
    }

    private Point GetDeltaPoint(PointerPressedEventArgs e) {
        if (CaptionArea is null || Window is null) return new Point(0, 0);
        var pointPressed = Window.PointToScreen(e.GetPosition(this));
        var pointCaption = CaptionArea.PointToScreen(new Point(0, 0));
        // Offset of the press from the caption's top-left corner in screen pixels: a press at
        // (250,130) with the caption origin at (200,100) gives (50,30).
        return new(pointPressed.X - pointCaption.X, pointPressed.Y - pointCaption.Y);
    }

    protected virtual bool CaptionAreaHit(PointerPressedEventArgs e) {
        // A template without a caption part disables dragging entirely.
        if (CaptionArea == null) return false;
        var pt = e.GetPosition(CaptionArea);
        return CaptionArea.Bounds.Contains(pt);
    }
}
