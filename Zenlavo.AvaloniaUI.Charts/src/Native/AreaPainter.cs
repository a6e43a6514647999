/*
 * Draws an area series by appending a zero value list to the sorted line data, filling that strip
 * in the back pass, and leaving the line and markers to the inherited front pass.
 */
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class AreaPainter : SortedLinePainter
{
    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        var array = base.GetRenderData(interaction, series, data);
        return AddZeroValues(array);
    }

    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is IAreaSeriesView view2)
            renderer.FillSortedStrip(data, ColorUtils.WithTransparency(view2.Color, view2.Transparency));
        base.RenderBack(renderer, interaction, series, data);
    }
}
