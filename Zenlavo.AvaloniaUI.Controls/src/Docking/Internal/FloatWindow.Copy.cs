/*
 * Hosts a floating dock group in its own top-level window and keeps the two in sync in both
 * directions. The group's float location, size and window state are pushed to the window, and the
 * window's moves, resizes and state changes are posted back to the group on the UI dispatcher.
 * Setting the dock item attached property picks the group and binds title, icon and size limits;
 * ShowWithBounds then subscribes size, position and state before showing. A native move drag is
 * tracked from StartNativeDragging until a pre-processed left-button-up reports the final position
 * to the drag service. A user close goes through the dock manager's Close command, while
 * RequestClose closes directly; OnClosed disposes every subscription.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Reactive.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal
{
    public class FloatWindow : Window
    {
        /// <summary>
        /// Each disposable holds one subscription or binding; each is disposed before being
        /// replaced, and all are disposed in OnClosed.
        /// </summary>
        private IDisposable floatGroupDisposable;
        private IDisposable layerDisposable;
        private IDisposable floatLocationDisposable;
        private IDisposable floatWidthDisposable;
        private IDisposable floatHeightDisposable;
        private IDisposable showInTaskbarDisposable;

        /// <summary>
        /// Lockers are tested as flags: set while a native move drag runs, while the window writes
        /// FloatLocation (so the FloatLocation subscription does not echo it back into Position),
        /// while the Close command runs inside OnClosing, and while RequestClose is closing.
        /// </summary>
        private readonly Locker dragLocker = new Locker();
        private readonly Locker setFloatPositionLocker = new Locker();
        private readonly Locker closingLocker = new Locker();
        private readonly Locker closeOnDetachFromVisualTreeLocker = new Locker();        
        /// <summary>
        /// Last position seen during a native drag, used on release; if no move happened it stays
        /// null and the current Position is reported instead.
        /// </summary>
        private PixelPoint? lastPos;
        private FloatGroup floatGroup;
        private bool isCloseRequested;
        internal bool IsClosed { get; private set; }
        internal DateTime LastActivationDateTime { get; private set; }
        bool IsNativeDragging => dragLocker;

        static FloatWindow() {
            DockManager.DockItemProperty.Changed.AddClassHandler<FloatWindow>((x, e) => x.OnDockItemChanged(e));
            DockManager.DockManagerProperty.Changed.AddClassHandler<FloatWindow>((x, e) => x.OnDockManagerChanged(e));
            WidthProperty.Changed.AddClassHandler<FloatWindow>((x, _) => x.OnWidthChanged());
            HeightProperty.Changed.AddClassHandler<FloatWindow>((x, _) => x.OnHeightChanged());
            WindowStateProperty.Changed.AddClassHandler<FloatWindow>((x, e) => x.HandleWindowStateChanged(e));
        }
        public FloatWindow() : base() {
            BorderlessWindowMixin.Attach(this);
            PositionChanged += OnPositionChanged;
            Classes.Add(DockingClasses.FloatWindow);
            Activated += OnActivated;
            // Raw pointer events are pre-processed so the button-up that ends a native drag is
            // still seen after pointer capture has been released.
            MxEventPreProcessManager.Instance.SubscribePointerEvents(this, PreProcessMouseEvents, null);
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            if(e.Key == Key.W && e.KeyModifiers.HasFlag(KeyModifiers.Control))
                DockManager.GetDockManager(this)?.RaiseEvent(e);
        }
        protected override Type StyleKeyOverride => typeof(FloatWindow);
        public void StartNativeDragging(PointerPressedEventArgs e) {
            // Locked first so OnPositionChanged forwards every move of this drag to the drag
            // service.
            dragLocker.Lock();
            e.Pointer.Capture(null);
            DockManager.GetDockManager(this)?.DragService.StartNativeDragging(Position);
            BeginMoveDrag(e);
        }
        public void StartNativeResizing(WindowEdge edge, PointerPressedEventArgs e) {
            BeginResizeDrag(edge, e);
            // Reported right after BeginResizeDrag returns, with the Position the window has at
            // that moment.
            DockManager.GetDockManager(this)?.DragService.OnCompleteNativeSizing(Position);
        }
        public void UpdateFloatLocation(PixelPoint floatLocation) => Position = floatLocation;
        public void ShowWithBounds(Window owner) {
            // With no group or no dock manager the window is always owned; a document-root group
            // follows OwnsFloatingDocuments, any other group OwnsFloatingDockPanes.
            bool ShouldSetOwner() {
                if(floatGroup == null)
                    return true;
                var dockManager = DockManager.GetDockManager(this);
                if(dockManager == null)
                    return true;
                if(!floatGroup.IsDocumentRoot)
                    return dockManager.OwnsFloatingDockPanes;
                return dockManager.OwnsFloatingDocuments;
            }
            // Subscribed before Show so the group's stored size, location and window state are
            // applied before the window first appears.
            SubscribeFloatSize();
            SubscribeFloatPosition();
            UpdateWindowState();
            if(owner != null && ShouldSetOwner())
                Show(owner);
            else Show();
        }
        internal void RequestClose() {
            if(IsClosed) return;
            // Inside OnClosing's Close command the close is only recorded; OnClosing then leaves
            // the close uncancelled even if the command reports failure.
            if(closingLocker) {
                isCloseRequested = true;
                return;
            }
            // The locker makes OnClosing skip the Close command, so this close cannot be vetoed by
            // it.
            using(closeOnDetachFromVisualTreeLocker.Lock())
                Close();
        }
        void OnPointerReleased(RawPointerEventArgs e) {
            if(dragLocker) {
                dragLocker.Unlock();
                DockManager.GetDockManager(this)?.DragService.CompleteNativeDragging(lastPos ?? Position);
                lastPos = null;
            }
        }
        protected override void OnOpened(EventArgs e) {
            base.OnOpened(e);
            var dockManager = DockManager.GetDockManager(this);
            if(floatGroup != null) {
                // The previous registration is disposed so reopening does not register the group
                // as a layer twice.
                layerDisposable?.Dispose();
                layerDisposable = dockManager?.RegisterLayer(floatGroup);
            }
        }
        protected override void OnClosing(WindowClosingEventArgs e) {
            // Re-entrant closing while the Close command runs returns at once, leaving that inner
            // close uncancelled.
            if(closingLocker) return;
            base.OnClosing(e);
            // Only a user close that is not already cancelled and not started by RequestClose goes
            // through the Close command.
            if(!e.Cancel && e.CloseReason == WindowCloseReason.WindowClosing && !closeOnDetachFromVisualTreeLocker) {
                if(floatGroup != null) {
                    var dockManager = DockManager.GetDockManager(this);
                    if(dockManager != null) {
                        using(closingLocker.Lock())
                            e.Cancel = !dockManager.CommandService.Execute(floatGroup, DockManagerCommandType.Close, true) && !isCloseRequested;
                    }
                }
            }
        }
        protected override void OnClosed(EventArgs e) {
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
        /// <summary>
        /// Every event is passed on as processed; only a left-button-up is acted on here.
        /// </summary>
        EventPreProcessResult PreProcessMouseEvents(RawPointerEventArgs e) {
            if(e.GetEventType() == RawPointerEventType.LeftButtonUp)
                OnPointerReleased(e);
            return EventPreProcessResult.Processed;
        }
        private void HandleWindowStateChanged(AvaloniaPropertyChangedEventArgs e) {
            var (oldValue, newValue) = e.GetOldAndNewValue<WindowState>();
            if(oldValue == newValue)
                return;
            // Posted so the group is updated after the state change has been applied; when
            // returning to Normal the restored size and position become the group's float bounds.
            Post(() => {
                if(floatGroup != null) {
                    floatGroup.WindowState = WindowState;
                    if(newValue == WindowState.Normal) {
                        floatGroup.FloatWidth = Width;
                        floatGroup.FloatHeight = Height;
                        // Written under the locker so the FloatLocation subscription does not set
                        // Position back from this same value.
                        using(setFloatPositionLocker.Lock())
                            floatGroup.FloatLocation = Position;
                    }
                }
            });
        }
        void OnPositionChanged(object sender, Avalonia.Controls.PixelPointEventArgs e) {
            if(IsNativeDragging) {
                DockManager.GetDockManager(this)?.DragService.OnNativeDragging(e.Point);
                // Remembered so the release handler reports where the drag ended.
                lastPos = Position;
            }
            if(IsVisible) {
                Post(() => {
                    // Only Normal-state positions are stored, so a maximized or minimized position
                    // never becomes the float location.
                    if(floatGroup != null && WindowState == WindowState.Normal) {
                        using(setFloatPositionLocker.Lock())
                            floatGroup.FloatLocation = Position;
                    }
                });
            }
        }
        void OnHeightChanged() {
            if(IsVisible) {
                Post(() => {
                    // A maximized height is not stored, keeping the group's float height as the
                    // restored size.
                    if(floatGroup != null && WindowState == WindowState.Normal)
                        floatGroup.FloatHeight = Height;
                });
            }
        }
        void OnWidthChanged() {
            if(IsVisible) {
                Post(() => {
                    if(floatGroup != null && WindowState == WindowState.Normal)
                        floatGroup.FloatWidth = Width;
                });
            }
        }
        static void Post(Action action) => Avalonia.Threading.Dispatcher.UIThread.Post(action);
        void OnDockItemChanged(AvaloniaPropertyChangedEventArgs eventArgs) {
            // The old group is unhooked first so property changes from it no longer drive this
            // window.
            if(floatGroup != null)
                floatGroup.PropertyChanged -= OnFloatGroupPropertyChanged;
            floatGroup = eventArgs.NewValue as FloatGroup;
            if(floatGroup != null) {
                floatGroup.PropertyChanged += OnFloatGroupPropertyChanged;
                UpdateWindowChromeProperties();
            }
            // Size and position subscriptions are set up in ShowWithBounds, not here.
            SubscribeFloatGroup();
        }
        void OnFloatGroupPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if(e.Property == FloatGroup.WindowStateProperty)
                UpdateWindowState();
            else if(e.Property == FloatGroup.ShowSystemChromeProperty)
                UpdateWindowChromeProperties();
        }
        void OnDockManagerChanged(AvaloniaPropertyChangedEventArgs eventArgs) {
            showInTaskbarDisposable?.Dispose();
            var dockManager = eventArgs.GetNewValue<DockManager>();
            if(dockManager != null)
                showInTaskbarDisposable = Bind(ShowInTaskbarProperty, dockManager.GetObservable(DockManager.ShowFloatWindowsInTaskbarProperty));
        }
        void SubscribeFloatPosition() {
            floatLocationDisposable?.Dispose();
            if(floatGroup != null)
                floatLocationDisposable = floatGroup.GetObservable(FloatGroup.FloatLocationProperty).Subscribe(v => {
                    // Skipped when the change came from this window writing FloatLocation.
                    if(!setFloatPositionLocker)
                        Position = v;
                });
        }
        void SubscribeFloatSize() {
            floatWidthDisposable?.Dispose();
            floatHeightDisposable?.Dispose();
            if(floatGroup != null) {
                // Width and Height are set directly each time the group's float size changes.
                floatWidthDisposable = floatGroup.GetObservable(FloatGroup.FloatWidthProperty).Subscribe(v => Width = v);
                floatHeightDisposable = floatGroup.GetObservable(FloatGroup.FloatHeightProperty).Subscribe(v => Height = v);
            }
        }
        void UpdateWindowChromeProperties() {
            if(floatGroup == null)
                return;
            if(floatGroup.ShowSystemChrome) {
                // System chrome uses full decorations with no client-area extension; otherwise the
                // borderless mixin's defaults apply.
                WindowDecorations = WindowDecorations.Full;
                ExtendClientAreaToDecorationsHint = false;
            }
            else {
                WindowDecorations = BorderlessWindowMixin.GetDefaultSystemDecorations();
                ExtendClientAreaToDecorationsHint = BorderlessWindowMixin.GetDefaultExtendClientAreaToDecorationsHint();
            }
        }
        void UpdateWindowState() {
            if(floatGroup == null)
                return;
            WindowState = floatGroup.WindowState;
        }
        void OnActivated(object sender, EventArgs e) {
            // The activation time is kept, and the dock manager is asked to update its drag layer
            // order.
            LastActivationDateTime = DateTime.Now;
            DockManager.GetDockManager(this)?.UpdateDragLayerOrder();
        }
        void SubscribeFloatGroup() {
            floatGroupDisposable?.Dispose();
            if(floatGroup == null) return;
            // Title is WindowTitle, or the header's text when WindowTitle is null; for example a
            // null WindowTitle and header "Tools" gives "Tools". Icon falls back the same way to
            // the glyph, and min and max size follow the group's actual limits.
            floatGroupDisposable = new System.Reactive.Disposables.CompositeDisposable(
                Bind(TitleProperty, floatGroup.GetObservable(FloatGroup.WindowTitleProperty).CombineLatest(floatGroup.GetObservable(FloatGroup.HeaderProperty), (title, header) => title ?? header?.ToString())),
                Bind(IconProperty, floatGroup.GetObservable(FloatGroup.WindowIconProperty).CombineLatest(floatGroup.GetObservable(FloatGroup.GlyphProperty), (icon, glyph) => icon ?? glyph.GetWindowIcon())),
                Bind(MinWidthProperty, floatGroup.GetObservable(DockItemBase.ActualMinWidthProperty)),
                Bind(MinHeightProperty, floatGroup.GetObservable(DockItemBase.ActualMinHeightProperty)),
                Bind(MaxWidthProperty, floatGroup.GetObservable(DockItemBase.ActualMaxWidthProperty)),
                Bind(MaxHeightProperty, floatGroup.GetObservable(DockItemBase.ActualMaxHeightProperty)));
        }
    }
}
