/*
 * Places a rectangle of a requested size inside given bounds, stretching or offsetting it on each
 * axis according to the horizontal and vertical alignment.
 */
using Avalonia;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    static class RectLayoutHelper {
        public static Rect LayoutRect(Rect bounds, Size size, HorizontalAlignment h, VerticalAlignment v) {
            // A matching size would land exactly on the bounds under any alignment, so the bounds
            // are returned as they are.
            if (size == bounds.Size)
                return bounds;
            double width = size.Width;
            double height = size.Height;
            // Stretch ignores the requested extent on that axis and uses the full bounds extent
            // instead.
            if (h == HorizontalAlignment.Stretch)
                width = bounds.Width;
            if (v == VerticalAlignment.Stretch)
                height = bounds.Height;
            double x = bounds.X;
            double y = bounds.Y;
            // For example, bounds X=10 and Width=100 with width 40 give x=40 when centred and x=70
            // for Right; Left keeps x=10. A size larger than the bounds gives a negative offset,
            // so the result spills outside.
            if (h == HorizontalAlignment.Center)
                x = bounds.X + (bounds.Width - width) / 2.0;
            else if (h == HorizontalAlignment.Right)
                x = bounds.Right - width;
            if (v == VerticalAlignment.Center)
                y = bounds.Y + (bounds.Height - height) / 2.0;
            else if (v == VerticalAlignment.Bottom)
                y = bounds.Bottom - height;
            return new Rect(x, y, width, height);
        }
    }
}
