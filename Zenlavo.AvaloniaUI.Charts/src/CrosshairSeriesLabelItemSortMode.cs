/*
 * Chooses whether crosshair label items are ordered by series or by value.
 */
namespace Zenlavo.AvaloniaUI.Charts;

public enum CrosshairSeriesLabelItemSortMode {
    BySeries,
    ByValue
}
