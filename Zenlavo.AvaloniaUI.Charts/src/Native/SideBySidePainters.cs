/*
 * Draws bars of several series side by side. SideBySideBarPainter appends zeros so each bar runs
 * from its value to zero, while SideBySideRangeBarPainter supplies Value1 and Value2 so bars span
 * between them. Both draw through RenderBars, which takes each series' width and offset from the
 * interaction; the front pass uses the view color and the highlight pass a lighter one.
 */
using Avalonia;
using Avalonia.Media;
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class SideBySideBarPainter : SeriesViewPainter
{
    /// <summary>
    /// Loops over every point regardless of intervals. Without a second value list, the bar falls
    /// back to zero.
    /// </summary>
    static void RenderBars(IChartRenderer renderer, Series series, RenderData data, SideBySideSeriesInteraction interaction, CartesianSideBySideBarSeriesView view, Color color) {
        var mapping = (CartesianDrawingAreaMapping)renderer.Mapping!;
        var width = mapping.GetScreenAxisXWidth(interaction.Widths[series]);
        // The axis-unit offset is converted to pixels and the fixed offset is scaled by
        // renderer.Scale; together they shift the bar along the argument axis.
        var offset = mapping.GetScreenAxisXWidth(interaction.Offsets[series]) + interaction.FixedOffsets[series] * renderer.Scale;
        for (int j = 0; j < data.Count; j++) {
            var rect = CreateRect(renderer, data.Arguments[j], data.Values[0][j], data.Values.Count > 1 ? data.Values[1][j] : 0.0f, width, offset);

            renderer.FillRect(rect, color);

            // Render border
            if (view is not null && view.BorderThickness > 0f) {
                if (view.BorderColor.HasValue) {
                    // Half the scaled border thickness is the inset: with BorderThickness 2 and
                    // Scale 1, a 10 by 40 bar is outlined on an 8 by 38 rectangle. A bar too small
                    // for that inset is instead filled entirely with the border color.
                    var borderThickness = 0.5 * view.BorderThickness * renderer.Scale;
                    if (rect.Width > 2 * borderThickness && rect.Height > 2 * borderThickness)
                        renderer.DrawRect(rect.Deflate(borderThickness), view.BorderColor.Value, view.BorderThickness);
                    else
                        renderer.FillRect(rect, view.BorderColor.Value);
                }
            }
        }
    }


    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        var array = RenderData.CreateSortedXY(interaction, data);
        return AddZeroValues(array);
    }

    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (renderer.Mapping is null)
            throw new ArgumentException();
        // Draws only when both the view and the interaction have the side-by-side types.
        if (series.ActualView is CartesianSideBySideBarSeriesView view2)
            if (interaction is SideBySideSeriesInteraction sideBySideSeriesInteraction)
                RenderBars(renderer, series, data, sideBySideSeriesInteraction, view2, view2.Color);
    }

    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // nothing
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (renderer.Mapping is null)
            throw new ArgumentException();

        if (series.ActualView is CartesianSideBySideBarSeriesView view)
        if (interaction is SideBySideSeriesInteraction sideBySideSeriesInteraction)
            RenderBars(renderer, series, data, sideBySideSeriesInteraction, view, GetHighlightedColor(view.Color));
    }
}



public class SideBySideRangeBarPainter : SideBySideBarPainter
{
    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        var intervals = interaction.GetSortedIntervals(data);
        var values = new List<IList<double>> { data.SortedData[SeriesDataMemberType.Value1], data.SortedData[SeriesDataMemberType.Value2] };
        return new RenderData(data.SortedData[SeriesDataMemberType.Argument], values, intervals, true);
    }
}
