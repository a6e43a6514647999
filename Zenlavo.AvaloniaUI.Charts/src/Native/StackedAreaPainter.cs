/*
 * Draws one layer of a stacked area, taking its render data from the StackedSeriesInteraction
 * instead of the refined data it is given; the interaction must be of that type or the cast
 * throws. The back pass fills the layer, and the front pass draws its line and, optionally,
 * markers on the same stacked points.
 */
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class StackedAreaPainter : SeriesViewPainter
{
    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is IAreaSeriesView areaView)
            renderer.FillSortedStrip(data, ColorUtils.WithTransparency(areaView.Color, areaView.Transparency));
    }

    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is IAreaSeriesView areaView) {
            renderer.DrawSortedLines(data, areaView.Color, areaView.Thickness);
            if (areaView.ShowMarkers)
                MarkerPainter.DrawMarkers(renderer, data, areaView.MarkerImage, areaView.MarkerImageCss, areaView.Color, areaView.MarkerSize);
        }
    }

    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        return ((StackedSeriesInteraction)interaction).GetRenderData(series);
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // Needs a single value list; the one-point marker data requires the highlight data to hold
        // exactly one argument.
        if (series.ActualView is IAreaSeriesView areaView && data.Values.Count == 1) {
            var markerData = new RenderData(data.Arguments, new List<IList<double>> { new List<double> { data.Values[0][0] } }, new List<(int, int)> { (0, 0) }, true);
            MarkerPainter.DrawHighlightedMarkers(renderer, markerData, areaView.MarkerImage, areaView.MarkerImageCss, areaView.Color, areaView.MarkerSize);
        }
    }
}
