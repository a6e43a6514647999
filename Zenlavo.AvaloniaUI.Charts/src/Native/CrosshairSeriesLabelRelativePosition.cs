/*
 * Four positions for a crosshair series label relative to its point.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public enum CrosshairSeriesLabelRelativePosition {
    Top,
    Bottom,
    TopRight,
    BottomRight
}
