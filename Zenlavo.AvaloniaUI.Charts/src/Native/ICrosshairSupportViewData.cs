/*
 * Crosshair cycle for a view: CalculateCrosshair builds CrosshairViewData from options and a
 * point, RenderCrosshair draws that data, and the Arrange methods lay out axis and series labels.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface ICrosshairSupportViewData {
    void ArrangeCrosshairLabels(CrosshairAxisLabelItem label);
    void ArrangeCrosshairSeriesLabels(CrosshairSeriesLabelItem label, int indent);
    void RenderCrosshair(IChartRenderer renderer, ICrosshairOptions options, CrosshairViewData data);
    void UpdateCrosshair(bool show, Point? position = null);
    bool InViewport(Point position);
    CrosshairViewData CalculateCrosshair(ICrosshairOptions options, Point position);
}
