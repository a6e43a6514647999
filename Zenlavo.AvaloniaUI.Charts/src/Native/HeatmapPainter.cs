/*
 * Draws a heatmap as one image stretched over the grid and highlights a single tile. The back pass
 * places the interaction's image using the first and last cells from CreateMinMax, widened by half
 * a cell on each side.
 */
using Avalonia;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class HeatmapPainter : SeriesViewPainter
{
    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // nothing
    }

    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        var heatmapInteraction = (HeatmapSeriesInteraction)interaction;
        // If the first and last cells are (0, 0) and (9, 4), the image spans -0.5 to 9.5 across
        // and -0.5 to 4.5 in value.
        var p1 = renderer.Mapping.RefinedToScreen(data.Arguments[0] - 0.5f, data.Values[0][1] + 0.5f);
        var p2 = renderer.Mapping.RefinedToScreen(data.Arguments[1] + 0.5f, data.Values[0][0] - 0.5f);
        renderer.DrawImage(new Rect(p1, p2), heatmapInteraction.GetImage());
    }

    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        return RenderData.CreateMinMax(data);
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        var heatmapInteraction = (HeatmapSeriesInteraction)interaction;
        var p1 = renderer.Mapping.RefinedToScreen(data.Arguments[0] - 0.5d, data.Values[0][0] + 0.5f);
        var p2 = renderer.Mapping.RefinedToScreen(data.Arguments[0] + 0.5f, data.Values[0][0] - 0.5f);
        // The interaction must hold exactly one series, as Single throws otherwise; the point's
        // value is the row index and its argument the column.
        var adapter = (HeatmapDataAdapter)heatmapInteraction.Series.Single().DataAdapter;
        var v = adapter.Values[(int)data.Values[0][0], (int)data.Arguments[0]];
        var tileColor = heatmapInteraction.HeatmapView.ActualColorProvider.GetColor(v, adapter.ValueRange);
        renderer.FillRect(new Rect(p1, p2), GetHighlightedColor(tileColor));
    }
}
