/*
 * Builds a rectangle of the given size that ends at the origin, e.g. size 10×5 starts at (-10,
 * -5).
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public static class LayoutUtils {
        public static Rect GetInvisibleBounds(Size size) { return new Rect(new Point(-size.Width, -size.Height), size); }
        public static Rect GetInvisibleBounds(Rect rect) { return GetInvisibleBounds(rect.Size); }
    }
}
