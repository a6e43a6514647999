/*
 * Chooses whether the crosshair uses data points directly or interpolates between them.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum CrosshairSeriesMode {
    Point,
    Interpolate
}
