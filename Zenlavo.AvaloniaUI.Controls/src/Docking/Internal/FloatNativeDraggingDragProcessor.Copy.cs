/*
 * Variant of float dragging that lets the platform move the window. It applies only when the dock
 * manager enables native dragging. It skips its own window positioning during moves and on cancel.
 * Once the base start succeeds, it passes the original pointer-press event to the float window's
 * StartNativeDragging.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Docking.DropTargets;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Drawing;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    class FloatNativeDraggingDragProcessor : FloatDraggingDragProcessor {
        public FloatNativeDraggingDragProcessor(DockManager dockManager) : base(dockManager) {
        }

        public override DragOperation Operation => DragOperation.FloatNativeDragging;
        /// <summary>
        /// With this false, DoFloatDragging only updates the dock widgets, and cancel does not
        /// restore the saved position.
        /// </summary>
        protected override bool ShouldUpdateWindowPosition => false;
        private protected override bool CanStartDragOperationCore(DragContext dragContext) {
            return this.DockManager.UseNativeDragging && base.CanStartDragOperationCore(dragContext);
        }

        private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
            var result = base.StartDragOperationCore(dragContext, screenPoint);
            // Native dragging begins only after the base has positioned the window and raised the
            // start event.
            if(result) {
                ((FloatWindow)TopLevel.GetTopLevel(dragContext.DragItem)).StartNativeDragging(dragContext.OriginalPressedEvent);
            }
            return result;
        }
    }
}
