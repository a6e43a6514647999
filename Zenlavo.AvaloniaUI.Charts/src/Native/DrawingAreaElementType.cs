/*
 * Lists the kinds of drawing-area elements, including crosshair labels for one series or all
 * series.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public enum DrawingAreaElementType {
    DrawingArea,
    HorizontalLabel,
    HorizontalBorderLabel,
    RotatedLabel,
    CrosshairSingleSeriesLabel,
    CrosshairAllSeriesLabel,
    Unknown
}
