/*
 * Drag processors are bound to a DockManager and each reports the DragOperation it handles. Every
 * public step forwards to a private protected virtual hook. By default a processor refuses to
 * start, a start succeeds, and every other step does nothing. The base class does not enforce any
 * order among the steps.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    abstract class DragProcessorBase {
        public DragProcessorBase(DockManager dockManager) {
            DockManager = dockManager;
        }

        protected DockManager DockManager { get; }
        public abstract DragOperation Operation { get; }

        public bool CanStartDragOperation(DragContext dragContext) => CanStartDragOperationCore(dragContext);
        public bool StartDragOperation(DragContext dragContext, PixelPoint screenPoint) => StartDragOperationCore(dragContext, screenPoint);
        public void DoDragOperation(DragContext dragContext, PixelPoint screenPoint) => DoDragOperationCore(dragContext, screenPoint);
        public void CompleteDragOperation(DragContext dragContext, PixelPoint screenPoint) => CompleteDragOperationCore(dragContext, screenPoint);
        /// <summary>
        /// Cancelling runs the subclass hook and then ClearDragState. Completing never calls
        /// ClearDragState, so a subclass must reset its own state on that path.
        /// </summary>
        public void CancelDragOperation(DragContext dragContext) {
            CancelDragOperationCore(dragContext);
            ClearDragState();
        }

        public void OnDetached() => OnDetachedCore();

        /// <summary>
        /// The default is false, so a processor that does not override this can never begin a drag.
        /// </summary>
        private protected virtual bool CanStartDragOperationCore(DragContext dragContext) => false;
        /// <summary>
        /// An override can return false to refuse a start even after CanStartDragOperation allowed
        /// it.
        /// </summary>
        private protected virtual bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint) => true;
        private protected virtual void DoDragOperationCore(DragContext dragContext, PixelPoint screenPoint) { }
        private protected virtual void CompleteDragOperationCore(DragContext context, PixelPoint screenPoint) { }
        private protected virtual void ClearDragState() { }
        private protected virtual void CancelDragOperationCore(DragContext dragContext) { }
        private protected virtual void OnDetachedCore() { }
    }
}
