/*
 * Defines the template for drag processors. Each public method forwards to a private protected
 * virtual core method that subclasses override, and the DockManager given at construction is kept
 * for their use. By default a processor refuses to start, accepts a start if one is requested, and
 * does nothing while dragging, completing, cancelling or detaching.
 */
#nullable enable
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	internal abstract class DragProcessorBase {
		public abstract DragOperation Operation { get; }
		public DragProcessorBase(DockManager dockManager) {
			DockManager = dockManager;
		}
		protected DockManager DockManager { get; }
		public bool CanStartDragOperation(DragContext dragContext) => CanStartDragOperationCore(dragContext);
		public bool StartDragOperation(DragContext dragContext, PixelPoint screenPoint) => StartDragOperationCore(dragContext, screenPoint);
		public void DoDragOperation(DragContext dragContext, PixelPoint screenPoint) => DoDragOperationCore(dragContext, screenPoint);
		public void CompleteDragOperation(DragContext dragContext, PixelPoint screenPoint) => CompleteDragOperationCore(dragContext, screenPoint);
		/// <summary>
		/// Cancellation runs the subclass hook first and then ClearDragState; completion does not
		/// call ClearDragState here.
		/// </summary>
		public void CancelDragOperation(DragContext dragContext) {
			CancelDragOperationCore(dragContext);
			ClearDragState();
		}
		public void OnDetached() {
			OnDetachedCore();
		}
		/// <summary>
		/// Because this returns false by default, a subclass must override it to take part in a
		/// drag.
		/// </summary>
		private protected virtual bool CanStartDragOperationCore(DragContext dragContext) => false; 
		private protected virtual bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint) => true;
		private protected virtual void DoDragOperationCore(DragContext dragContext, PixelPoint screenPoint) { }
		private protected virtual void CompleteDragOperationCore(DragContext context, PixelPoint screenPoint) { }
		private protected virtual void ClearDragState() { }
		private protected virtual void CancelDragOperationCore(DragContext dragContext) { }
		private protected virtual void OnDetachedCore() { }
	}
}
