/*
 * Five choices for crosshair series labels, including None to show no labels.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum CrosshairSeriesLabelMode {
    None,
    ForNearestSeries,
    ForEachSeries,
    OneForAllSeries,
    Smart
}
