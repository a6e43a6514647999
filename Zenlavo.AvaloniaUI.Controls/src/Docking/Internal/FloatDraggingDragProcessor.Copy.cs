/*
 * Moves a floating window with the pointer and offers docking targets while it moves. The start
 * step normalizes the window state, positions the window under the pointer and records the anchor
 * points. Each later move offsets the window from those anchors. It then finds the topmost other
 * layer under the pointer and drives the shared overlay helper, which shows dock widgets and a
 * target indicator. On completion, the overlay's hit type decides where the item docks. On cancel,
 * the window goes back to the position saved at start.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Layout;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Docking.DropTargets;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Drawing;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    class FloatDraggingDragProcessor : DragProcessorBase {
        /// <summary>
        /// One overlay helper per processor; it is shown, hidden and updated across many move
        /// events.
        /// </summary>
        readonly OverlayWindowHelper overlayHelper;
        /// <summary>
        /// Window position saved at drag start, used to restore the window on cancel.
        /// </summary>
        PixelPoint originalWindowPosition;
        /// <summary>
        /// Layer hit on the previous move; a change of layer hides the overlay before it is shown
        /// again.
        /// </summary>
        IDragLayer prevLowerLayer;

        public FloatDraggingDragProcessor(DockManager dockManager) : base(dockManager) {
            this.overlayHelper = new OverlayWindowHelper(dockManager);
        }

        public override DragOperation Operation => DragOperation.FloatDragging;
        /// <summary>
        /// Subclasses return false when something else moves the window; moves and cancel then
        /// leave the window position alone.
        /// </summary>
        protected virtual bool ShouldUpdateWindowPosition => true;

        private protected override void OnDetachedCore() {
            this.CloseOverlayWindow();
        }

        private protected override bool CanStartDragOperationCore(DragContext dragContext) {
            var item = dragContext.DragItem;
            if(item is not null)
                return item.IsFloatingRoot() || (item.IsFloating() && DockOperationHelper.IsLastVisibleTab(item));
            return base.CanStartDragOperationCore(dragContext);
        }

        private protected override bool StartDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
            this.DockManager.RaiseStartFloatDragging(dragContext.DragItem);
            return this.StartFloatDragging(dragContext, screenPoint);
        }


        private bool StartFloatDragging(DragContext dragContext, PixelPoint screenPoint) {
            if(dragContext.DragItem.GetVisualRoot() is not FloatWindow floatWindow)
                return false;
            if(OperatingSystem.IsLinux()) {
                (dragContext.DragSource?.Root?.GetVisualRoot() as Window)?.Activate();
            }
            // A maximized window is restored to Normal so it can be moved.
            if(floatWindow.WindowState == WindowState.Maximized) {
                floatWindow.WindowState = WindowState.Normal;
            }
            var originalFloatingPoint = dragContext.DragStartPosition;
            // The window is placed relative to the pointer. Example: start (100,100), pointer
            // (130,110), root position (50,40) gives (80,50). On a restarted drag the stored
            // DragItemPosition is used instead of the root position.
            var currentFloatingPoint = (dragContext.IsRestarted ? dragContext.DragItemPosition : dragContext.DragItemRootPosition) + (screenPoint - originalFloatingPoint);
            // If the pointer lies beyond the window's right edge, the window is moved so the
            // pointer sits 40 pixels inside it. Example: pointer X 300, width 200, X 80 gives
            // 300-200+40 = 140.
            if(screenPoint.X > currentFloatingPoint.X + floatWindow.Width) {
                currentFloatingPoint = currentFloatingPoint.WithX((int)(screenPoint.X - floatWindow.Width + 40));
            }
            // Corrects for the offset between the drag source root's screen origin and the
            // window's outer position, so the content, not the frame, lands at the computed point.
            var windowOffset = dragContext.DragSource.Root.PointToScreen(new Point()) - floatWindow.Position;
            floatWindow.UpdateFloatLocation(new PixelPoint(currentFloatingPoint.X - windowOffset.X, currentFloatingPoint.Y - windowOffset.Y));
            this.originalWindowPosition = floatWindow.Position;
            // These two values are the anchors: each move places the window at DragItemPosition
            // plus the pointer's travel from DragStartPosition.
            dragContext.DragItemPosition = currentFloatingPoint;
            dragContext.DragStartPosition = screenPoint;
            return true;
        }

        private protected override void DoDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
            this.DoFloatDragging(dragContext, screenPoint);
        }

        void DoFloatDragging(DragContext dragContext, PixelPoint screenPoint) {
            if(TopLevel.GetTopLevel(dragContext.DragItem) is FloatWindow floatWindow) {
                if(this.ShouldUpdateWindowPosition) {
                    var originalFloatingPoint = dragContext.DragStartPosition;
                    floatWindow.Position = dragContext.DragItemPosition + (screenPoint - originalFloatingPoint);
                }
                this.UpdateDockWidgets(dragContext, screenPoint);
            }
        }

        void UpdateDockWidgets(DragContext dragContext, PixelPoint screenPoint) {
            // Floating layers come first, then docked layers that are not auto-hidden, all sorted
            // by descending ZIndex. The sort is stable, so a floating layer wins a ZIndex tie. The
            // first layer other than the drag source that accepts the point is used.
            var layers = DockManager.Layers.Where(x => x.IsFloating).Concat(DockManager.Layers.Where(x => !x.IsFloating && !x.IsAutoHidden)).OrderByDescending(x => x.ZIndex);
            IDragLayer actualLayer = null;
            foreach(var layer in layers) {
                if(layer != dragContext.DragSource && layer.AcceptPoint(screenPoint)) {
                    actualLayer = layer;
                    break;
                }
            }
            if(actualLayer != null) {
                if(this.prevLowerLayer != actualLayer)
                    this.HideOverlayWindow();
                this.prevLowerLayer = actualLayer;
                dragContext.DragTarget = actualLayer;
                var hitResult = actualLayer.HitTestFirst(screenPoint);
                var targetHitResult = hitResult.Element as Control;
                var targetItem = this.FindActualTargetItem(targetHitResult);
                // The event fires even when no dock item is under the pointer, with a null target.
                this.DockManager.RaiseFloatDragging(dragContext.DragItem, targetItem);
                if(targetItem != null) {
                    // A target inside a tabbed group is widened to the group, so the widgets cover
                    // the whole tab stack.
                    if(targetItem.DockParent is TabbedGroup)
                        targetItem = targetItem.DockParent;
                    var overlayBounds = (hitResult.RootElement.PointToScreen(new Point()), hitResult.RootElement.Bounds.Size);
                    this.ShowOverlayWindow(hitResult.RootElement, overlayBounds);
                    this.UpdateDockWidgets(dragContext.DragItem, targetItem);
                }
                // The hit test runs even without a target; the indicator bounds then come back as
                // default.
                var hitType = overlayHelper.HitTest(screenPoint);
                this.overlayHelper.SetHitType(hitType);
                var indicatorBounds = TargetIndicatorBoundsHelper.GetTargetIndicatorBounds(hitType, targetItem);
                this.overlayHelper.SetTargetIndicatorBounds(indicatorBounds);
                return;
            }
            // With no layer under the pointer, the overlay is hidden but the previous layer stays
            // recorded.
            this.HideOverlayWindow();
        }

        DockItemBase FindActualTargetItem(Control targetHitResult) {
            if(targetHitResult == null)
                return null;
            var dockManager = DockManager.GetDockManager(targetHitResult);
            if(dockManager == null)
                return null;
            if(dockManager == this.DockManager)
                return DockManager.GetDockItem(targetHitResult);
            // The hit control belongs to a nested dock manager. The search climbs to the nearest
            // dock item above that manager and retries, until it reaches a control owned by this
            // manager or runs out of ancestors (null).
            var newTargetHitResult = dockManager.GetVisualAncestors().OfType<DockItemBase>().FirstOrDefault();
            return this.FindActualTargetItem(newTargetHitResult);
        }

        void UpdateDockWidgets(DockItemBase item, DockItemBase target) {
            this.overlayHelper.Update(item, target);
        }

        void ShowOverlayWindow(Visual overlayTarget, (PixelPoint Position, Size Size) overlayBounds) {
            this.overlayHelper.ShowOverlayWindow(overlayTarget, overlayBounds);
        }

        void CloseOverlayWindow() {
            this.overlayHelper.CloseOverlayWindow();
        }

        void HideOverlayWindow() {
            this.overlayHelper.HideOverlayWindow();
        }

        private protected override void CompleteDragOperationCore(DragContext dragContext, PixelPoint screenPoint) {
            try {
                if(dragContext.DragTarget == null)
                    return;
                // The target is hit-tested again at the release point instead of reusing the last
                // move's result.
                var hitResult = dragContext.DragTarget.HitTestFirst(screenPoint);
                var targetHitResult = hitResult.Element as Control;
                if(targetHitResult != null) {
                    var targetItem = this.FindActualTargetItem(targetHitResult);
                    if(targetItem != null) {
                        var hitType = this.overlayHelper.HitTest(screenPoint);
                        // Docking happens only when the pointer is over a dock widget. Otherwise
                        // the window just stays where it was dropped.
                        if(hitType != DockWidgetHitTestType.None) {
                            DockHelper.DockToHitType(this.DockManager, dragContext.DragItem, targetItem, hitType);
                        }
                    }
                }
            } finally {
                this.ClearDragState();
                this.DockManager.RaiseEndFloatDragging(dragContext.DragItem);
            }
        }

        private protected override void ClearDragState() {
            base.ClearDragState();
            this.HideOverlayWindow();
            this.prevLowerLayer = null;
        }
        
        private protected override void CancelDragOperationCore(DragContext dragContext) {
            // Cast assumes the item is still hosted in a FloatWindow.
            if(this.ShouldUpdateWindowPosition) {
                ((FloatWindow)TopLevel.GetTopLevel(dragContext.DragItem)).UpdateFloatLocation(this.originalWindowPosition);
            }
            this.DockManager.RaiseEndFloatDragging(dragContext.DragItem);
        }

        /// <summary>
        /// Computes the screen rectangle that previews where the item would land for a given hit
        /// type.
        /// </summary>
        static class TargetIndicatorBoundsHelper {
            public static (PixelPoint, Size) GetTargetIndicatorBounds(DockWidgetHitTestType hitType, DockItemBase targetItem) {
                if(hitType == DockWidgetHitTestType.None || targetItem == null)
                    return default;
                return hitType.IsSide()
                    ? GetSideDockTargetBounds(hitType, targetItem)
                    : GetCenterDockTargetBounds(hitType, targetItem);
            }

            static (PixelPoint Position, Size Size) GetCenterDockTargetBounds(DockWidgetHitTestType hitType, DockItemBase targetItem) {
                if(hitType == DockWidgetHitTestType.Center)
                    return (targetItem.PointToScreen(new Point()), targetItem.Bounds.Size);

                if(targetItem.DockParent is TabbedGroup)
                    targetItem = targetItem.DockParent;

                DockGroup targetGroup;
                if(targetItem.IsInDocumentHost()) {
                    // In a document host, tab hits measure against the nearest document host;
                    // other hits measure against the host root.
                    var documentHost = hitType.IsTab() ? targetItem.GetDocumentHost() : targetItem.GetDocumentHostRoot();
                    targetGroup = documentHost?.DockParent;
                } else {
                    targetGroup = targetItem.DockParent;
                }
                if(targetGroup != null) {
                    bool horizontal = hitType.ToDockType().ToOrientation() == Orientation.Horizontal;
                    bool similarOrientation = horizontal == (targetGroup.Orientation == Orientation.Horizontal);
                    // If the dock direction matches the group's orientation, the group is split
                    // into its visible items plus one new slot. Otherwise the item is split in
                    // two. Example: horizontal group 600 wide with 2 visible items, target at
                    // index 1, horizontal non-before hit: 3 slots, slot index 2, size 200,
                    // indicator at x 400, 200 wide, full height.
                    var tempTargetIndex = similarOrientation ? DockHelper.FindVisibleIndexInGroup(targetItem, targetGroup) : 0;
                    int targetItemsCount = similarOrientation ? targetGroup.VisibleItems.Count + 1 : 2;
                    int searchingItemIndex = hitType.ToDockType().IsBefore() ? tempTargetIndex : tempTargetIndex + 1;
                    var rectSize = (horizontal ? targetGroup.Bounds.Width : targetGroup.Bounds.Height) / targetItemsCount;
                    var location = rectSize * searchingItemIndex;
                    var actualTargetItem = similarOrientation ? targetGroup : targetItem;
                    var indicatorRect = (actualTargetItem.PointToScreen(new Point(horizontal ? location : 0.0, horizontal ? 0.0 : location)), new Size(horizontal ? rectSize : actualTargetItem.Bounds.Width, horizontal ? actualTargetItem.Bounds.Height : rectSize));
                    return indicatorRect;
                }
                return default;
            }

            static (PixelPoint, Size) GetSideDockTargetBounds(DockWidgetHitTestType hitType, DockItemBase targetItem) {
                var targetRoot = targetItem.GetRoot();
                if(targetRoot != null) {
                    var horizontal = hitType.ToDockType().ToOrientation() == Orientation.Horizontal;
                    // Side docking splits the whole root. Example: horizontal root 800 wide with 3
                    // visible items and a horizontal non-before hit gives 4 slots. The slot is 200
                    // wide at x 600 with full height, or at the root's Bounds.Position for a
                    // before hit.
                    var itemsCount = horizontal == (targetRoot.Orientation == Orientation.Horizontal) ? targetRoot.VisibleItems.Count + 1 : 2;

                    var width = horizontal ? targetRoot.Bounds.Size.Width / itemsCount : targetRoot.Bounds.Size.Width;
                    var height = horizontal ? targetRoot.Bounds.Size.Height : targetRoot.Bounds.Size.Height / itemsCount;

                    var position = hitType.ToDockType().IsBefore() ? targetRoot.Bounds.Position : new Point(targetRoot.Bounds.Size.Width - width, targetRoot.Bounds.Size.Height - height);
                    return (targetRoot.PointToScreen(position), new (width, height));
                }
                return default;
            }
        }
    }
}
