/*
 * Shows a floating copy of a dragged element in a popup anchored to the data control's top-left
 * corner, and keeps it placed so the pointer stays over the same relative point where the element
 * was grabbed. Subclasses build the content, callers feed pointer positions through UpdatePosition
 * and toggle the tip, and Dispose closes the popup and detaches it.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {

    public abstract class DragElementBase {
        const string ColumnHeaderClass = ":columnHeader";

        public DragElementBase(DataControlBase dataControl, Control dragStartElement, Point intialOffset) {
            DataControl = dataControl;
            InitialOffset = intialOffset;
            InitialSize = dragStartElement.Bounds.Size;
            // The size of the source element's bounds is captured before this, so later scaling
            // can compare it with the popup content's own size.
            DragElementControl = new DragElementControl() { Content = CreateDragElementContent(dragStartElement) };
            ((IPseudoClasses)DragElementControl.Classes).Set(ColumnHeaderClass, IsColumnHeader);
            // The first layout pass gives the content a real desired size, so placement is
            // recomputed then; the handler unsubscribes itself, so this runs once.
            DragElementControl.LayoutUpdated += DragElementControl_LayoutUpdated;
            Popup = new Popup() {
                Child = DragElementControl,
                PlacementConstraintAdjustment = PopupPositionerConstraintAdjustment.None,
                Placement = PlacementMode.AnchorAndGravity,
                PlacementTarget = DataControl,
                PlacementAnchor = PopupAnchor.TopLeft,
                PlacementGravity = PopupGravity.BottomRight
            };
            // The popup joins the data control's logical tree here, and Dispose removes it again.
            this.DataControl.AddLogicalChild(Popup);
        }

        void DragElementControl_LayoutUpdated(object? sender, System.EventArgs e) {
            ((DragElementControl)sender!).LayoutUpdated -= DragElementControl_LayoutUpdated;
            UpdatePopupPosition();
        }

        protected DataControlBase DataControl { get; private set; }
        protected DragElementControl DragElementControl { get; private set; }
        protected abstract Control CreateDragElementContent(Control dragStartElement);
        public Popup Popup { get; }
        protected Point InitialOffset { get; }
        protected Size InitialSize { get; }
        protected Point Position { get; private set; }

        protected virtual bool IsColumnHeader => false;

        public void UpdatePosition(Point position) {
            Position = position;
            UpdatePopupPosition();
            // Offsets are set before opening, and each later call only moves the popup that is
            // already open.
            Popup.IsOpen = true;
        }

        public virtual void UpdateIsTipVisible(bool isEmpty) {
            DragElementControl.IsTipVisible = isEmpty;
        }

        void UpdatePopupPosition() {
            // Scales the grab offset to the popup's size, e.g. grabbed at X 30 of a 120-wide
            // element with a 160-wide popup gives round(0.25 × 160) = 40, before the shadow
            // margin, border and tip offsets are added.
            double mousePositionInElement = Math.Round((InitialOffset.X / InitialSize.Width) * DragElementControl.ActualDesiredSize.Width);
            mousePositionInElement += DragElementControl.BoxShadowMargin.Left + DragElementControl.BorderThickness.Left;
            mousePositionInElement += DragElementControl.TipOffsetX;
            Popup.HorizontalOffset = Position.X - mousePositionInElement;

            mousePositionInElement = Math.Round((InitialOffset.Y / InitialSize.Height) * DragElementControl.ActualDesiredSize.Height);
            mousePositionInElement += DragElementControl.BoxShadowMargin.Top + DragElementControl.BorderThickness.Top;
            mousePositionInElement += DragElementControl.TipOffsetY;
            Popup.VerticalOffset = Position.Y - mousePositionInElement;
        }

        public virtual void Dispose() {
            Popup.IsOpen = false;
            this.DataControl.RemoveLogicalChild(Popup);
            // After this the instance can't be reused, since the other methods use
            // DragElementControl.
            DragElementControl = null;
        }
    }

}
