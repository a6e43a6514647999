/*
 * Read-only crosshair settings: which lines and labels to show, line thicknesses, colors, series
 * label indent and show delay, maximum pick distance, and how series labels are chosen and sorted.
 * Crosshair calculation and rendering take these options as input.
 */
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface ICrosshairOptions {
    bool ShowCrosshair { get; }
    bool ShowArgumentLine { get; }
    bool ShowValueLine { get; }
    bool ShowArgumentLabel { get; }
    bool ShowValueLabel { get; }
    int ArgumentLineThickness { get; }
    int ValueLineThickness { get; }
    int SeriesLabelIndent { get; }
    int SeriesLabelShowDelay { get; }
    int MaxPickDistance { get; }
    Color ArgumentColor { get; }
    Color ArgumentTextColor { get; }
    Color ValueColor { get; }
    Color ValueTextColor { get; }
    CrosshairSeriesLabelMode SeriesLabelMode { get; }
    CrosshairSeriesLabelItemSortMode SeriesLabelItemSortMode { get; }
}
