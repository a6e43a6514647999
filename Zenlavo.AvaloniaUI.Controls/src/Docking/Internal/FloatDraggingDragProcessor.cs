/*
 * Moves a floating window with the pointer and previews where it would dock. Start rebases the
 * window under the pointer and records its position. Each move repositions the window, finds the
 * top-most other layer under the pointer, and shows the overlay of dock widgets over it.
 * Completion docks through the widget under the pointer, while cancel puts the window back. The
 * overlay helper and the previously targeted layer are kept between calls and reset by
 * ClearDragState.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Rendering;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

class FloatDraggingDragProcessor(DockManager dockManager) : DragProcessorBase(dockManager)
{
	/// <summary>
	/// Owns the overlay window of dock widgets and the target indicator for the whole life of this
	/// processor; it is hidden between drags and closed on detach.
	/// </summary>
	readonly OverlayWindowHelper overlayHelper = new OverlayWindowHelper(dockManager);
	/// <summary>
	/// Window position captured at start, used by cancel to put the window back.
	/// </summary>
	PixelPoint originalWindowPosition;
	/// <summary>
	/// Layer targeted by the previous move; when the target changes, the overlay shown for the old
	/// layer is hidden.
	/// </summary>
	IDragLayer? prevLowerLayer;
	public override DragOperation Operation
		=> DragOperation.FloatDragging;
	/// <summary>
	/// Subclasses return false when something else moves the window, which turns off both the
	/// per-move repositioning and the restore on cancel.
	/// </summary>
	protected virtual bool ShouldUpdateWindowPosition
		=> true;
	private protected override void OnDetachedCore()
	{
		CloseOverlayWindow();
	}
	private protected override bool CanStartDragOperationCore(DragContext dragContext)
	{
		DockItemBase? item = dragContext.DragItem;
		// Float dragging applies to the root of a floating group, or to a floating item that is
		// its group's last visible tab, so that dragging it moves the whole window.
		return item != null ?
			item.IsFloatingRoot() || (item.IsFloating() && DockOperationHelper.IsLastVisibleTab(item)) :
			base.CanStartDragOperationCore(dragContext);
	}
	private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint)
	{
		this.DockManager.RaiseStartFloatDragging(dragContext.DragItem);
		return StartFloatDragging(dragContext, screenPoint);
	}
	bool StartFloatDragging(DragContext dragContext, PixelPoint screenPoint)
	{
		if(dragContext.DragItem.GetVisualRoot() is not FloatWindow dragWindow)
			return false;
		if(OperatingSystem.IsLinux()) {
			(dragContext.DragSource?.Root.GetVisualRoot() as Window)?.Activate();
		}
		// A maximized window is set back to normal first, so the position computed below can take
		// effect.
		if(dragWindow.WindowState == WindowState.Maximized) {
			dragWindow.WindowState = WindowState.Normal;
		}
		PixelPoint startPosition = dragContext.DragStartPosition;
		// The window is shifted by the pointer's travel since the press. For example, a root at
		// (100,50) pressed at (120,60) and now at (300,70) gives (280,60). A restarted drag starts
		// from the item's last position instead of its root position.
		PixelPoint windowPosition = (dragContext.IsRestarted ? dragContext.DragItemPosition : dragContext.DragItemRootPosition) + (screenPoint - startPosition);
		// If the pointer lies right of the window, the window is pulled so the pointer sits 40 px
		// inside its right edge: with a width of 150, a pointer at X=300 and a window X of 140,
		// the new X is 190.
		if(screenPoint.X > windowPosition.X + dragWindow.Width) {
			windowPosition = windowPosition.WithX((int)(screenPoint.X - dragWindow.Width + 40d));
		}
		// This offset is the distance from the window position to the drag source root's screen
		// origin. Subtracting it places that root, not the window's outer position, at the
		// computed point.
		PixelPoint rootOffset = dragContext.DragSource!.Root.PointToScreen(new Point(0, 0)) - dragWindow.Position;
		dragWindow.UpdateFloatLocation(new PixelPoint(windowPosition.X - rootOffset.X, windowPosition.Y - rootOffset.Y));
		originalWindowPosition = dragWindow.Position;
		// Both values are rebased here, so each move computes the position as DragItemPosition
		// plus the pointer travel from this new start point.
		dragContext.DragItemPosition = windowPosition;
		dragContext.DragStartPosition = screenPoint;
		return true;
	}
	private protected override void DoDragOperationCore(DragContext dragContext, PixelPoint screenPoint)
	{
		DoFloatDragging(dragContext, screenPoint);
	}
	void DoFloatDragging(DragContext dragContext, PixelPoint screenPoint)
	{
		if(dragContext.DragItem.GetVisualRoot() is FloatWindow dragWindow) {
			if(ShouldUpdateWindowPosition) {
				PixelPoint startPosition = dragContext.DragStartPosition;
				dragWindow.Position = dragContext.DragItemPosition + (screenPoint - startPosition);
			}
			UpdateDockWidgets(dragContext, screenPoint);
		}
	}
	void UpdateDockWidgets(DragContext dragContext, PixelPoint screenPoint)
	{
		// Floating layers come before docked, non-auto-hidden ones. They are then sorted by ZIndex
		// descending, and the stable sort keeps floating layers first among equal ZIndex values.
		var layers = DockManager.Layers
			.Where(x => x.IsFloating).Concat(
				   DockManager.Layers.Where(x => !x.IsFloating && !x.IsAutoHidden))
			.OrderByDescending(x => x.ZIndex);
		IDragLayer? targetLayer = null;
		foreach(IDragLayer layer in layers) {
			// The first layer in that order that accepts the point wins. The drag source is
			// skipped so the dragged window never targets itself.
			if(layer != dragContext.DragSource && layer.AcceptPoint(screenPoint)) {
				targetLayer = layer;
				break;
			}
		}
		if(targetLayer != null) {
			if(prevLowerLayer != targetLayer) {
				HideOverlayWindow();
			}
			prevLowerLayer = targetLayer;
			dragContext.DragTarget = targetLayer;
			DockHitResult hitResult = targetLayer.HitTestFirst(screenPoint);
			Control? targetHitResult = hitResult.Element as Control;
			// The dragging event gets the item actually hit, before a tab is widened to its tab
			// group below.
			DockItemBase? targetItem = FindActualTargetItem(targetHitResult);
			this.DockManager.RaiseFloatDragging(dragContext.DragItem, targetItem);
			if(targetItem != null) {
				// A tab inside a TabbedGroup is replaced by the group, so the dock widgets refer
				// to the whole tab group.
				if(targetItem.DockParent is TabbedGroup) {
					targetItem = targetItem.DockParent;
				}
				ShowOverlayWindow(hitResult.RootElement, (hitResult.RootElement.PointToScreen(new Point(0, 0)), hitResult.RootElement.Bounds.Size));
				UpdateDockWidgets(dragContext.DragItem, targetItem);
			}
			Control? testResult = overlayHelper.HitTestFirst(screenPoint) as Control;
			// A disabled widget, or no widget under the pointer, counts as None. In that case, and
			// also when there is no target item, the indicator bounds below come back as the
			// default value.
			DockWidgetHitTestType testType = testResult != null && testResult.IsEffectivelyEnabled ? DockWidgetLayer.GetHitTest(testResult) : DockWidgetHitTestType.None;
			overlayHelper.SetHitType(testType);
			var (position, size) = TargetIndicatorBoundsHelper.GetTargetIndicatorBounds(testType, targetItem);
			overlayHelper.SetTargetIndicatorBounds((position, size));
		} else {
			HideOverlayWindow();
		}
	}
	/// <summary>
	/// Resolves a hit control to an item of this dock manager. If the control belongs to a nested
	/// manager, the search moves to the nearest DockItemBase ancestor of that manager and tries
	/// again. It returns null when no manager or no such ancestor is found.
	/// </summary>
	DockItemBase? FindActualTargetItem(Control? targetHitResult)
	{
		if(targetHitResult == null)
			return null;
		var manager = DockManager.GetDockManager(targetHitResult);
		if(manager == null) {
			return null;
		}
		if(manager == this.DockManager) {
			return DockManager.GetDockItem(targetHitResult);
		}
		targetHitResult = manager.GetVisualAncestors().OfType<DockItemBase>().FirstOrDefault();
		return FindActualTargetItem(targetHitResult);
	}
	void UpdateDockWidgets(DockItemBase item, DockItemBase? target)
	{
		overlayHelper.Update(item, target);
	}
	void ShowOverlayWindow(Visual overlayTarget, (PixelPoint Position, Size Size) overlayBounds)
	{
		overlayHelper.ShowOverlayWindow(overlayTarget, overlayBounds);
	}
	void CloseOverlayWindow()
	{
		overlayHelper.CloseOverlayWindow();
	}
	void HideOverlayWindow()
	{
		overlayHelper.HideOverlayWindow();
	}
	/// <summary>
	/// Docks only when a target layer was recorded, the hit element resolves to an item, and an
	/// enabled widget with a type other than None lies under the pointer. The finally block clears
	/// state and raises the end event even after an early return or an exception.
	/// </summary>
	private protected override void CompleteDragOperationCore(DragContext dragContext, PixelPoint screenPoint)
	{
		try {
			if(dragContext.DragTarget == null)
				return;
			var hitResult = dragContext.DragTarget.HitTestFirst(screenPoint);
			Control? targetHitResult = hitResult.Element as Control;
			if(targetHitResult != null) {
				DockItemBase? targetItem = FindActualTargetItem(targetHitResult);
				if(targetItem != null) {
					Control? testResult = overlayHelper.HitTestFirst(screenPoint) as Control;
					if(testResult != null && testResult.IsEffectivelyEnabled) {
						DockWidgetHitTestType testType = DockWidgetLayer.GetHitTest(testResult);
						if(testType != DockWidgetHitTestType.None) {
							DockHelper.DockToHitType(DockManager, dragContext.DragItem, targetItem, testType);
						}
					}
				}
			}
		}
		finally {
			ClearDragState();
			DockManager.RaiseEndFloatDragging(dragContext.DragItem);
		}
	}
	private protected override void ClearDragState()
	{
		base.ClearDragState();
		HideOverlayWindow();
		// Forgetting the layer makes the first target of the next drag count as a change.
		prevLowerLayer = null;
	}
	private protected override void CancelDragOperationCore(DragContext dragContext)
	{
		if(ShouldUpdateWindowPosition)
			((FloatWindow)dragContext.DragItem.GetVisualRoot()!).UpdateFloatLocation(originalWindowPosition);
		DockManager.RaiseEndFloatDragging(dragContext.DragItem);
	}
	/// <summary>
	/// Computes the screen rectangle of the docking preview for a widget type and target item.
	/// </summary>
	static class TargetIndicatorBoundsHelper
	{
		public static (PixelPoint Position, Size Size) GetTargetIndicatorBounds(DockWidgetHitTestType hitType, DockItemBase? targetItem)
		{
			if(hitType != DockWidgetHitTestType.None && targetItem != null) {
				if(hitType.IsSide()) {
					return GetSideDockTargetBounds(hitType, targetItem);
				}
				else {
					return GetCenterDockTargetBounds(hitType, targetItem);
				}
			}
			return default;
		}
		static (PixelPoint Position, Size Size) GetCenterDockTargetBounds(DockWidgetHitTestType hitType, DockItemBase targetItem)
		{
			if(hitType == DockWidgetHitTestType.Center) {
				// A center hit previews the whole target item.
				return (targetItem.PointToScreen(new Point(0.0d, 0.0d)), targetItem.Bounds.Size);
			}
			else {
				if(targetItem.DockParent is TabbedGroup) {
					targetItem = targetItem.DockParent;
				}
				// Inside a document host, the group is the parent of the host for tab types, or of
				// the host root otherwise. Outside a host, it is the target's own parent.
				var group = targetItem.IsInDocumentHost() ?
						(hitType.IsTab() ? targetItem.GetDocumentHost() : targetItem.GetDocumentHostRoot())?.DockParent :
						targetItem.DockParent;
				if(group != null) {
					bool isHorizontal = hitType.ToDockType().ToOrientation() == Orientation.Horizontal;
					bool targetItemInGroup = isHorizontal == (group.Orientation == Orientation.Horizontal);
					int targetItemIndex = targetItemInGroup ? DockHelper.FindVisibleIndexInGroup(targetItem, group) : 0;
					// When the hit orientation matches the group, the group is split into its
					// visible items plus one slot. For example, 800 px with 3 items and a hit
					// after index 1 gives 4 slots of 200 px, and the indicator starts at 400. When
					// the orientations differ, the target is split in half.
					int targetElementCount = targetItemInGroup ? group.VisibleItems.Count + 1 : 2;
					int insertIndex = hitType.ToDockType().IsBefore() ? targetItemIndex : targetItemIndex + 1;
					double tabWidth = (isHorizontal ? group.Bounds.Width : group.Bounds.Height) / targetElementCount;
					double canvasPosition = tabWidth * insertIndex;
					DockItemBase targetElement = targetItemInGroup ? group : targetItem;
					var size = isHorizontal ? new Size(tabWidth, targetElement.Bounds.Height) : new Size(targetElement.Bounds.Width, tabWidth);
					var position = targetElement.PointToScreen(isHorizontal ? new Point(canvasPosition, 0) : new Point(0, canvasPosition));
					return (position, size);
				}
			}
			return default;
		}
		static (PixelPoint Position, Size Size) GetSideDockTargetBounds(DockWidgetHitTestType hitType, DockItemBase targetItem)
		{
			DockGroup? group = targetItem.GetRoot();
			if(group != null) {
				bool isHorizontal = hitType.ToDockType().ToOrientation() == Orientation.Horizontal;
				// The root group is split the same way. A horizontal hit on a vertical root uses 2
				// parts, and a horizontal hit on a horizontal root with 2 visible items uses 3.
				int pointsToDivideCount = isHorizontal == (group.Orientation == Orientation.Horizontal) ? group.VisibleItems.Count + 1 : 2;
				double tabWidth = isHorizontal ? group.Bounds.Size.Width / pointsToDivideCount : group.Bounds.Size.Width;
				double tabHeight = isHorizontal ? group.Bounds.Size.Height : group.Bounds.Size.Height / pointsToDivideCount;
				var size = new Size(tabWidth, tabHeight);
				Point tabPosition;
				if(hitType.ToDockType().IsBefore()) {
					tabPosition = group.Bounds.Position;
				}
				else {
					(group.Bounds.Size - size).Deconstruct(out double width, out double height);
					tabPosition = new Point(width, height);
				}
				return (group.PointToScreen(tabPosition), size);
			}
			return default;
		}
	}
}
