/*
 * A drag thumb that resizes the popup root it sits in. On attach it finds its enclosing Popup and
 * PopupRoot. During a drag each delta sets the root's Width and Height, clamped to the limits the
 * Owner supplies. Location decides which edges follow the pointer and which pseudo-class is set. A
 * drag start locks a ResizeablePopup's position and calls the Owner, and completion unlocks it and
 * reports the final size back. Owner is assigned by internal code; while it is null, dragging
 * resizes nothing.
 */
using System;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public class PopupContainerSizeGrip : Thumb {
        public static readonly DirectProperty<PopupContainerSizeGrip, PopupContainerSizeGripLocation> LocationProperty =
            AvaloniaProperty.RegisterDirect<PopupContainerSizeGrip, PopupContainerSizeGripLocation>(nameof(Location),
                (o) => o.Location, (o, v) => o.Location = v, PopupContainerSizeGripLocation.BottomRight,
                defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

        private PopupContainerSizeGripLocation location;

        public PopupContainerSizeGrip() {
            // The default BottomRight raises no property change, so its pseudo-class is set here;
            // UpdateClasses keeps it in step once Location is assigned.
            PseudoClasses.Set(":bottom-right", true);
        }

        /// <summary>
        /// True only between OnDragStarted and OnDragCompleted, and set after the base handler in
        /// both.
        /// </summary>
        public bool IsDragging { get; private set; }

        protected override void OnDragStarted(VectorEventArgs e) {
            // Falls back to the top level when the search at attach time found no PopupRoot.
            if(PopupRoot == null)
                PopupRoot = TopLevel.GetTopLevel(this) as PopupRoot;
            var popup = Popup as ResizeablePopup;
            if(popup != null) {
                // Takes the owner's minimum width, keeping the popup's own value if there is no
                // owner.
                popup.MinWidth = Owner?.PopupMinWidth ?? popup.MinWidth;
                popup.LockPosition(this);
            }
            Owner?.OnDragStarted();
            base.OnDragStarted(e);
            IsDragging = true;
        }

        protected override void OnDragCompleted(VectorEventArgs e) {
            base.OnDragCompleted(e);
            var popup = Popup as ResizeablePopup;
            if(popup != null)
                popup.UnlockPosition();
            // Width and Height stay NaN unless assigned, as OnDragDelta does, so the owner is told
            // a size only after one was set.
            if(PopupRoot != null && !double.IsNaN(PopupRoot.Width) && !double.IsNaN(PopupRoot.Height)) {
                Owner?.SetSize(PopupRoot.Width, PopupRoot.Height);
            }
            IsDragging = false;
        }

        protected override void OnDragDelta(VectorEventArgs e) {
            // Without an owner there are no size limits, so the delta is only passed to the base
            // class.
            if(Owner == null || PopupRoot == null) {
                base.OnDragDelta(e);
                return;
            }

            var root = PopupRoot;
            // Right-hand grips add the horizontal delta and left-hand ones subtract it: with
            // Bounds.Width 300, limits 100 to 500, X = +20 on BottomRight gives 320, and X = -20
            // on BottomLeft also gives 320. BottomCenter leaves the width alone.
            if(Location == PopupContainerSizeGripLocation.TopRight || Location == PopupContainerSizeGripLocation.BottomRight) {
                root.Width = Math.Max(Owner.PopupMinWidth, Math.Min(Owner.PopupMaxWidth, root.Bounds.Width + e.Vector.X));
            } else if(Location == PopupContainerSizeGripLocation.TopLeft || Location == PopupContainerSizeGripLocation.BottomLeft) {
                root.Width = Math.Max(Owner.PopupMinWidth, Math.Min(Owner.PopupMaxWidth, root.Bounds.Width - e.Vector.X));
            }

            // Bottom grips add the vertical delta; every other location, the top corners included,
            // subtracts it, so dragging a top grip upward makes the root taller.
            if(Location == PopupContainerSizeGripLocation.BottomLeft || Location == PopupContainerSizeGripLocation.BottomRight || Location == PopupContainerSizeGripLocation.BottomCenter) {
                root.Height = Math.Max(Owner.PopupMinHeight, Math.Min(Owner.PopupMaxHeight, root.Bounds.Height + e.Vector.Y));
            } else {
                root.Height = Math.Max(Owner.PopupMinHeight, Math.Min(Owner.PopupMaxHeight, root.Bounds.Height - e.Vector.Y));
            }
            base.OnDragDelta(e);
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // Both ancestors are looked up once per attach and reused for every drag.
            Popup = MxLayoutHelper.FindParent<Popup>(this);
            PopupRoot = MxLayoutHelper.FindParent<PopupRoot>(this);
        }

        Popup Popup { get; set; }
        PopupRoot PopupRoot { get; set; }
        /// <summary>
        /// Supplies the minimum and maximum sizes and receives the final size when a drag ends.
        /// </summary>
        internal IResizeablePopupOwner Owner { get; set; }

        public PopupContainerSizeGripLocation Location {
            get => location;
            set => SetAndRaise(LocationProperty, ref location, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == LocationProperty)
                UpdateClasses(change);
        }

        /// <summary>
        /// Sets exactly the pseudo-class matching the new location and clears the other four.
        /// </summary>
        void UpdateClasses(AvaloniaPropertyChangedEventArgs e) {
            var location = e.GetNewValue<PopupContainerSizeGripLocation>();
            PseudoClasses.Set(":bottom-center", location == PopupContainerSizeGripLocation.BottomCenter);
            PseudoClasses.Set(":bottom-right", location == PopupContainerSizeGripLocation.BottomRight);
            PseudoClasses.Set(":bottom-left", location == PopupContainerSizeGripLocation.BottomLeft);
            PseudoClasses.Set(":top-left", location == PopupContainerSizeGripLocation.TopLeft);
            PseudoClasses.Set(":top-right", location == PopupContainerSizeGripLocation.TopRight);
        }
        /// <summary>
        /// Maps the two inversion flags to a corner; BottomCenter is never chosen here.
        /// </summary>
        public void UpdateLocation(bool invertHorizontal, bool invertVertical) {
            if(invertVertical)
                Location = invertHorizontal ? PopupContainerSizeGripLocation.TopLeft : PopupContainerSizeGripLocation.TopRight;
            else
                Location = invertHorizontal ? PopupContainerSizeGripLocation.BottomLeft : PopupContainerSizeGripLocation.BottomRight;
        }
    }
}
