/*
 * Drives resize drags started from a resize control in the docking UI. On start it reads the
 * hit-test type from the pressed element. A floating source hands the drag to the float window's
 * native resizing, while an auto-hidden source records its auto-hide pane's bounds. Each move
 * converts the screen offset from the drag start into layout units and resizes the pane relative
 * to those recorded bounds, and cancelling applies a zero change to them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

internal class ResizeDragProcessor(DockManager dockManager) : DragProcessorBase(dockManager) {
	/// <summary>
	/// Pane bounds captured at drag start; every resize step is applied to these with the total
	/// offset, not added on top of the previous step.
	/// </summary>
	private Rect initialBounds;

	public override DragOperation Operation => DragOperation.Resizing;

	private protected override void CancelDragOperationCore(DragContext dragContext) {
		ResizeCore(dragContext, default);
	}

	/// <summary>
	/// Requires only that the pressed source is an AvaloniaObject, because the hit-test type is
	/// read from it.
	/// </summary>
	private protected override bool CanStartDragOperationCore(DragContext dragContext) {
		var origin = dragContext.OriginalPressedEvent.Source;
		return origin is AvaloniaObject;
	}

	private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
		var result = base.StartDragOperationCore(dragContext, screenPoint);

		if (result) {
			var origin = dragContext.OriginalPressedEvent.Source;
			var type = DockPaneResizeControl.GetHitTestType((AvaloniaObject)origin!);
			var renderRoot = (origin as Visual)?.GetVisualRoot();

			var dragSource = dragContext.DragSource;
			if (dragSource is not null && renderRoot is not null && type != ResizeControlHitTestType.None) {
				if (dragSource.IsFloating) {
					(renderRoot as FloatWindow)?.StartNativeResizing(type.ToWindowEdge(), dragContext.OriginalPressedEvent);
				}
				// Calling DoResize here applies any offset already present at start, so the pane
				// follows the pointer before the first move event.
				if (dragSource.IsAutoHidden && origin is Visual v) {
					var autoHidePane = VisualTreeHelper.FindVisualParent<AutoHidePane>(v);
					if (autoHidePane is not null && autoHidePane is Visual visual) {
						initialBounds = visual.Bounds;
						DoResize(dragContext, screenPoint);
					}
				}
			}
		}

		return result;
	}

	private protected override void DoDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
		DoResize(dragContext, screenPoint);
	}

	private void DoResize(DragContext dragContext, PixelPoint screenPoint) {
		var start = dragContext.DragStartPosition;
		var visual = dragContext.OriginalPressedEvent.Source as Visual;
		var renderRoot = visual?.GetVisualRoot();
		// Screen pixels are divided by the root's layout scale; e.g. a 30-pixel move at scale 1.5
		// becomes 20 layout units.
		var scale = LayoutHelper.GetLayoutScale((Layoutable)renderRoot!);

		var delta = (screenPoint - start).ToPoint(scale);

		ResizeCore(dragContext, delta);
	}

	private void ResizeCore(DragContext dragContext, Point change) {
		// Only auto-hide drag layers are resized here; floating sources are resized natively by
		// their window.
		if (dragContext.DragSource is AutoHideDragLayer autoHideDragLayer) {
			var pane = autoHideDragLayer.Tray.Pane;
			var size = change;

			pane?.Resize(initialBounds, size);
		}
	}
}
