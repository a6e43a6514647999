/*
 * Base for all series painters. Render runs GetRenderData and the back pass for every visible
 * series with refined data, then runs the front pass for the same series in the same order. As a
 * result, back drawing of any series sits beneath the front drawing of all. Highlighting is a
 * separate public entry point; the static helpers build bar rectangles, append zero baselines and
 * derive highlight sizes and colors.
 */
using Avalonia;
using Avalonia.Media;
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public abstract class SeriesViewPainter
{
    public abstract RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data);

    protected abstract void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data);
    protected abstract void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data);
    public abstract void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data);

    /// <summary>
    /// Spans the bar between the two values at one argument; width and offset lie along the
    /// argument axis, which is X unless the mapping is rotated. E.g. unrotated p1 (100, 40), p2
    /// (100, 90), width 10 and offset -5 give Rect(95, 40, 10, 50).
    /// </summary>
    protected static Rect CreateRect(IChartRenderer renderer, double argument, double value1, double value2, double width, double offset) {
        var mapping = renderer.Mapping;
        var p1 = mapping.RefinedToScreen(argument, value1);
        var p2 = mapping.RefinedToScreen(argument, value2);
        if(mapping is RotatedCartesianDrawingAreaMapping) {
            return new Rect(
                Math.Min(p1.X, p2.X), p1.Y + offset,
                Math.Abs(p1.X - p2.X), width
            );
        } else {
            return new Rect(
                p1.X + offset, Math.Min(p1.Y, p2.Y),
                width, Math.Abs(p1.Y - p2.Y)
            );
        }
    }


    /// <summary>
    /// Appends one zero per point to the same instance and returns that instance.
    /// </summary>
    protected static RenderData AddZeroValues(RenderData data) {
        double[] zeros = new double[data.Count];
        for(int i = 0; i < data.Count; i++)
            zeros[i] = 0f;
        data.Values.Add(zeros);
        return data;
    }


    protected static double GetHighlightedSize(double size) {
        return size * 1.5f;
    }

    protected static Color GetHighlightedColor(Color color) {
        return ColorUtils.Lighter(color, 0.2);
    }


    public void Render(IChartRenderer renderer, SeriesInteraction interaction) {
        var list = new List<(SeriesInteraction, Series, RenderData)>();

        foreach (Series series in interaction.Series) {
            var data = interaction.SeriesData[series].RefinedData;
            if (data == null || !series.Visible)
                continue;

            var renderData = GetRenderData(interaction, series, data);
            RenderBack(renderer, interaction, series, renderData);
            list.Add((interaction, series, renderData));
        }

        foreach (var tuple in list)
            RenderFront(renderer, tuple.Item1, tuple.Item2, tuple.Item3);
    }
}
