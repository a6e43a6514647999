/*
 * Hosts a FloatGroup in its own top-level window and keeps the two in step in both directions.
 * Setting the DockItem attached property picks up the group, binds the title, icon and size limits
 * from it, and applies its window state and chrome setting. ShowWithBounds then applies the
 * group's stored size and location to the window. Moves, resizes and state changes of the window
 * are written back to the group, and size and location are written only while the state is Normal.
 * Native drags and resizes are reported to the dock manager's drag service, and user-initiated
 * closes go through the manager's Close command.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Threading;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public class FloatWindow : Window
{
    static FloatWindow()
    {
        // Class handlers let every instance react to DockItem, DockManager, size and WindowState
        // changes without subscribing one by one.
        DockManager.DockItemProperty.Changed.AddClassHandler<FloatWindow>((x, e) => x.OnDockItemChanged(e));
        DockManager.DockManagerProperty.Changed.AddClassHandler<FloatWindow>((x, e) => x.OnDockManagerChanged(e));
        WidthProperty.Changed.AddClassHandler<FloatWindow>((x, e) => x.OnWidthChanged());
        HeightProperty.Changed.AddClassHandler<FloatWindow>((x, e) => x.OnHeightChanged());
        WindowStateProperty.Changed.AddClassHandler<FloatWindow>((x, _) => x.HandleWindowStateChanged(x.WindowState));
    }

    /// <summary>
    /// Lockers act as reentrancy flags: they test true while locked, and Lock returns a disposable
    /// that unlocks. dragLocker stays locked from StartNativeDragging until the next left-button
    /// release.
    /// </summary>
    private readonly Locker dragLocker = new();
    /// <summary>
    /// Held while this window writes FloatLocation, so the FloatLocation subscription does not set
    /// Position back from that write.
    /// </summary>
    private readonly Locker setFloatPositionLocker = new();
    /// <summary>
    /// Held while the Close command runs inside OnClosing, so nested closing requests are
    /// recognised.
    /// </summary>
    private readonly Locker closingLocker = new();
    private readonly Locker closeOnDetachFromVisualTreeLocker = new();
    private IDisposable floatGroupDisposable;
    private IDisposable layerDisposable;
    private IDisposable floatLocationDisposable;
    private IDisposable floatWidthDisposable;
    private IDisposable floatHeightDisposable;
    private IDisposable showInTaskbarDisposable;
    /// <summary>
    /// Last position seen during a native drag, used when the drag completes.
    /// </summary>
    private PixelPoint? lastPos;
    private FloatGroup floatGroup;
    private bool isCloseRequested;

    internal bool IsClosed { get; private set; }
    internal DateTime LastActivationDateTime { get; private set; }

    private bool IsNativeDragging => dragLocker;

    public FloatWindow()
    {
        BorderlessWindowMixin.Attach(this);
        PositionChanged += OnPositionChanged;
        Classes.Add(DockingClasses.FloatWindow);
        Activated += OnActivated;
        // Raw pointer events arrive through the preprocess manager, which is how the left-button
        // release that ends a native drag is detected; OnClosed unsubscribes.
        MxEventPreProcessManager.Instance.SubscribePointerEvents(this, PreProcessMouseEvents);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // Ctrl+Tab is re-raised on the dock manager, if it is a Control, with the same event args.
        if (e.Key == Key.Tab && e.KeyModifiers.HasFlag(KeyModifiers.Control))
            (DockManager.GetDockManager(this) as Control)?.RaiseEvent(e);
    }

    protected override Type StyleKeyOverride => typeof(FloatWindow);

    public void StartNativeDragging(PointerPressedEventArgs e)
    {
        // The lock is taken before BeginMoveDrag so OnPositionChanged forwards moves to the drag
        // service; pointer capture is released first.
        dragLocker.Lock();
        e.Pointer.Capture(null);
        DockManager.GetDockManager(this)?.DragService.StartNativeDragging(Position);
        BeginMoveDrag(e);
        // If the window was closed by the time BeginMoveDrag returns, the pointer-over element is
        // cleared later at Input priority.
        if (IsClosed)
            Dispatcher.UIThread.Post(() => ((IInputRoot)this).PointerOverElement = null, DispatcherPriority.Input);
    }

    public void StartNativeResizing(WindowEdge edge, PointerPressedEventArgs e)
    {
        BeginResizeDrag(edge, e);
        // Completion is reported as soon as BeginResizeDrag returns, using the position at that
        // time.
        DockManager.GetDockManager(this)?.DragService.OnCompleteNativeSizing(Position);
    }

    public void UpdateFloatLocation(PixelPoint floatLocation) => Position = floatLocation;

    public void ShowWithBounds(Window owner)
    {
        // Size is subscribed before Show so the window opens at the group's FloatWidth and
        // FloatHeight; the location subscription is set up only after Show.
        SubscribeFloatSize();
        if (owner != null && ShouldSetOwner())
            Show(owner);
        else
            Show();
        SubscribeFloatPosition();

        // With no group or no manager an owner is always used; otherwise the manager decides per
        // kind. For example, a document-root group with OwnsFloatingDocuments false is shown
        // without an owner.
        bool ShouldSetOwner()
        {
            if (floatGroup == null)
                return true;
            var dockManager = DockManager.GetDockManager(this);
            if (dockManager == null)
                return true;
            return floatGroup.IsDocumentRoot ? dockManager.OwnsFloatingDocuments : dockManager.OwnsFloatingDockPanes;
        }
    }

    /// <summary>
    /// Does nothing once closed. If called while the Close command is running, it only records the
    /// request, which stops OnClosing from cancelling. Otherwise it closes with
    /// closeOnDetachFromVisualTreeLocker held, so OnClosing skips the command.
    /// </summary>
    internal void RequestClose()
    {
        if (IsClosed) return;
        if (closingLocker)
        {
            isCloseRequested = true;
            return;
        }

        using (closeOnDetachFromVisualTreeLocker.Lock())
            Close();
    }

    private void OnPointerReleased(Avalonia.Input.Raw.RawPointerEventArgs e)
    {
        // Only a release that ends a native drag is handled; the drag completes at the last
        // dragged position, or at the current Position if no move was seen.
        if (!dragLocker) return;
        dragLocker.Unlock();
        var dockManager = DockManager.GetDockManager(this);
        if (dockManager != null)
            dockManager.DragService.CompleteNativeDragging(lastPos ?? Position);
        lastPos = null;
    }

    protected override void OnOpened(EventArgs e)
    {
        // The window state is applied here because UpdateWindowState ignores calls while the
        // window is not visible.
        UpdateWindowState();
        base.OnOpened(e);
        var dockManager = DockManager.GetDockManager(this);
        if (floatGroup != null)
        {
            // Any earlier layer registration is disposed before the group is registered again;
            // OnClosed disposes it as well.
            layerDisposable?.Dispose();
            layerDisposable = dockManager?.RegisterLayer(floatGroup);
        }
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // A nested closing raised while the command runs returns without calling the base handler.
        if (closingLocker) return;
        base.OnClosing(e);
        // Only a user-initiated WindowClosing close on a window that has a group goes through the
        // command.
        if (e.Cancel ||
            e.CloseReason != WindowCloseReason.WindowClosing ||
            closeOnDetachFromVisualTreeLocker ||
            floatGroup == null) return;
        var dockManager = DockManager.GetDockManager(this);
        if (dockManager == null) return;
        // The close is cancelled unless the command returns true or RequestClose was called during
        // it. If the command returns false and no request arrives, Cancel is true and the window
        // stays open.
        using (closingLocker.Lock())
            e.Cancel = !dockManager.CommandService.Execute(floatGroup, DockManagerCommandType.Close, true) &&
                       !isCloseRequested;
    }

    protected override void OnClosed(EventArgs e)
    {
        floatGroupDisposable?.Dispose();
        layerDisposable?.Dispose();
        floatLocationDisposable?.Dispose();
        floatWidthDisposable?.Dispose();
        floatHeightDisposable?.Dispose();
        showInTaskbarDisposable?.Dispose();
        IsClosed = true;
        MxEventPreProcessManager.Instance.UnsubscribePointerEvents(this);
        base.OnClosed(e);
    }

    private EventPreProcessResult PreProcessMouseEvents(Avalonia.Input.Raw.RawPointerEventArgs e)
    {
        if (e.GetEventType() == Avalonia.Input.Raw.RawPointerEventType.LeftButtonUp)
            OnPointerReleased(e);
        // Every event reports Processed; only a left-button release is acted on.
        return EventPreProcessResult.Processed;
    }

    private void HandleWindowStateChanged(WindowState state)
    {
        if (floatGroup == null) return;
        floatGroup.WindowState = WindowState;
        // On a return to Normal, the window's current size and position are saved as the group's
        // float bounds. The location is written under the locker so it is not applied back to
        // Position.
        if (state != WindowState.Normal) return;
        floatGroup.FloatWidth = Width;
        floatGroup.FloatHeight = Height;
        using (setFloatPositionLocker.Lock())
            floatGroup.FloatLocation = Position;
    }

    private void OnPositionChanged(object sender, PixelPointEventArgs e)
    {
        // Each move during a native drag is forwarded to the drag service and remembered in
        // lastPos.
        if (IsNativeDragging)
        {
            DockManager.GetDockManager(this)?.DragService.OnNativeDragging(e.Point);
            lastPos = Position;
        }

        if (!IsVisible)
            return;

        // The state check runs when the posted action executes, so a position is not stored if the
        // state is no longer Normal by then.
        Post(() =>
        {
            if (floatGroup == null || WindowState != WindowState.Normal)
                return;
            using (setFloatPositionLocker.Lock())
                floatGroup.FloatLocation = Position;
        });
    }

    private void OnHeightChanged()
    {
        if (!IsVisible)
            return;
        // Same deferred write-back as for position, without a locker.
        Post(() =>
        {
            if (floatGroup == null || WindowState != WindowState.Normal)
                return;
            floatGroup.FloatHeight = Height;
        });
    }

    private void OnWidthChanged()
    {
        if (!IsVisible)
            return;
        Post(() =>
        {
            if (floatGroup == null || WindowState != WindowState.Normal)
                return;
            floatGroup.FloatWidth = Width;
        });
    }

    private static void Post(Action action)
    {
        // Posts at the dispatcher's default priority.
        Dispatcher.UIThread.Post(action);
    }

    private void OnDockItemChanged(AvaloniaPropertyChangedEventArgs eventArgs)
    {
        // The handler is detached from the old group first. A value that is not a FloatGroup
        // leaves floatGroup null, and SubscribeFloatGroup then drops the old bindings.
        if (floatGroup != null)
            floatGroup.PropertyChanged -= OnFloatGroupPropertyChanged;
        floatGroup = eventArgs.NewValue as FloatGroup;
        if (floatGroup != null)
        {
            floatGroup.PropertyChanged += OnFloatGroupPropertyChanged;
            UpdateWindowState();
            UpdateWindowChromeProperties();
        }

        SubscribeFloatGroup();
    }

    private void OnFloatGroupPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (e.Property == FloatGroup.WindowStateProperty)
            UpdateWindowState();
        else if (e.Property == FloatGroup.ShowSystemChromeProperty)
            UpdateWindowChromeProperties();
    }

    private void OnDockManagerChanged(AvaloniaPropertyChangedEventArgs eventArgs)
    {
        // ShowInTaskbar follows the manager's ShowFloatWindowsInTaskbar; a null manager only
        // removes the old binding.
        showInTaskbarDisposable?.Dispose();
        var newValue = eventArgs.GetNewValue<DockManager>();
        if (newValue != null)
            showInTaskbarDisposable = this.Bind(ShowInTaskbarProperty,
                newValue.GetObservable(DockManager.ShowFloatWindowsInTaskbarProperty));
    }

    private void SubscribeFloatPosition()
    {
        floatLocationDisposable?.Dispose();
        if (floatGroup != null)
            floatLocationDisposable = floatGroup.GetObservable(FloatGroup.FloatLocationProperty)
                .Subscribe(v =>
                {
                    // Group-side location changes move the window unless this window is writing
                    // the location itself.
                    if (!setFloatPositionLocker)
                        Position = v;
                });
    }

    private void SubscribeFloatSize()
    {
        floatWidthDisposable?.Dispose();
        floatHeightDisposable?.Dispose();
        if (floatGroup == null) return;
        // Width and Height follow the group one way here; the size-changed handlers carry changes
        // back.
        floatWidthDisposable = floatGroup.GetObservable(FloatGroup.FloatWidthProperty).Subscribe(v => Width = v);
        floatHeightDisposable =
            floatGroup.GetObservable(FloatGroup.FloatHeightProperty).Subscribe(v => Height = v);
    }

    private void UpdateWindowChromeProperties()
    {
        if (floatGroup == null) return;
        // With system chrome the window gets full decorations and no extended client area;
        // otherwise the mixin's defaults apply.
        if (floatGroup.ShowSystemChrome)
        {
            SystemDecorations = SystemDecorations.Full;
            ExtendClientAreaToDecorationsHint = false;
        }
        else
        {
            SystemDecorations = BorderlessWindowMixin.GetDefaultSystemDecorations();
            ExtendClientAreaToDecorationsHint = BorderlessWindowMixin.GetDefaultExtendClientAreaToDecorationsHint();
        }
    }

    private void UpdateWindowState()
    {
        // Ignored until the window is visible; OnOpened applies the state then.
        if (!IsVisible || floatGroup == null)
            return;
        WindowState = floatGroup.WindowState;
    }

    private void OnActivated(object sender, EventArgs e)
    {
        // Records when the window was last activated, then asks the manager to refresh the drag
        // layer order.
        LastActivationDateTime = DateTime.Now;
        DockManager.GetDockManager(this)?.UpdateDragLayerOrder();
    }

    private void SubscribeFloatGroup()
    {
        floatGroupDisposable?.Dispose();
        if (floatGroup == null)
            return;
        // All bindings share one CompositeDisposable, so changing the group drops them together.
        // The title falls back to the header's string when WindowTitle is null, the icon falls
        // back to one built from Glyph, and min and max sizes follow the group's Actual values.
        floatGroupDisposable = new CompositeDisposable
        {
            this.Bind(TitleProperty,
                floatGroup.GetObservable(FloatGroup.WindowTitleProperty)
                    .CombineLatest(floatGroup.GetObservable(FloatGroup.HeaderProperty),
                        (title, header) => title ?? header?.ToString()), BindingPriority.LocalValue),
            this.Bind(IconProperty,
                floatGroup.GetObservable(FloatGroup.WindowIconProperty)
                    .CombineLatest(floatGroup.GetObservable(FloatGroup.GlyphProperty),
                        (icon, glyph) => icon ?? SvgWindowIconExtension.GetWindowIcon(glyph)), BindingPriority.LocalValue),
            this.Bind(MinWidthProperty, floatGroup.GetObservable(DockItemBase.ActualMinWidthProperty),
                BindingPriority.LocalValue),
            this.Bind(MinHeightProperty, floatGroup.GetObservable(DockItemBase.ActualMinHeightProperty),
                BindingPriority.LocalValue),
            this.Bind(MaxWidthProperty, floatGroup.GetObservable(DockItemBase.ActualMaxWidthProperty),
                BindingPriority.LocalValue),
            this.Bind(MaxHeightProperty, floatGroup.GetObservable(DockItemBase.ActualMaxHeightProperty),
                BindingPriority.LocalValue)
        };
    }
}
