/*
 * Turns a left-button press on the owner's drag source into a drag once the pointer has moved far
 * enough, tracks the drop target under the pointer, and ends the drag with a drop on release or a
 * cancel on Escape or lost capture. Between handlers the controller keeps the press position and
 * the event args of the move that started the drag. A drag is in progress exactly while
 * DragElement is non-null. Drop targets are searched for in the external visual root first and
 * then in the owner's visual root, and the owner's empty-area target is the fallback.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
	public class DragAndDropController {
		/// <summary>
		/// The test is per axis, not diagonal: a move of 5 or more along X or Y starts a drag.
		/// </summary>
		private const double DragStartDistance = 5;
		/// <summary>
		/// Null means no qualifying press is pending, so no drag can start.
		/// </summary>
		Point? pointerPressedPosition;
		/// <summary>
		/// Kept so CancelDragOperation, which receives no pointer args of its own, can still
		/// release the pointer capture.
		/// </summary>
		PointerEventArgs? pointerPressedEventArgs;
		public DragAndDropController(ISupportDragAndDrop owner) {
			Owner = owner;
			SubscribeEvents();
		}
		public IDragElement? DragElement { get; private set; }
		public IDropTarget? DropTarget { get; private set; }
		protected bool IsDragging { get { return DragElement != null; } }
		protected Control DragSource { get { return Owner.DragSource; } }
		ISupportDragAndDrop Owner { get; set; }
		void SubscribeEvents() {
			// Passing true for handledEventsToo lets these handlers run even after child controls
			// have marked the events handled.
			DragSource.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Bubble, true);
			DragSource.AddHandler(InputElement.PointerMovedEvent, OnPointerMoved, RoutingStrategies.Bubble, true);
			DragSource.AddHandler(InputElement.PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Bubble, true);
			DragSource.AddHandler(InputElement.PointerCaptureLostEvent, OnPointerCaptureLost, RoutingStrategies.Bubble, true);
		}
		void OnPointerPressed(object? sender, PointerPressedEventArgs e) {
			// Any other press leaves the stored position as it was.
			if (e.GetCurrentPoint(null).Properties.IsLeftButtonPressed && Owner.CanStartDragOperation(e))
				pointerPressedPosition = e.GetCurrentPoint(DragSource).Position;
		}
		void OnPointerMoved(object? sender, PointerEventArgs e) {
			if (!IsDragging) {
				if (CanStartDragOperation(e.GetCurrentPoint(DragSource).Position))
					StartDragOperation(e);
			}
			// This is not an else branch, so the move that starts a drag is processed at once and
			// places the drag element and drop target on the first move.
			if (IsDragging)
				ProcessDragOperation(e);
		}
		void OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
			if (IsDragging)
				CompleteDragOperation(e);
			else pointerPressedPosition = null;
		}
		bool CanStartDragOperation(Point point) {
			if (!pointerPressedPosition.HasValue) return false;
			// Example: a press at (10,10) and a move to (13,15) give |dx|=3 and |dy|=5, so the
			// drag starts.
			return Math.Abs(point.X - pointerPressedPosition.Value.X) >= DragStartDistance ||
				Math.Abs(point.Y - pointerPressedPosition.Value.Y) >= DragStartDistance;
		}
		void StartDragOperation(PointerEventArgs e) {
			Owner.OnDragOperationStarted();
			pointerPressedEventArgs = e;
			// Capture keeps move and release events coming to the drag source after the pointer
			// leaves it.
			e.Pointer.Capture(DragSource);
			// The drag element is created at the press position, not at the current position.
			DragElement = Owner.CreateDragElement(pointerPressedPosition!.Value);
			SubscribeKeyPressed();
			e.Handled = true;
		}
		void SubscribeKeyPressed() {
			// Escape routed through either root cancels the drag; handled key events are included.
			Owner.VisualRoot?.AddHandler(InputElement.KeyDownEvent, OnKeyPressed, RoutingStrategies.Bubble, true);
			Owner.ExternalVisualRoot?.AddHandler(InputElement.KeyDownEvent, OnKeyPressed, RoutingStrategies.Bubble, true);
		}
		void UnsubscribeKeyPressed() {
			Owner.VisualRoot?.RemoveHandler(InputElement.KeyDownEvent, OnKeyPressed);
			Owner.ExternalVisualRoot?.RemoveHandler(InputElement.KeyDownEvent, OnKeyPressed);
		}
		void OnKeyPressed(object? sender, KeyEventArgs e) {
			if (IsDragging && e.Key == Key.Escape)
				CancelDragOperation();
		}
		void OnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e) {
			if (IsDragging)
				CancelDragOperation();
		}
		void ProcessDragOperation(PointerEventArgs e) {
			// This position is relative to the owner's root and is used both for hit testing and
			// for placing the drag element.
			Point position = e.GetCurrentPoint(Owner.VisualRoot).Position;
			UpdateDropTarget(position, e);
			DragElement?.UpdatePosition(position);
			// The target receives the position relative to its own root, not the owner's.
			DropTarget?.OnDragOver(DragSource, e.GetPosition(DropTarget?.VisualRoot));
			e.Handled = true;
		}
		void UpdateDropTarget(Point position, PointerEventArgs e) {
			IDropTarget? prevDropTarget = DropTarget;
			// The order sets priority: external root, then owner root, then empty area. Only the
			// target being left is notified; there is no enter call.
			DropTarget = GetExernalDropTargetByPoint(e) ?? GetDropTarget(Owner.VisualRoot, position) ?? Owner.EmptyAreaDropTarget;
			if (prevDropTarget != null && !Object.ReferenceEquals(prevDropTarget, DropTarget))
				prevDropTarget.OnDragLeave(DragSource);
		}
		IDropTarget? GetDropTarget(Control? visualRoot, Point position) {
			Visual? originalSource = HitTestFromRoot(visualRoot, position);
			return GetDropTargetCore(originalSource);
		}
		internal static Visual? HitTestFromRoot(Visual? visualRoot, Point position) {
			return visualRoot?.GetVisualAt(position, element => (element as InputElement)?.IsHitTestVisible == true);
		}
		IDropTarget? GetDropTargetCore(Visual? originalSource) {
			// An element qualifies only when the owner supports the drop target attached to it.
			Func<Visual, bool> predicate = element => Owner.IsSupportedDropTarget(DropTargetBase.GetDropTarget(element));
			return DropTargetBase.GetDropTarget(VisualTreeHelper.FindVisualParent(originalSource!, predicate));
		}
		void CompleteDragOperation(PointerReleasedEventArgs e) {
			UnsubscribeKeyPressed();
			ReleaseDragElement();
			// The drop runs after the drag element is disposed and before the owner is told the
			// drag is complete.
			DropTarget?.Drop(DragSource, e.GetPosition(DropTarget?.VisualRoot));
			DropTarget = null;
			Owner.OnDragOperationCompleted();
			pointerPressedPosition = null;
			pointerPressedEventArgs = null;
			e.Pointer.Capture(null);
			e.Handled = true;
		}
		void CancelDragOperation() {
			UnsubscribeKeyPressed();
			ReleaseDragElement();
			// On a cancel the current target gets OnDragLeave instead of Drop.
			DropTarget?.OnDragLeave(DragSource);
			DropTarget = null;
			Owner.OnDragOperationCompleted();
			pointerPressedEventArgs?.Pointer.Capture(null);
			pointerPressedPosition = null;
			pointerPressedEventArgs = null;
		}
		void ReleaseDragElement() {
			DragElement?.Dispose();
			DragElement = null;
		}
		IDropTarget? GetExernalDropTargetByPoint(PointerEventArgs e) {
			// Without an external root, only the owner's root is searched.
			if (Owner.ExternalVisualRoot == null) return null;
			return GetDropTarget(Owner.ExternalVisualRoot, e.GetCurrentPoint(Owner.ExternalVisualRoot).Position);
		}
	}
	public abstract class DropTargetBase : IDropTarget {
		public static readonly AttachedProperty<DropTargetBase> DropTargetProperty = AvaloniaProperty.RegisterAttached<DropTargetBase, Interactive, DropTargetBase>("DropTarget", null);
		public static void SetDropTarget(AvaloniaObject element, DropTargetBase target) {
			element?.SetValue(DropTargetProperty, target);
		}
		public static DropTargetBase? GetDropTarget(AvaloniaObject element) {
			return element?.GetValue(DropTargetProperty);
		}
		public abstract Visual VisualRoot { get; }
		public abstract void Drop(Control dragSource, Point position);
		public abstract void OnDragOver(Control dragSource, Point position);
		public abstract void OnDragLeave(Control dragSource);
		public abstract bool IsHidePosition(Point position);
	}
}
