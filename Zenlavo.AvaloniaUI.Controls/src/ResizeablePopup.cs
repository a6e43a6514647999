/*
 * A popup whose size a grip can change while it is open. When it opens, it finds the PopupRoot
 * hosting its child and lets the owner constrain the starting size. LockPosition pins the popup's
 * corner opposite the grip to its current screen spot. UnlockPosition goes back to the popup's own
 * Placement, offsets, anchor and gravity. Both do nothing until a PopupRoot and a PlacementTarget
 * exist.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Internal;
using System;

namespace Zenlavo.AvaloniaUI.Controls {
    public class ResizeablePopup : Popup {
        public ResizeablePopup() {
            Opened += OnOpened;
        }
        private void OnOpened(object? sender, EventArgs e) {
            if(Child == null)
                return;
            // PopupRoot stays null when the child's visual root is not a PopupRoot, which also
            // turns the locking methods into no-ops.
            PopupRoot = Child.GetVisualRoot() as PopupRoot;
            if(Owner != null && PopupRoot != null)
            {
                Avalonia.Size orig = PopupRoot.Bounds.Size;
                Avalonia.Size newSize = Owner.ConstrainStartupSize(orig);
                if (newSize != orig)
                {
                    PopupRoot.Width = newSize.Width;
                    PopupRoot.Height = newSize.Height;
                    // Layout is forced at once so the new size takes effect without waiting for
                    // the next pass.
                    PopupRoot.UpdateLayout();
                }
            }
        }
        internal PopupRoot PopupRoot { get; private set; }
        /// <summary>
        /// Set from outside; while it is null, the starting size is left unchanged.
        /// </summary>
        internal IResizeablePopupOwner Owner { get; set; }
        internal void LockPosition(PopupContainerSizeGrip sizeGrip) {
            if(PopupRoot == null || PlacementTarget == null)
                return;
            // PointToScreen gives device pixels, while the ConfigurePosition offset is in layout
            // units, so each difference is divided by this scale. Example: a 4 pixel gap at scale
            // 2 becomes an offset of 2.
            double layoutScale = LayoutHelper.GetLayoutScale(PlacementTarget);

            // Bottom-right grip: the popup's top-left corner stays fixed, measured against the
            // target's bottom-left and anchored by the popup's top-left.
            if (sizeGrip.Location == PopupContainerSizeGripLocation.BottomRight)
            {
                var localPoint = new Avalonia.Point(0, 0);
                var point = PopupRoot.PointToScreen(localPoint);
                var point2 = PlacementTarget.PointToScreen(new Avalonia.Point(0, PlacementTarget.Bounds.Height));
                var diff = point - point2;

                // Gravity None with only the ResizeX and ResizeY adjustments means the positioner
                // may resize the popup to fit, but is not asked to flip or slide it.
                PopupRoot.ConfigurePosition(PlacementTarget, PlacementMode.BottomEdgeAlignedLeft,
                    new Avalonia.Point(diff.X / layoutScale, diff.Y / layoutScale), PopupAnchor.TopLeft, PopupGravity.None,
                        PopupPositionerConstraintAdjustment.ResizeX | PopupPositionerConstraintAdjustment.ResizeY);
            }
            else if (sizeGrip.Location == PopupContainerSizeGripLocation.TopRight) {
                // Top-right grip: the popup's bottom-left corner stays fixed, measured against the
                // target's top-left and anchored by the popup's bottom-left.
                var point = PopupRoot.PointToScreen(new Avalonia.Point(0, PopupRoot.Bounds.Height));
                var point2 = PlacementTarget.PointToScreen(new Avalonia.Point(0,0));
                var diff = point - point2;

                PopupRoot.ConfigurePosition(PlacementTarget, PlacementMode.TopEdgeAlignedLeft,
                    new Avalonia.Point(diff.X / layoutScale, diff.Y / layoutScale), PopupAnchor.BottomLeft, PopupGravity.None,
                        PopupPositionerConstraintAdjustment.ResizeX | PopupPositionerConstraintAdjustment.ResizeY);
            }
            else if (sizeGrip.Location == PopupContainerSizeGripLocation.BottomLeft) {
                // Bottom-left grip: the popup's top-right corner stays fixed, measured against the
                // target's bottom-right.
                var a = PopupRoot.PointToScreen(new Avalonia.Point(PopupRoot.Bounds.Width, 0));
                var b = PlacementTarget.PointToScreen(new Avalonia.Point(PlacementTarget.Bounds.Width, PlacementTarget.Bounds.Height));
                var diff = a - b;

                PopupRoot.ConfigurePosition(PlacementTarget, PlacementMode.BottomEdgeAlignedRight,
                    new Avalonia.Point(diff.X / layoutScale, diff.Y / layoutScale), PopupAnchor.TopRight, PopupGravity.None,
                        PopupPositionerConstraintAdjustment.ResizeX | PopupPositionerConstraintAdjustment.ResizeY);
            }
            else if (sizeGrip.Location == PopupContainerSizeGripLocation.TopLeft)
            {
                // Top-left grip: the popup's bottom-right corner stays fixed, measured against the
                // target's top-right.
                var a = PopupRoot.PointToScreen(new Avalonia.Point(PopupRoot.Bounds.Width, PopupRoot.Bounds.Height));
                var b = PlacementTarget.PointToScreen(new Avalonia.Point(PlacementTarget.Bounds.Width, 0));
                var diff = a - b;

                PopupRoot.ConfigurePosition(PlacementTarget, PlacementMode.TopEdgeAlignedRight,
                    new Avalonia.Point(diff.X/ layoutScale, diff.Y / layoutScale), PopupAnchor.BottomRight, PopupGravity.None,
                        PopupPositionerConstraintAdjustment.ResizeX | PopupPositionerConstraintAdjustment.ResizeY);
            }
        }
        internal void UnlockPosition() {
            if(PopupRoot == null || PlacementTarget == null)
                return;
            // All constraint adjustments are allowed again, unlike the resize-only set used while
            // locked.
            PopupRoot.ConfigurePosition(PlacementTarget, Placement, new Avalonia.Point(HorizontalOffset, VerticalOffset), PlacementAnchor, PlacementGravity, PopupPositionerConstraintAdjustment.All);
        }
    }
}
