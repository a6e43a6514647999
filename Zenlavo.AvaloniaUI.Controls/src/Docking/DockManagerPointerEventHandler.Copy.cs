/*
 * Routes pointer and key input for one DockManager to its interaction and drag services. Raw
 * events arrive through MxEventPreProcessManager while the manager is attached. Press, release and
 * capture-lost events arrive from per-element notifiers registered through
 * RegisterDragEventSource. Most handlers hold pointerEventLocker so that IsInEvent is true while
 * they run, and the interaction service always sees an event before the drag service does. Raw
 * events that land on a popup's light-dismiss overlay are held back to the second subscribed
 * callback.
 */
using System;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class DockManagerPointerEventHandler : DockManagerServiceBase {
    /// <summary>
    /// Weakly holds the raw event deferred by PreProcessMouseEvents, and ProcessMouseEvents matches
    /// it by reference.
    /// </summary>
    WeakReference<RawPointerEventArgs>? pendingPointerEvent;
    readonly Locker pointerEventLocker = new Locker();
    /// <summary>
    /// When set, this value replaces the locker's state as the result of IsInEvent.
    /// </summary>
    internal bool? IsInEventOverride { get; set; }
    public bool IsInEvent => IsInEventOverride ?? pointerEventLocker;
    public DockManagerPointerEventHandler(DockManager dockManager) : base(dockManager) {
    }
    
    /// <summary>
    /// Returns an empty unsubscriber when source has no DockManagerEventSource. The notifier,
    /// whether supplied or default, belongs to the returned disposable, which unhooks it and
    /// disposes it.
    /// </summary>
    public IDisposable RegisterDragEventSource(InputElement source, IDockManagerDragEventNotifier? notifier = null) {
        if (DockManagerEventSource.GetSource(source) == null)
            return Unsubscriber.Empty;
        if (notifier == null)
            notifier = CreateNotifier(source);
        notifier.PointerPressed +=  OnDragSourcePointerPressed;
        notifier.PointerReleased +=  OnDragSourcePointerReleased;
        notifier.PointerCaptureLost += OnDragSourceOnPointerCaptureLost;
        return new Unsubscriber(() => {
            notifier.PointerPressed -= OnDragSourcePointerPressed;
            notifier.PointerReleased -= OnDragSourcePointerReleased;
            notifier.PointerCaptureLost -= OnDragSourceOnPointerCaptureLost;
            notifier.Dispose();
        });
    }
    public IDisposable RegisterContextMenu(InputElement source) {
        var dockSource = DockManagerEventSource.GetSource(source);
        if (dockSource == null)
            return Unsubscriber.Empty;
        // Registers against the event source's Sender rather than against the input element
        // itself.
        return DockManager.InteractionService.RegisterContextMenu(dockSource.Sender);
    }

    protected override void OnAttached() {
        base.OnAttached();
        MxEventPreProcessManager.Instance.SubscribePointerEvents(this, PreProcessMouseEvents, ProcessMouseEvents);
        MxEventPreProcessManager.Instance.SubscribeKeyEvents(this, PreProcessKeyEvents);
    }

    protected override void OnDetached() {
        base.OnDetached();
        MxEventPreProcessManager.Instance.UnsubscribePointerEvents(this);
        MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
    }

    EventPreProcessResult PreProcessMouseEvents(RawPointerEventArgs e) {
        var visual = e.GetVisualRoot()?.GetVisualAt(e.GetPoint().GetPosition());
        // An event landing on the overlay behind an open popup is not handled here. It is
        // remembered and handled in ProcessMouseEvents instead.
        if (visual != null && visual.GetType().FullName.Equals("Avalonia.Controls.Primitives.LightDismissOverlayLayer")) {
            pendingPointerEvent = new WeakReference<RawPointerEventArgs>(e);
            return EventPreProcessResult.None;
        }
        return ProcessMouseEventsCore(e);
    }
    EventPreProcessResult ProcessMouseEvents(RawPointerEventArgs e) {
        try {
            // Only the deferred event itself is processed. With nothing pending, or with a
            // different live event pending, the call does nothing.
            if(pendingPointerEvent is null || (pendingPointerEvent.TryGetTarget(out var target) && !ReferenceEquals(target, e)))
                return EventPreProcessResult.None;
            return ProcessMouseEventsCore(e);
        }
        finally {
            // Runs on every call, so a deferral never carries over to a later event and scheduled
            // input actions run after each one.
            pendingPointerEvent = null;
            DockManager.InputProcessScheduler.RunScheduledActions();
        }
    }

    EventPreProcessResult ProcessMouseEventsCore(RawPointerEventArgs e) {
        using(pointerEventLocker.Lock()) {
            // The drag service sees the event only when the interaction service returns false,
            // which its PreProcessMouseEvents always does.
            if(!DockManager.InteractionService.PreProcessMouseEvents(e))
                DockManager.DragService.PreProcessMouseEvents(e);
            return EventPreProcessResult.Processed;
        }
    }
    
    void OnDragSourcePointerPressed(object? sender, PointerPressedEventArgs e) {
        using(pointerEventLocker.Lock()) {
            // A true result means a double-click was handled, and then no drag is started.
            if(!DockManager.InteractionService.ProcessDragSourcePointerPressed(sender!, e))
                DockManager.DragService.ProcessDragSourcePointerPressed(sender!, e);
        }
    }
    void OnDragSourcePointerReleased(object? sender, PointerReleasedEventArgs e) {
        using(pointerEventLocker.Lock()) {
            DockManager.InteractionService.ProcessDragSourcePointerReleased(sender!, e);
        }
    }
    /// <summary>
    /// Goes straight to the drag service without taking the lock.
    /// </summary>
    void OnDragSourceOnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e) {
        DockManager.DragService.ProcessDragSourcePointerCaptureLost(sender!, e);
    }
    EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e) {
        using(pointerEventLocker.Lock()) {
            if(!DockManager.InteractionService.PreProcessKeyEvents(e))
                DockManager.DragService.PreProcessKeyEvents(e);
            return EventPreProcessResult.Processed;
        }
    }
    static IDockManagerDragEventNotifier CreateNotifier(InputElement source) {
        return new DefaultDockManagerDragEventNotifier(source);
    }
    /// <summary>
    /// Forwards the element's pointer events with their original sender, and Dispose unhooks them.
    /// </summary>
    sealed class DefaultDockManagerDragEventNotifier : IDockManagerDragEventNotifier
    {
        readonly InputElement source;
        public DefaultDockManagerDragEventNotifier(InputElement source) {
            this.source = source;
            this.source.PointerPressed += OnPointerPressed;
            this.source.PointerReleased += OnPointerReleased;            
            this.source.PointerCaptureLost += OnPointerCaptureLost;
        }
        public event EventHandler<PointerPressedEventArgs>? PointerPressed;
        public event EventHandler<PointerReleasedEventArgs>? PointerReleased;
        public event EventHandler<PointerCaptureLostEventArgs>? PointerCaptureLost;

        void OnPointerPressed(object? sender, PointerPressedEventArgs e) {
            PointerPressed?.Invoke(sender, e);
        }
        void OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
            PointerReleased?.Invoke(sender, e);
        }
        void OnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e) {
            PointerCaptureLost?.Invoke(sender, e);
        }

        public void Dispose() {
            source.PointerPressed -= OnPointerPressed;
            source.PointerReleased -= OnPointerReleased;
            source.PointerCaptureLost -= OnPointerCaptureLost;
        }
    }
}
