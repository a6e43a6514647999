/*
 * Shared front and highlight drawing for line series whose subclasses only choose the render data:
 * the front pass draws lines through the render data plus optional markers, and the back pass
 * draws nothing.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;


public abstract class LinePainter : SeriesViewPainter
{
    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // nothing
    }

    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is ILineSeriesView lineSeries) {
            if (data.IsSorted)
                renderer.DrawSortedLines(data, lineSeries.Color, lineSeries.Thickness);
            else
                renderer.DrawNotSortedLines(data, lineSeries.Color, lineSeries.Thickness);
            if (lineSeries.ShowMarkers) {
                // Markers always come from the refined data in user order, not from the render
                // data, so points a subclass inserts, such as step corners, get no marker.
                var markerData = RenderData.CreateUserXY(interaction.SeriesData[series].RefinedData);
                MarkerPainter.DrawMarkers(renderer, markerData, lineSeries.MarkerImage, lineSeries.MarkerImageCss, lineSeries.Color, lineSeries.MarkerSize);
            }
        }
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is ILineSeriesView lineSeries)
            MarkerPainter.DrawHighlightedMarkers(renderer, data, lineSeries.MarkerImage, lineSeries.MarkerImageCss, lineSeries.Color, lineSeries.MarkerSize);
    }
}
