/*
 * Polar line view painted by ScatterLinePainter whose crosshair picks the point nearest by
 * distance, not by argument as PolarLineSeriesView does. Its crosshair mode stays the inherited
 * fixed Point.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class PolarScatterLineSeriesView : PolarLineSeriesViewBase
    {
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction,
            Series? series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) =>
            interaction.GetClosestByDistance(series, mapping, searchRadius, argument, value);

        protected internal override object GetSeriesInteractionKey() => "PolarScatterLineSeriesView";

        protected internal override SeriesViewPainter CreatePainter() => new ScatterLinePainter();
    }
}
