/*
 * Draws a range area between two value series, Value1 and Value2. GetRenderData puts both sorted
 * lists into one render data. The back pass fills the strip from it, then draws each bound as its
 * own sorted line with its own color and thickness. All of this sits under the markers that the
 * front pass adds per bound when enabled, and the highlight pass marks one point on each bound.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;


public class RangeAreaPainter : SeriesViewPainter
{
    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is IRangeAreaSeriesView rangeAreaSeriesView) {
            renderer.FillSortedStrip(data, ColorUtils.WithTransparency(rangeAreaSeriesView.Color, rangeAreaSeriesView.Transparency));
            // Each bound line is rebuilt from the refined data, not taken from the two-list render
            // data, so it carries a single value list.
            var data2 = RenderData.CreateSortedXY(interaction, interaction.SeriesData[series].RefinedData, SeriesDataMemberType.Value1);
            renderer.DrawSortedLines(data2, rangeAreaSeriesView.Color1, rangeAreaSeriesView.Thickness1);
            var data3 = RenderData.CreateSortedXY(interaction, interaction.SeriesData[series].RefinedData, SeriesDataMemberType.Value2);
            renderer.DrawSortedLines(data3, rangeAreaSeriesView.Color2, rangeAreaSeriesView.Thickness2);
        }
    }

    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is IRangeAreaSeriesView rangeAreaSeriesView) {
            if (rangeAreaSeriesView.ShowMarkers1) {
                // Marker data follows user order, not sorted order.
                var markerData = RenderData.CreateUserXY(interaction.SeriesData[series].RefinedData, SeriesDataMemberType.Value1);
                MarkerPainter.DrawMarkers(renderer, markerData, rangeAreaSeriesView.Marker1Image, rangeAreaSeriesView.Marker1ImageCss, rangeAreaSeriesView.Color1, rangeAreaSeriesView.Marker1Size);
            }
            if (rangeAreaSeriesView.ShowMarkers2) {
                var markerData = RenderData.CreateUserXY(interaction.SeriesData[series].RefinedData, SeriesDataMemberType.Value2);
                MarkerPainter.DrawMarkers(renderer, markerData, rangeAreaSeriesView.Marker2Image, rangeAreaSeriesView.Marker2ImageCss, rangeAreaSeriesView.Color2, rangeAreaSeriesView.Marker2Size);
            }
        }
    }

    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        var intervals = interaction.GetSortedIntervals(data);
        var values = new List<IList<double>> { data.SortedData[SeriesDataMemberType.Value1], data.SortedData[SeriesDataMemberType.Value2] };
        return new RenderData(data.SortedData[SeriesDataMemberType.Argument], values, intervals, true);
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // Runs only when the highlight data holds exactly two value lists, one per bound.
        if (series.ActualView is IRangeAreaSeriesView view && data.Values.Count == 2) {
            var intervals = new List<(int, int)> { (0, 0) };

            {
                // Each bound gets a one-value render data with the single interval (0, 0). Since
                // RenderData requires every value list to match the argument count, the highlight
                // data must carry exactly one argument or the constructor throws.
                var markerData = new RenderData(data.Arguments, new List<IList<double>> { new List<double> { data.Values[0][0] } }, intervals, true);
                MarkerPainter.DrawHighlightedMarkers(renderer, markerData, view.Marker1Image, view.Marker1ImageCss, view.Color1, view.Marker1Size);
            }
            {
                var markerData = new RenderData(data.Arguments, new List<IList<double>> { new List<double> { data.Values[1][0] } }, intervals, true);
                MarkerPainter.DrawHighlightedMarkers(renderer, markerData, view.Marker2Image, view.Marker2ImageCss, view.Color2, view.Marker2Size);
            }
        }
    }
}
