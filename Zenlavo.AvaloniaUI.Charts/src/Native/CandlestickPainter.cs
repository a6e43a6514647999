/*
 * Draws candlestick series from sorted Open, High, Low and Close lists. GetRenderData packs them
 * in that fixed order. The front and highlight passes share RenderCandles, which draws a body
 * between open and close for each point in each interval, plus wick lines out to high and low. The
 * highlight pass differs only in lightened colors, and the back pass draws nothing.
 */
using Avalonia;
using Avalonia.Media;
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class CandlestickPainter : SeriesViewPainter
{
    /// <summary>
    /// Value indices follow GetRenderData: 0 open, 1 high, 2 low, 3 close. The mapping must be a
    /// CartesianDrawingAreaMapping or the cast throws; CandleWidth is in axis units and is
    /// converted to screen pixels here.
    /// </summary>
    static void RenderCandles(IChartRenderer renderer, RenderData data, CartesianCandlestickSeriesView view, bool highlight) {
        var width = ((CartesianDrawingAreaMapping)renderer.Mapping).GetScreenAxisXWidth(view.CandleWidth);
        using (renderer.DisableAntialiasing()) {
            foreach (var ii in data.Intervals) {
                for (int i = ii.start; i <= ii.end; i++) {
                    var color = view.GetPointColor(data.Values[0][i], data.Values[3][i]);
                    if (highlight)
                        color = GetHighlightedColor(color);

                    // Render main bar
                    var rect = CreateRect(renderer, data.Arguments[i], data.Values[0][i], data.Values[3][i], width, -0.5 * width);
                    renderer.FillRect(rect, color);

                    // Render thickness lines
                    if (view.Thickness > 0f) {
                        var p1 = renderer.Mapping.RefinedToScreen(data.Arguments[i], data.Values[1][i]);
                        // The upper wick runs from the higher of open and close up to high; it is
                        // skipped when both ends map to the same screen point, such as when high
                        // equals that body edge.
                        var p2 = renderer.Mapping.RefinedToScreen(data.Arguments[i], Math.Max(data.Values[0][i], data.Values[3][i]));
                        if (p1 != p2)
                            renderer.DrawLine(p2, p1, color, view.Thickness);

                        var p3 = renderer.Mapping.RefinedToScreen(data.Arguments[i], data.Values[2][i]);
                        // The lower wick mirrors this, from the lower of open and close down to
                        // low.
                        var p4 = renderer.Mapping.RefinedToScreen(data.Arguments[i], Math.Min(data.Values[0][i], data.Values[3][i]));
                        if (p3 != p4)
                            renderer.DrawLine(p4, p3, color, view.Thickness);
                    }
                }
            }
        }
    }


    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // nothing
    }

    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (renderer.Mapping is null)
            throw new ArgumentException();
        if (series.ActualView is CartesianCandlestickSeriesView view)
            RenderCandles(renderer, data, view, false);
    }

    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        var intervals = interaction.GetSortedIntervals(data);
        var values = new List<IList<double>> { data.SortedData[SeriesDataMemberType.Open], data.SortedData[SeriesDataMemberType.High], data.SortedData[SeriesDataMemberType.Low], data.SortedData[SeriesDataMemberType.Close] };
        return new RenderData(data.SortedData[SeriesDataMemberType.Argument], values, intervals, true);
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (renderer.Mapping is null)
            throw new ArgumentException();
        if (series.ActualView is CartesianCandlestickSeriesView view)
            RenderCandles(renderer, data, view, true);
    }
}
