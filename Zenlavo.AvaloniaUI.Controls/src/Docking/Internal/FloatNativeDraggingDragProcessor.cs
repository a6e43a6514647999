/*
 * Float dragging in which the float window is moved by a native window drag. It is allowed only
 * when the dock manager enables native dragging, and once the base start succeeds, the original
 * press event goes to the window's StartNativeDragging. With ShouldUpdateWindowPosition false, the
 * base neither moves the window on each move nor restores it on cancel.
 */
using Avalonia;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

class FloatNativeDraggingDragProcessor(DockManager dockManager) : FloatDraggingDragProcessor(dockManager)
{
	public override DragOperation Operation
		=> DragOperation.FloatNativeDragging;
	protected override bool ShouldUpdateWindowPosition
		=> false;
	private protected override bool CanStartDragOperationCore(DragContext dragContext)
	{
		return DockManager.UseNativeDragging && base.CanStartDragOperationCore(dragContext);
	}
	private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint)
	{
		bool result = base.StartDragOperationCore(dragContext, screenPoint);
		if(result) {
			((FloatWindow)dragContext.DragItem.GetVisualRoot()!).StartNativeDragging(dragContext.OriginalPressedEvent);
		}
		return result;
	}
}
