/*
 * Shows a column header in a floating popup that follows the pointer during a header drag. The
 * constructor registers the popup as a logical child of the data control. UpdatePosition moves the
 * popup and opens it. Dispose closes it, detaches it and deinitializes the header, so Dispose is
 * expected once the drag ends.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class ColumnHeaderDragElement : IDragElement, IDisposable {
        public ColumnHeaderDragElement(DataControlBase dataControl, ColumnHeaderControl header, Point? intialOffset) {
            DataControl = dataControl;          
            HeaderControl = header;
            Offset = intialOffset;
            // PlacementRect is sized from the header's Width and Height as they are at
            // construction time.
            Popup = new Popup() { Child = HeaderControl, Placement = PlacementMode.AnchorAndGravity, PlacementRect = new Rect(0, 0, HeaderControl.Width, HeaderControl.Height) };
            DataControl.AddLogicalChild(Popup);
        }

        protected DataControlBase DataControl { get; private set; }
        protected Popup Popup { get; }
        protected Point? Offset { get; }
        protected ColumnHeaderControl HeaderControl { get; }

        public void UpdatePosition(Point position) {          
            var newPosition = position;         
            // Subtracting the initial offset keeps the grab point under the pointer: position
            // (200,50) with offset (30,10) places the popup at (170,40).
            if (Offset != null)
                newPosition = new Point(newPosition.X - Offset.Value.X, newPosition.Y - Offset.Value.Y);
            Popup.HorizontalOffset = newPosition.X;
            Popup.VerticalOffset = newPosition.Y;
            Popup.IsOpen = true;
        }
        public void Dispose() {
            Popup.IsOpen = false;
            DataControl.RemoveLogicalChild(Popup);
            HeaderControl.DeInitialize();
        }
    }
}
