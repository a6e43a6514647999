/*
 * Drives resizing of docked panes from a pointer drag. Starting reads the resize hit-test type
 * attached to the pressed element: a floating source hands the drag to the float window's native
 * resize, while an auto-hidden source records its pane's bounds as a baseline. Each later move
 * resizes the auto-hide pane from that baseline by the drag offset, and a cancel passes a zero
 * offset against the same baseline.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

internal class ResizeDragProcessor : DragProcessorBase {
    Rect initialBounds;

    public ResizeDragProcessor(DockManager dockManager) : base(dockManager) { }

    public override DragOperation Operation => DragOperation.Resizing;

    private protected override void CancelDragOperationCore(DragContext dragContext) {
        ResizeCore(dragContext, new(0, 0));
    }

    /// <summary>
    /// StartDragOperationCore casts the source to AvaloniaObject without checking, so this test
    /// guards that cast.
    /// </summary>
    private protected override bool CanStartDragOperationCore(DragContext dragContext) {
        return dragContext.OriginalPressedEvent.Source is AvaloniaObject;
    }

    private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
        var ret = base.StartDragOperationCore(dragContext, screenPoint);
        if (ret) {
            var source = dragContext.OriginalPressedEvent.Source;
            var hitTest = DockPaneResizeControl.GetHitTestType((AvaloniaObject)source);
            var wnd = (source as Visual)?.GetVisualRoot();
            var dragSource = dragContext.DragSource;
            // Nothing happens unless the press landed inside a visual root on an element whose
            // resize hit-test type is not None.
            if (dragSource != null && wnd != null && hitTest != ResizeControlHitTestType.None) {
                if (dragSource.IsFloating) {
                    (wnd as FloatWindow)?.StartNativeResizing(hitTest.ToWindowEdge(), dragContext.OriginalPressedEvent);
                }
                if (dragSource.IsAutoHidden) {
                    if (source is Visual visual) {
                        var panel = visual.FindVisualParent<AutoHidePane>();
                        if (panel != null) {
                            initialBounds = panel.Bounds;
                            // Applies the offset at the start point straight away so the pane
                            // matches the pointer before the first move.
                            DoResize(dragContext, screenPoint);
                        }
                    }
                }
            }
        }
        return ret;
    }

    void DoResize(DragContext dragContext, PixelPoint screenPoint) {
        var initialPoint = dragContext.DragStartPosition;
        var visualRoot = ((Visual)dragContext.OriginalPressedEvent.Source).GetVisualRoot();
        var dpiScale = ((Layoutable)visualRoot).GetLayoutScale();
        // Screen pixels become layout units through the root's scale, e.g. a 30-pixel move at
        // scale 1.5 gives a 20-unit change.
        var newPoint = ((screenPoint - initialPoint)).ToPoint(dpiScale);
        ResizeCore(dragContext, newPoint);
    }

    private protected override void DoDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
        DoResize(dragContext, screenPoint);
    }

    void ResizeCore(DragContext dragContext, Point change) {
        // Only auto-hide drags resize here; floating windows are resized natively, so moves for
        // them change nothing.
        if (dragContext.DragSource is AutoHideDragLayer layer) {
            var pane = layer.Tray.Pane;
            if (pane != null)
                pane.Resize(initialBounds, change);
        }
    }
}
