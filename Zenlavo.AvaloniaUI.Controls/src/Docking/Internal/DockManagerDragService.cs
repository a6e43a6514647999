/*
 * Turns pointer and key input on dock items into drag operations: floating, native-window
 * floating, float dragging and resizing. A press on a draggable source creates a DragContext.
 * Later raw moves update its offset from the start point and, once a processor accepts the
 * context, forward every move to it. A left-button release or Escape completes or cancels the drag
 * and clears the shared context and processor fields. During a native window drag, screen
 * positions come from the OS cursor on Windows and are derived from the floating window's movement
 * elsewhere.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    class DockManagerDragService : DockManagerServiceBase {
        /// <summary>
        /// Sequential layout matches the two-int point that the Win32 GetCursorPos call writes
        /// into.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct PointInter {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Every caller of this import sits in a branch guarded by OperatingSystem.IsWindows().
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool GetCursorPos(out PointInter lpPoint);

        /// <summary>
        /// Null until movement past the start threshold selects a processor, so a non-null value
        /// means an operation is actually running.
        /// </summary>
        DragProcessorBase processor;
        /// <summary>
        /// Non-null from an accepted press until the drag is cleared, whether or not a processor
        /// has started yet.
        /// </summary>
        DragContext context;
        /// <summary>
        /// Decides where the release point comes from while the OS is moving a floating window.
        /// </summary>
        bool isNativeDragging;
        /// <summary>
        /// While true, PreProcessMouseEvents ignores every raw pointer event.
        /// </summary>
        internal bool SuppressMouseEvents { get; set; }

        readonly Dictionary<DragOperation, DragProcessorBase> processors =
            new Dictionary<DragOperation, DragProcessorBase>();

        public DockManagerDragService(DockManager dockManager) : base(dockManager) {
            InitializeProcessors();
        }

        internal bool IsDragging => context != null;

        /// <summary>
        /// Once a processor is active, every key is reported as handled, and Escape also cancels
        /// the drag; with no active processor, keys pass through.
        /// </summary>
        public bool PreProcessKeyEvents(RawKeyEventArgs e) {
            if (processor == null) {
                return false;
            }

            if (e.GetKey() == Key.Escape && context != null) {
                processor.CancelDragOperation(context);
                ClearDragState();
            }

            return true;
        }

        public bool ProcessDragSourcePointerPressed(object sender, PointerPressedEventArgs e) {
            return OnPointerPressed(sender, e);
        }

        /// <summary>
        /// A capture lost after the press but before any processor started drops the pending
        /// context; the event is never reported as handled.
        /// </summary>
        public bool ProcessDragSourcePointerCaptureLost(object sender, PointerCaptureLostEventArgs e) {
            if (context != null && processor == null) {
                ClearDragState();
            }

            return false;
        }

        /// <summary>
        /// Only left-button release and move are routed; all other raw pointer events return false.
        /// </summary>
        public bool PreProcessMouseEvents(RawPointerEventArgs rawPointerEventArgs) {
            if (SuppressMouseEvents)
                return false;
            switch (rawPointerEventArgs.GetEventType()) {
                case RawPointerEventType.LeftButtonUp:
                    return OnPointerReleased(rawPointerEventArgs);
                case RawPointerEventType.Move:
                    return OnPointerMoved(rawPointerEventArgs);
            }

            return false;
        }

        public void StartNativeDragging(PixelPoint floatWindowPosition) {
            isNativeDragging = true;
        }

        public void CompleteNativeDragging(PixelPoint floatWindowPosition) {
            isNativeDragging = false;
        }

        /// <summary>
        /// Completes with a default point rather than a cursor position, then resets all drag
        /// state.
        /// </summary>
        public void OnCompleteNativeSizing(PixelPoint floatWindowPosition) {
            processor?.CompleteDragOperation(context, default);
            ClearDragState();
        }

        /// <summary>
        /// Feeds the active processor cursor positions while the OS moves the floating window.
        /// </summary>
        public void OnNativeDragging(PixelPoint floatWindowPosition) {
            var position = GetCursorPos(floatWindowPosition);
            processor?.DoDragOperation(context, position);
        }

        protected override void OnDetached() {
            base.OnDetached();
            processors.Values.ForEach(x => x.OnDetached());
        }

        /// <summary>
        /// None, AutoHideTabHeader and HeadersPanel presses never start a drag; every other
        /// hit-test type can.
        /// </summary>
        bool CanStartDragging(DockManagerEventSource dragEventSource) {
            switch (dragEventSource.HitTestType) {
                case DragSourceHitTestType.None:
                case DragSourceHitTestType.AutoHideTabHeader:
                case DragSourceHitTestType.HeadersPanel:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null, leaving no drag pending, when there is no top level, no event source, a
        /// non-draggable hit type or no dock item behind the sender.
        /// </summary>
        DragContext CreateDragContext(AvaloniaObject aObject, PointerPressedEventArgs e) {
            var topLevel = TopLevel.GetTopLevel(e.Source as Visual);
            var eventSource = DockManagerEventSource.GetSource(aObject);
            if (topLevel == null || eventSource == null || !CanStartDragging(eventSource)) {
                return null;
            }
            var dragLayer = DockManager.GetDragLayer(e.Source);

            var mousePosition = e.GetPosition(topLevel);
            var dockItemSender = DockManager.GetDockItem(eventSource.Sender);
            if (dockItemSender == null) {
                return null;
            }

            // A press anywhere but a tab header drags the whole TabbedGroup that contains the
            // item, not just that tab.
            if (eventSource.HitTestType != DragSourceHitTestType.TabHeader && dockItemSender.DockParent is TabbedGroup)
                dockItemSender = dockItemSender.DockParent;

            // All positions are screen pixels: tab header and border presses record the pressed
            // element's origin, others record the dock item's origin, and the pointer is converted
            // from top-level coordinates.
            return new DragContext {
                DragSource = dragLayer,
                OriginalPressedEvent = e,
                DragItem = dockItemSender,
                DragItemPosition = (eventSource.HitTestType == DragSourceHitTestType.TabHeader ||
                                    eventSource.HitTestType == DragSourceHitTestType.Border) ?
                        eventSource.Sender.PointToScreen(default) :
                        dockItemSender.PointToScreen(default),
                DragItemRootPosition = topLevel.PointToScreen(default),

                DragStartPosition = topLevel.PointToScreen(mousePosition),
                DragEventSource = eventSource
            };
        }

        /// <summary>
        /// Only the left button starts a drag, and each accepted press replaces any earlier
        /// context.
        /// </summary>
        bool OnPointerPressed(object sender, PointerPressedEventArgs e) {
            if (!e.GetCurrentPoint(null).Properties.IsLeftButtonPressed || !(sender is AvaloniaObject aObject)) {
                return false;
            }

            context = CreateDragContext(aObject, e);
            return context != null;
        }

        bool OnPointerReleased(RawPointerEventArgs e) {
            if (context == null) {
                return false;
            }

            // On Windows during a native drag the OS cursor is used, because the OS owns the
            // window move; otherwise the event position is converted to screen through its visual
            // root.
            PixelPoint point = isNativeDragging && OperatingSystem.IsWindows() ? GetCursorPos() : e.GetVisualRoot().PointToScreen(e.GetPosition());
            processor?.CompleteDragOperation(context, point);
            ClearDragState();
            return true;
        }

        void ClearDragState() {
            // Capture is released only when the captured visual lies inside the pressed source, so
            // capture held by unrelated controls is left alone.
            var visual = context?.OriginalPressedEvent.Pointer.Captured as Visual;
            if (visual != null && context.DragEventSource.Sender.IsVisualAncestorOf(visual)) {
                context.OriginalPressedEvent.Pointer.Capture(null);
            }
            context = null;
            processor = null;
        }

        bool OnPointerMoved(RawPointerEventArgs e) {
            if (context == null) {
                return false;
            }
            PixelPoint point;
            if (e.GetVisualRoot() is { } v && v.IsVisible)
                point = v.PointToScreen(e.GetPosition());
            else point = context.DragStartPosition; // We are maybe on linux and could not retrieve correct position from e, so reuse start position

            // Example: start (100,100) and pointer (103,108) give Change (3,8).
            context.Change = point - context.DragStartPosition;
            context.Current = point;

            // Until some processor qualifies, moves are not consumed and selection is retried on
            // the next move.
            if (processor == null) {
                processor = GetDragProcessor(context);

                if (processor != null) {
                    // A processor that refuses to start discards the whole drag, so later moves do
                    // not retry.
                    if (!processor.StartDragOperation(context, point)) {
                        ClearDragState();
                        return false;
                    }

                    // A started Float operation is cancelled at once and selection runs again on
                    // the same context; whatever it returns is started with IsRestarted set. If
                    // nothing qualifies, the processor stays null and the next move retries.
                    if (processor != null && ShouldRestartOperation(processor.Operation)) {
                        processor.CancelDragOperation(context);
                        processor = GetDragProcessor(context);
                        if (processor != null) {
                            context.IsRestarted = true;
                            if (!processor.StartDragOperation(context, point)) {
                                ClearDragState();
                                return false;
                            }
                        }
                    }
                }
                else
                    return false;
            }
            else {
                // After start, every move goes straight to the processor with no further
                // selection.
                processor.DoDragOperation(context, point);
            }
            return true;
        }

        bool ShouldRestartOperation(DragOperation dragOperation) {
            return dragOperation == DragOperation.Float;
        }

        DragProcessorBase GetDragProcessorCore(DragOperation op) {
            if (!processors.TryGetValue(op, out DragProcessorBase val))
                return null;
            return val;
        }

        /// <summary>
        /// Float needs more than 5 pixels on either axis, while other operations start on any
        /// nonzero offset. Change (5,-4) cannot start Float, but (0,6) can. The processor's own
        /// CanStartDragOperation must also agree.
        /// </summary>
        DragProcessorBase GetDragProcessorCore(DragContext context, DragOperation op) {
            bool CanStartOperation() {
                int floatThreshold = op == DragOperation.Float ? 5 : 0;
                if (Math.Abs(context.Change.X) > floatThreshold)
                    return true;
                return Math.Abs(context.Change.Y) > floatThreshold;
            }
            var ret = GetDragProcessorCore(op);
            if (CanStartOperation() && ret != null && ret.CanStartDragOperation(context))
                return ret;
            return null;
        }

        /// <summary>
        /// Header and tab header presses try Float, then FloatNativeDragging, then FloatDragging;
        /// Border maps to Resizing. Hit types rejected by CanStartDragging never get a context, and
        /// any other value throws.
        /// </summary>
        DragProcessorBase GetDragProcessor(DragContext context) {
            DragProcessorBase ret = null;
            switch (context.DragEventSource.HitTestType) {
                case DragSourceHitTestType.TabHeader:
                case DragSourceHitTestType.Header:
                    ret = GetDragProcessorCore(context, DragOperation.Float);
                    if (ret == null) {
                        ret = GetDragProcessorCore(context, DragOperation.FloatNativeDragging);
                    }

                    if (ret != null) {
                        break;
                    }

                    ret = GetDragProcessorCore(context, DragOperation.FloatDragging);
                    break;
                case DragSourceHitTestType.Border:
                    ret = GetDragProcessorCore(context, DragOperation.Resizing);
                    break;
                case DragSourceHitTestType.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return ret;
        }

        /// <summary>
        /// One instance per operation, reused by every drag for the life of the service.
        /// </summary>
        void InitializeProcessors() {
            processors[DragOperation.Float] = new FloatDragProcessor(DockManager);
            processors[DragOperation.Resizing] = new ResizeDragProcessor(DockManager);
            processors[DragOperation.FloatDragging] = new FloatDraggingDragProcessor(DockManager);
            processors[DragOperation.FloatNativeDragging] = new FloatNativeDraggingDragProcessor(DockManager);
        }

        /// <summary>
        /// Off Windows, the cursor is taken as the start point moved by the floating window's
        /// offset from the item's original position. Example: item (200,50), window (260,80), start
        /// (210,60) give (270,90). With no context the result is (0,0).
        /// </summary>
        PixelPoint GetCursorPos(PixelPoint floatWindowPosition) {
            if (OperatingSystem.IsWindows()) {
                return GetCursorPos();
            }

            if (context != null) {
                var change = floatWindowPosition - context.DragItemPosition;
                return context.DragStartPosition + change;
            }
            return default;
        }

        static PixelPoint GetCursorPos() {
            GetCursorPos(out var p);
            return new PixelPoint(p.X, p.Y);
        }
    }

    /// <summary>
    /// Shared state for one press-to-release gesture, passed between the service and its
    /// processors.
    /// </summary>
    sealed class DragContext {
        public DockItemBase DragItem { get; set; }
        public IDragLayer DragSource { get; set; }
        public IDragLayer DragTarget { get; set; }

        public PointerPressedEventArgs OriginalPressedEvent { get; set; }
        public PixelPoint DragItemPosition { get; set; }
        public PixelPoint DragItemRootPosition { get; set; }

        public PixelPoint DragStartPosition { get; set; }
        public DockManagerEventSource DragEventSource { get; set; }

        /// <summary>
        /// Current minus DragStartPosition, recomputed on every move.
        /// </summary>
        public PixelPoint Change { get; set; }
        public PixelPoint Current { get; set; }
        /// <summary>
        /// Set when a processor was started again after the Float cancel-and-reselect step.
        /// </summary>
        public bool IsRestarted { get; set; }
    }
}
