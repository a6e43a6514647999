/*
 * Converts between internal, refined and screen coordinates inside Viewport. IsValid reports
 * whether the mapping can be used, and ScreenToRefined is the only reverse conversion.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IDrawingAreaMapping {
    bool IsValid { get; }
    Rect Viewport { get; }

    bool Contains(Point position);
    Point InternalToScreen(double x, double y);
    Point RefinedToScreen(double x, double y, bool round = false);
    Point ScreenToRefined(Point position, bool round = false);
}
