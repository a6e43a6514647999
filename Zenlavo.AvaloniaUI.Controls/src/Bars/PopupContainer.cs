/*
 * Wraps its Child in a PopupContainerPopup that it creates in the constructor, and forwards
 * opening, closing and the Opening, Opened, Closing and Closed events to a PopupBehaviorHelper.
 * IsOpen stays in step with the real popup in both directions. Setting IsOpen calls OpenPopup or
 * ClosePopup, and the IPopup.OnOpened and OnClosed callbacks write the result back into IsOpen.
 * While the popup is open, the control's own Width and Height are saved in fields and moved, plus
 * ShadowMargin, onto the popup core; on close they are restored. Each time the hosting PopupRoot
 * moves, the popup's screen rectangle is compared with the placement target's to decide whether to
 * flip the shadow offsets and the placement of the close button and size grip.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars;

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Platform;
using Avalonia.VisualTree;
using System.Collections.Generic;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Layout;
using System.Diagnostics.CodeAnalysis;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

/// <summary>
/// A base class for creating custom containers for the Popup object.
/// </summary>
public class PopupContainer : TemplatedControl, IPopup, INavigatable, IResizeablePopupOwner {
    /// <summary>
    /// Shared with PopupMenu through AddOwner, so the same property identity is used on both types;
    /// a change goes through OnManagerChanged.
    /// </summary>
    public static readonly DirectProperty<PopupContainer, ToolbarManager> ManagerProperty =
        PopupMenu.ManagerProperty.AddOwner<PopupContainer>(x => x.Manager, (x, value) => x.Manager = value);

    public static readonly DirectProperty<PopupContainer, PlacementMode> PlacementModeProperty =
        PopupMenu.PlacementModeProperty.AddOwner<PopupContainer>(x => x.PlacementMode, (x, value) => x.PlacementMode = value, PlacementMode.BottomEdgeAlignedLeft);
    public static readonly DirectProperty<PopupContainer, PopupAnchor> PlacementAnchorProperty =
        PopupMenu.PlacementAnchorProperty.AddOwner<PopupContainer>(x => x.PlacementAnchor, (x, value) => x.PlacementAnchor = value, PopupAnchor.TopLeft);
    public static readonly DirectProperty<PopupContainer, PopupGravity> PlacementGravityProperty =
        PopupMenu.PlacementGravityProperty.AddOwner<PopupContainer>(x => x.PlacementGravity, (x, value) => x.PlacementGravity = value, PopupGravity.BottomRight);
    public static readonly DirectProperty<PopupContainer, Rect?> PlacementRectProperty =
        PopupMenu.PlacementRectProperty.AddOwner<PopupContainer>(x => x.PlacementRect, (x, value) => x.PlacementRect = value);

    public static readonly DirectProperty<PopupContainer, Control> PlacementTargetProperty =
        PopupMenu.PlacementTargetProperty.AddOwner<PopupContainer>(x => x.PlacementTarget, (x, value) => x.PlacementTarget = value);

    /// <summary>
    /// Two-way by default, so bindings also see the value that OnOpened and OnClosed write back.
    /// </summary>
    public static readonly DirectProperty<PopupContainer, bool> IsOpenProperty =
        PopupMenu.IsOpenProperty.AddOwner<PopupContainer>(x => x.IsOpen, (x, value) => x.IsOpen = value, defaultBindingMode: BindingMode.TwoWay);


    public static readonly StyledProperty<Control?> ChildProperty =
        AvaloniaProperty.Register<Decorator, Control?>(nameof(Child));

    public static readonly DirectProperty<PopupContainer, bool> ShowCloseButtonProperty =
        AvaloniaProperty.RegisterDirect<PopupContainer, bool>(nameof(ShowCloseButton), o => o.ShowCloseButton,
            (o, value) => o.ShowCloseButton = value);

    public static readonly DirectProperty<PopupContainer, bool> ShowSizeGripProperty =
        AvaloniaProperty.RegisterDirect<PopupContainer, bool>(nameof(ShowSizeGrip), o => o.ShowSizeGrip,
            (o, value) => o.ShowSizeGrip = value);


    public static readonly StyledProperty<Point> ShadowOffsetProperty =
        AvaloniaProperty.Register<PopupContainer, Point>(nameof(ShadowOffset));

    public static readonly StyledProperty<Thickness> ShadowMarginProperty =
        AvaloniaProperty.Register<PopupContainer, Thickness>(nameof(ShadowMargin));


    /// <summary>
    /// A new Child is wired up as a logical child through ChildChanged.
    /// </summary>
    static PopupContainer() {
        ChildProperty.Changed.AddClassHandler<PopupContainer>((x, e) => x.ChildChanged(e));
    }

    public Thickness ShadowMargin {
        get => GetValue(ShadowMarginProperty);
        set => SetValue(ShadowMarginProperty, value);
    }

    [Browsable(false)]
    public Point ShadowOffset {
        get => GetValue(ShadowOffsetProperty);
        set => SetValue(ShadowOffsetProperty, value);
    }

    bool showSizeGrip;

    public bool ShowSizeGrip {
        get { return showSizeGrip; }
        set { SetAndRaise(ShowSizeGripProperty, ref showSizeGrip, value); }
    }

    bool showCloseButton;

    public bool ShowCloseButton {
        get { return showCloseButton; }
        set { SetAndRaise(ShowCloseButtonProperty, ref showCloseButton, value); }
    }

    [Content]
    public Control Child {
        get => GetValue(ChildProperty);
        set => SetValue(ChildProperty, value);
    }

    PlacementMode placementMode = PlacementMode.BottomEdgeAlignedLeft;
    public PlacementMode PlacementMode {
        get { return placementMode; }
        set { SetAndRaise(PlacementModeProperty, ref placementMode, value); }
    }

    PopupAnchor plAnchor = PopupAnchor.TopLeft;
    public PopupAnchor PlacementAnchor {
        get { return plAnchor; }
        set { SetAndRaise(PlacementAnchorProperty, ref plAnchor, value); }
    }

    PopupGravity plGravity = PopupGravity.BottomRight;
    public PopupGravity PlacementGravity {
        get { return plGravity; }
        set { SetAndRaise(PlacementGravityProperty, ref plGravity, value); }
    }

    Rect? placementRect;

    public Rect? PlacementRect {
        get { return placementRect; }
        set { SetAndRaise(PlacementRectProperty, ref placementRect, value); }
    }

    Control? plTarget;
    public Control? PlacementTarget {
        get { return plTarget; }
        set { SetAndRaise(PlacementTargetProperty, ref plTarget, value); }
    }

    ToolbarManager manager;

    public ToolbarManager Manager {
        get { return manager; }
        set { SetAndRaise(ManagerProperty, ref manager, value); }
    }

    bool isOpen;

    public bool IsOpen {
        get { return isOpen; }
        set { SetAndRaise(IsOpenProperty, ref isOpen, value); }
    }

    /// <summary>
    /// Created once in the constructor; every open and close goes through this same popup instance.
    /// </summary>
    readonly PopupContainerPopup popup;
    /// <summary>
    /// The control's Width and Height as they were before opening, or as last set through SetSize,
    /// written back in OnClosed.
    /// </summary>
    double storedWidth, storedHeight;

    /// <summary>
    /// CreatePopupCore is virtual and is called here before Helper exists. An override therefore
    /// runs before any subclass constructor body and must not rely on Helper or on subclass fields.
    /// Making this control the popup's Child is what puts it inside the popup.
    /// </summary>
    public PopupContainer() {
        popup = CreatePopupCore();
        PopupCore.Child = this;
        Helper = new PopupBehaviorHelper(this);
    }

    /// <summary>
    /// The events live on the helper; these accessors only forward subscriptions to it.
    /// </summary>
    public event EventHandler Opened {
        add { Helper.Opened += value; }
        remove { Helper.Opened -= value; }
    }
    public event CancelEventHandler Opening {
        add { Helper.Opening += value; }
        remove { Helper.Opening -= value; }
    }
    public event EventHandler Closed {
        add { Helper.Closed += value; }
        remove { Helper.Closed -= value; }
    }
    public event CancelEventHandler Closing {
        add { Helper.Closing += value; }
        remove { Helper.Closing -= value; }
    }

    void IPopup.FocusContent() {
        PopupCore.Child?.Focus();
    }

    void IPopup.ForceApplyStyling() {
        ApplyStyling();
    }

    /// <summary>
    /// Grip or close-button visibility changes re-lay out those parts, a Manager change moves
    /// registration, and an IsOpen change drives the popup.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        if (change.Property == ShowSizeGripProperty || change.Property == ShowCloseButtonProperty) {
            UpdateElements();
        } else if (change.Property == ManagerProperty) {
            OnManagerChanged(change.GetOldValue<ToolbarManager>());
        } else if (change.Property == IsOpenProperty) {
            OnIsOpenChanged();
        }
    }
    /// <summary>
    /// The guard stops re-entry. OnOpened sets IsOpen true once the popup is already open, so the
    /// second pass finds both values equal and returns instead of opening again.
    /// </summary>
    protected virtual void OnIsOpenChanged() {
        if(IsOpen == PopupCore.IsOpen)
            return;
        if(!IsOpen)
            ClosePopup();
        else
            OpenPopup();
    }
    /// <summary>
    /// Keeps only the content size. For example, if MxLayoutHelper.Width(ShadowMargin) is 20, a new
    /// width of 320 stores 300, which OnClosed then assigns to Width.
    /// </summary>
    void IResizeablePopupOwner.SetSize(double newWidth, double newHeight) {
        storedWidth = newWidth - MxLayoutHelper.Width(ShadowMargin);
        storedHeight = newHeight - MxLayoutHelper.Height(ShadowMargin);
    }

    double IResizeablePopupOwner.PopupMinWidth => MinWidth;
    double IResizeablePopupOwner.PopupMaxWidth => MaxWidth;
    double IResizeablePopupOwner.PopupMinHeight => MinHeight;
    double IResizeablePopupOwner.PopupMaxHeight => MaxHeight;

    /// <summary>
    /// When Width or Height is NaN (auto), that dimension is first capped at a third of the screen
    /// bounds; for example, 800 on a 1920-wide screen becomes 640. Both dimensions are then clamped
    /// between Min and Max plus the shadow margin. The Max checks run last, so Max wins if Min
    /// exceeds it.
    /// </summary>
    Size IResizeablePopupOwner.ConstrainStartupSize(Size size) {
        double width = size.Width, height = size.Height;
        var screen = MxLayoutHelper.GetScreen(this);
        if(double.IsNaN(Width)) {
            if(width > screen.Bounds.Width / 3)
                width = screen.Bounds.Width / 3;
        }
        if(double.IsNaN(Height)) {
            if(size.Height > screen.Bounds.Height / 3)
                height = screen.Bounds.Height / 3;
        }
        if(height < MinHeight + MxLayoutHelper.Height(ShadowMargin))
            height = MinHeight + MxLayoutHelper.Height(ShadowMargin);
        if(width < MinWidth + MxLayoutHelper.Width(ShadowMargin))
            width = MinWidth + MxLayoutHelper.Width(ShadowMargin);
        if(height > MaxHeight + MxLayoutHelper.Height(ShadowMargin))
            height = MaxHeight + MxLayoutHelper.Height(ShadowMargin);
        if(width > MaxWidth + MxLayoutHelper.Width(ShadowMargin))
            width = MaxWidth + MxLayoutHelper.Width(ShadowMargin);
        return new Size(width, height);
    }

    /// <summary>
    /// Intentionally empty; nothing is prepared when a drag starts.
    /// </summary>
    void IResizeablePopupOwner.OnDragStarted() {
    }

    protected PopupBehaviorHelper Helper { get; }
    #region IPopup
    /// <summary>
    /// Overridable factory, called from the constructor, for a subclass to supply its own popup
    /// type.
    /// </summary>
    protected virtual PopupContainerPopup CreatePopupCore() {
        return new PopupContainerPopup(this);
    }
    Point IPopup.ShadowOffset {
        get { return ShadowOffset; }
    }
    /// <summary>
    /// Compared with PopupBehaviorHelper.InvalidPoint in OnPopupHostPositionChanged; while it holds
    /// a valid point, the popup is pinned there.
    /// </summary>
    Point IPopup.PopupClientPosition { get; set; }
    /// <summary>
    /// Unregisters from the previous manager's Popups and registers with the new one; a null on
    /// either side is skipped.
    /// </summary>
    protected virtual void OnManagerChanged(ToolbarManager? prev) {
        if(prev != null)
            prev.Popups.Remove(this);
        var m = Manager;
        if(m != null)
            m.Popups.Add(this);
    }
    protected internal PopupContainerPopup PopupCore => popup;
    bool IPopup.IsPopupOpen => PopupCore.IsOpen;
    protected internal PopupManager PopupManager => Helper.PopupManager;
    IPopupOwner IPopup.PopupOwner { get; set; }
    Popup IPopup.Popup { get { return popup; } }
    bool IPopup.ClosePopupOnPointerLeave => false;
    NavigationBase IPopup.Navigation { get { return Navigation; } }
    ToolbarManager IPopup.Manager { get { return Manager; } set { Manager = value; } }
    /// <summary>
    /// A popup without content cannot be opened.
    /// </summary>
    bool IPopup.CanOpenPopup { get { return Child != null; } }

    Control IPopup.OwnerControl { get; set; }
    Control IPopup.ClientControl { get { return this; } }

    /// <summary>
    /// Notifies the owner, restores the size saved at open, and then clears IsOpen. Once the popup
    /// itself also reads closed, OnIsOpenChanged does nothing.
    /// </summary>
    void IPopup.OnClosed() {
        ((IPopup)this).PopupOwner?.OnPopupClosed();
        Width = storedWidth;
        Height = storedHeight;
        IsOpen = false;
    }
    /// <summary>
    /// Saves the control's size, then gives the popup core the control's limits widened by the
    /// shadow margin. The starting size is an explicit Width clamped to MinWidth..MaxWidth plus the
    /// margin; for example, Width 500, MaxWidth 400 and a margin of 20 give 420. With no explicit
    /// Width, the PopupRoot's current width is used, and the same applies to height.
    /// </summary>
    void IPopup.OnOpened() {
        storedWidth = Width;
        storedHeight = Height;
        PopupCore.MaxWidth = MaxWidth + MxLayoutHelper.Width(ShadowMargin);
        PopupCore.MaxHeight = MaxHeight + MxLayoutHelper.Height(ShadowMargin);
        PopupCore.MinWidth = MinWidth + MxLayoutHelper.Width(ShadowMargin);
        PopupCore.MinHeight = MinHeight + MxLayoutHelper.Height(ShadowMargin);

        double width;
        if(!double.IsNaN(Width))
            width = Math.Min(MaxWidth, Math.Max(MinWidth, Width)) + MxLayoutHelper.Width(ShadowMargin);
        else
            width = PopupRoot.Bounds.Width;
        double height;
        if(!double.IsNaN(Height))
            height = Math.Min(MaxHeight, Math.Max(MinHeight, Height)) + MxLayoutHelper.Height(ShadowMargin);
        else
            height = PopupRoot.Bounds.Height;

        // ConstrainStartupSize also caps auto-sized dimensions to a third of the screen.
        var sizeOverride = ((IResizeablePopupOwner)this).ConstrainStartupSize(new Size(width, height));
        PopupCore.Width = sizeOverride.Width;
        PopupCore.Height = sizeOverride.Height;

        // Clearing the local size lets the popup core's Width and Height, not the control's,
        // decide the open size; OnClosed restores the saved values.
        ClearValue(WidthProperty);
        ClearValue(HeightProperty);
        ((IPopup)this).PopupOwner?.OnPopupOpened();
        IsOpen = true;
    }
    void IPopup.HidePopup() {
        Helper.HidePopup();
    }
    void IPopup.ClosePopup() {
        Helper.ClosePopup();
    }

    public void OpenPopup() {
        Helper.OpenPopup();
    }
    /// <summary>
    /// Passes all placement arguments through unchanged; the public overloads below fill them from
    /// the Placement properties.
    /// </summary>
    bool IPopup.OpenPopup(Control control, Control placementTarget, Point pt, 
        PlacementMode mode, PopupAnchor anchor, PopupGravity gravity) {
        return Helper.OpenPopup(control, placementTarget, pt, mode, anchor, gravity);
    }
    public bool OpenPopup(Control control, Control placementTarget, Point pt) {
        return Helper.OpenPopup(control, placementTarget, pt, PlacementMode, PlacementAnchor, PlacementGravity);
    }
    public bool OpenPopup(Control control, Control placementTarget, PixelPoint pt) {
        return Helper.OpenPopup(control, placementTarget, pt, PlacementMode, PlacementAnchor, PlacementGravity);
    }
    /// <summary>
    /// Uses PopupAnchor.TopLeft in place of the PlacementAnchor property.
    /// </summary>
    public bool OpenPopup(Control placementTarget, PlacementMode mode) {
        return Helper.OpenPopup(placementTarget, mode, PopupAnchor.TopLeft);
    }
    public bool OpenPopup(Control placementTarget, PlacementMode mode, PopupAnchor anchor) {
        return Helper.OpenPopup(placementTarget, mode, anchor);
    }
    public void ClosePopup() {
        Helper.ClosePopup();
    }

    /// <summary>
    /// Keeps at most this one logical child: the list is cleared, the old child is detached, and a
    /// non-null new child is parented here and added.
    /// </summary>
    void ChildChanged(AvaloniaPropertyChangedEventArgs e) {
        LogicalChildren.Clear();

        ((ISetLogicalParent?)e.OldValue)?.SetParent(null);

        if(e.NewValue != null) {
            ((ISetLogicalParent)e.NewValue).SetParent(this);
            LogicalChildren.Add((ILogical)e.NewValue);
        }
    }
    protected internal Button? CloseButton { get; protected set; }

    protected internal PopupContainerSizeGrip? SizeGrip { get; protected set; }
    #endregion
    #region PopupContainerStuff
    /// <summary>
    /// The handler is removed from the previous template's button before the template is
    /// re-applied, so a replaced button does not stay subscribed. Both parts are optional, and
    /// UpdateElements skips a missing one.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        if(CloseButton != null) {
            CloseButton.Click -= OnCloseButtonClick;
        }

        base.OnApplyTemplate(e);

        CloseButton = e.NameScope.Find<Button>("PART_CloseButton");
        SizeGrip = e.NameScope.Find<PopupContainerSizeGrip>("PART_SizeGrip");

        if(CloseButton is not null) {
            CloseButton.Click += OnCloseButtonClick;
        }


        if(SizeGrip is not null) {
            SizeGrip.Owner = this;
        }

        UpdateElements();
    }
    
    /// <summary>
    /// Styles can drop the shadow when the platform cannot render transparent windows.
    /// </summary>
    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnAttachedToVisualTree(e);
        PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
    }
    /// <summary>
    /// Hidden parts also stop receiving hit tests; a null control is ignored.
    /// </summary>
    protected virtual void SetVisibility(Control control, bool visible) {
        if(control == null)
            return;
        control.IsVisible = visible;
        control.IsHitTestVisible = visible;
    }
    /// <summary>
    /// Row 0 is used when the popup is vertically inverted (it sits above its target), otherwise
    /// row 2. With the grip shown, the grip and close button share that row on opposite sides, with
    /// the grip on the right unless horizontally inverted. Without the grip, the close button takes
    /// the side the grip would use. Alignment and rows are only changed when both parts exist.
    /// </summary>
    protected virtual void UpdateElements() {
        int topRow = InvertVertical ? 0 : 2;
        UpdateSizeGripLocation();

        SetVisibility(CloseButton, ShowCloseButton);
        SetVisibility(SizeGrip, ShowSizeGrip);
        if(CloseButton == null || SizeGrip == null)
            return;
        if(ShowSizeGrip) {
            if(InvertHorizontal) {
                SizeGrip.HorizontalAlignment = HorizontalAlignment.Left;
                CloseButton.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else {
                SizeGrip.HorizontalAlignment = HorizontalAlignment.Right;
                CloseButton.HorizontalAlignment = HorizontalAlignment.Left;
            }
            Grid.SetRow(CloseButton, topRow);
            Grid.SetRow(SizeGrip, topRow);
        }
        else {
            if(ShowCloseButton) {
                CloseButton.HorizontalAlignment = InvertHorizontal ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                Grid.SetRow(CloseButton, topRow);
            }
        }
    }

    protected virtual void UpdateSizeGripLocation() {
        SizeGrip?.UpdateLocation(InvertHorizontal, InvertVertical);
    }

    protected virtual void OnCloseButtonClick(object sender, RoutedEventArgs e) {
        ((IPopup)this).ClosePopup();
    }
    /// <summary>
    /// The host is re-read on every measure, so a new PopupRoot is picked up and subscribed to as
    /// soon as layout runs.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize) {
        PopupPopupHost = PopupCore.GetPopupHost();
        return base.MeasureOverride(availableSize);
    }
    object? popupHost;
    /// <summary>
    /// Only a change of reference raises OnPopupHostChanged, which receives the previous host.
    /// </summary>
    protected object? PopupPopupHost {
        get { return popupHost; }
        set {
            if(popupHost == value) return;
            var prev = PopupPopupHost;
            popupHost = value;
            OnPopupHostChanged(prev);
        }
    }

    protected internal PopupRoot PopupRootCore { get { return PopupPopupHost as PopupRoot; } }
    /// <summary>
    /// Moves the PositionChanged subscription from the old PopupRoot to the new one; a host that is
    /// not a PopupRoot gets none.
    /// </summary>
    protected virtual void OnPopupHostChanged(object? prev) {
        if(prev is PopupRoot prevWindow)
            prevWindow.PositionChanged -= OnPopupHostPositionChanged;

        if(PopupPopupHost is PopupRoot newWindow)
            newWindow.PositionChanged += OnPopupHostPositionChanged;

    }

    internal PopupContainerSizeGripLocation SizeGripLocation => SizeGrip?.Location ?? PopupContainerSizeGripLocation.BottomRight;
    #endregion
    #region IPopup
    protected internal bool InvertHorizontal { get; protected set; }
    protected internal bool InvertVertical { get; protected set; }
    /// <summary>
    /// Skipped while this method is setting offsets itself, because moving the window raises the
    /// event again, and skipped while the grip is being dragged. A standalone, non-pointer popup
    /// with a stored client position is pinned to that position minus the shadow offset. Otherwise,
    /// InvertHorizontal is set when the target's left edge lies further right of the popup's left
    /// edge than the scaled shadow X. For example, target X 500, popup X 300 and shadow X 8 at
    /// scale 1.25 give 200 &gt; 10, so it is inverted. InvertVertical is set when the popup's
    /// bottom is at or above the target's bottom.
    /// </summary>
    protected virtual void OnPopupHostPositionChanged(object? sender, PixelPointEventArgs e) {
        if(PopupRootCore == null || inSetShadowOffset || (SizeGrip != null && SizeGrip.IsDragging))
            return;
        var window = PopupRootCore;
        var placementTarget = PopupCore.PlacementTarget;
        if(placementTarget == null)
            return;
        IPopup popup = this;
        if(popup.PopupOwner == null && PopupCore.Placement != PlacementMode.Pointer && popup.PopupClientPosition != PopupBehaviorHelper.InvalidPoint) {
            PopupCore.HorizontalOffset = popup.PopupClientPosition.X - ShadowOffset.X;
            PopupCore.VerticalOffset = popup.PopupClientPosition.Y - ShadowOffset.Y;
            return;
        }
        var pos = placementTarget.PointToScreen(new Point(0, 0));
        var popupPos = window.PointToScreen(new Point(0, 0)); ;
        var placementScreenBounds = new Rect(pos.X, pos.Y, placementTarget.Bounds.Width, placementTarget.Bounds.Height);
        var popupBounds = new Rect(popupPos.X, popupPos.Y, window.DesiredSize.Width, window.DesiredSize.Height);

        var scale = LayoutHelper.GetLayoutScale(PopupRootCore);
        InvertHorizontal = placementScreenBounds.X - popupBounds.X > Math.Abs(ShadowOffset.X * scale);
        InvertVertical = popupBounds.Bottom <= placementScreenBounds.Bottom;
        // The finally block clears the guard even if setting an offset throws, so later moves are
        // still handled.
        try {
            inSetShadowOffset = true;
            PopupCore.VerticalOffset = InvertVertical ? ShadowOffset.Y : -ShadowOffset.Y;
            PopupCore.HorizontalOffset = InvertHorizontal ? ShadowOffset.X : -ShadowOffset.X;
        }
        finally { inSetShadowOffset = false; }

        // Re-lays out the grip and close button for the new inversion state.
        UpdateElements();
    }
    #endregion
    #region INavigatable
    /// <summary>
    /// Created on first use through the overridable CreateNavigation.
    /// </summary>
    protected internal PopupContainerNavigation Navigation => navigation ??= CreateNavigation();
    /// <summary>
    /// The container exposes no navigable items, so IndexOf returns -1 and GetItem returns null for
    /// every input.
    /// </summary>
    int INavigatable.ItemCount => 0;
    bool INavigatable.IsMainMenu => false;
    SelectionManager SelectionManager { get { return Manager?.SelectionManager; } }
    KeyTipManager KeyTipManager { get { return Manager?.KeyTipManager; } }
    NavigationBase INavigatable.Navigation { get { return Navigation; } }
    SelectionManager INavigatable.SelectionManager { get { return SelectionManager; } }
    KeyTipManager INavigatable.KeyTipManager { get { return KeyTipManager; } }
    int INavigatable.IndexOf(INavigationItem item) {
        return -1;
    }
    INavigationItem INavigatable.GetItem(int index) {
        return null; ;
    }
    /// <summary>
    /// Keyboard focus enters the container once instead of cycling inside it.
    /// </summary>
    KeyboardNavigationMode INavigatable.ContainerKeyboardNavigationMode => KeyboardNavigationMode.Once;
    Control INavigatable.Control => this;

    PopupContainerNavigation navigation;
    protected virtual PopupContainerNavigation CreateNavigation() {
        return new PopupContainerNavigation(this);
    }
    #endregion
    #region LocationHelpers
    /// <summary>
    /// The shadow offset is converted to device pixels with the layout scale and truncated. For
    /// example, an offset of (6,6) at scale 1.5 adds (9,9) to the control's screen origin.
    /// </summary>
    internal PixelPoint GetTopLeftPosition() {
        var scale = LayoutHelper.GetLayoutScale(this);
        PixelPoint po = new PixelPoint((int)(ShadowOffset.X * scale), (int)(ShadowOffset.Y * scale));
        return this.PointToScreen(new Point(0, 0)) + po;
    }
    #endregion
    /// <summary>
    /// Taken from the helper, not from PopupPopupHost.
    /// </summary>
    protected internal PopupRoot PopupRoot { get { return Helper.PopupRoot; } }
    
    /// <summary>
    /// Set only while OnPopupHostPositionChanged assigns offsets, to ignore the position events
    /// those assignments raise.
    /// </summary>
    bool inSetShadowOffset;

    /// <summary>
    /// Nothing is prepared before opening.
    /// </summary>
    void IPopup.OnOpening(){
        // NOP
    }
}
