/*
 * Turns a drag of a dock item into a float operation. It first decides whether the drag may start
 * floating the item. It then asks the dock manager to float the item and points the drag context
 * at the resulting float group and its drag layer, so later drag steps work on the new floating
 * window. If floating fails, or the context has no drag source, the drag state is cleared and the
 * start reports failure.
 */
using System.Linq;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Drawing;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    class FloatDragProcessor : DragProcessorBase {
        public FloatDragProcessor(DockManager dockManager) : base(dockManager) {
        }

        public override DragOperation Operation => DragOperation.Float;

        private protected override bool CanStartDragOperationCore(DragContext dragContext) {
            var item = dragContext.DragItem;
            if(item is not null) {
                if(!DockOperationHelper.CanFloat(item)) {
                    return false;
                }
                // A drag that begins on a tab header of a visual attached to a visual root floats
                // only once the pointer leaves the header container. The current screen point is
                // converted to container-client coordinates and tested against the container's
                // bounds, so small moves inside the tab strip do not tear the tab off.
                if(dragContext.DragEventSource.Sender.GetVisualRoot() != null && dragContext.DragEventSource.HitTestType == DragSourceHitTestType.TabHeader) {
                    var container = dragContext.DragEventSource.Container;
                    var current = dragContext.Current;
                    if(container is not null) {
                        var currentPoint = container.PointToClient(current);
                        return !container.Bounds.Contains(currentPoint);
                    }
                }
                // Other hit types, or a sender with no visual root, may float as soon as CanFloat
                // allows it.
                return true;
            }
            // With no drag item, the base class makes the decision.
            return base.CanStartDragOperationCore(dragContext);
        }

        private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
            return DoFloat(dragContext);
        }

        bool DoFloat(DragContext dragContext) {
            if(this.DockManager.Float(dragContext.DragItem)) {
                // After a successful Float, the item's root is expected to be a FloatGroup. In
                // Group style the whole group becomes the dragged item.
                var group = (FloatGroup)dragContext.DragItem.GetRoot();
                if(group.GroupStyle == FloatGroupStyle.Group)
                    dragContext.DragItem = group; // update DragItem because DragItem was changed;
                var layer = this.DockManager.GetDragLayer(dragContext.DragItem);
                // True is returned only when the context already has a drag source; otherwise
                // control falls through to ClearDragState and false.
                if(dragContext.DragSource != null) {
                    dragContext.DragSource = layer; // update DragSource because DragItem was changed;
                    return true;
                }
            }
            this.ClearDragState();
            return false;
        }
    }
}
