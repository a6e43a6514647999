/*
 * Turns a docked item into a floating one when a drag begins. The start check rejects items that
 * cannot float. For a drag that began on a tab header, it also waits until the pointer has left
 * the container. Starting then floats the item, lets a group-style float group stand in as the
 * drag item, and points the drag source at that item's drag layer.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

class FloatDragProcessor(DockManager dockManager) : DragProcessorBase(dockManager)
{
	public override DragOperation Operation
		=> DragOperation.Float;
	private protected override bool CanStartDragOperationCore(DragContext dragContext)
	{
		DockItemBase? item = dragContext.DragItem;
		if(item != null) {
			if(!DockOperationHelper.CanFloat(item))
				return false;
			Control sender = dragContext.DragEventSource.Sender;
			if(sender.GetVisualRoot() != null &&
					dragContext.DragEventSource.HitTestType == DragSourceHitTestType.TabHeader) {
				Visual? visual = dragContext.DragEventSource.Container;
				if(visual != null) {
					// The current screen point is converted into the container's coordinates, and
					// the drag may start only once that point falls outside the container's
					// Bounds, so small moves inside the tab area do not float the item.
					Point point = visual.PointToClient(dragContext.Current);
					return !visual.Bounds.Contains(point);
				}
			}
			return true;
		}
		return base.CanStartDragOperationCore(dragContext);
	}
	private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint)
	{
		return DoFloat(dragContext);
	}
	bool DoFloat(DragContext dragContext)
	{
		if(this.DockManager.Float(dragContext.DragItem)) {
			// After a successful Float, the item's root is taken as a FloatGroup. With group
			// style, the whole group becomes the drag item, so the later drag steps act on the
			// group rather than on the single item.
			var group = (FloatGroup)dragContext.DragItem.GetRoot()!;
			if(group.GroupStyle == FloatGroupStyle.Group) {
				dragContext.DragItem = group;
			}
			var layer = this.DockManager.GetDragLayer(dragContext.DragItem);
			if(dragContext.DragSource != null) {
				dragContext.DragSource = layer;
				return true;
			}
		}
		// Reached both when Float fails and when there is no drag source, so each of these paths
		// clears the drag state and reports that the drag did not start.
		ClearDragState();
		return false;
	}
}
