/*
 * Draws lollipop series: for each point in user order, a stick from the point to the zero baseline
 * of the chosen orientation, then markers on top. Both steps run with antialiasing disabled, and
 * the highlight pass only redraws markers enlarged and lightened.
 */
using Avalonia;
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class LollipopPainter : SeriesViewPainter
{
    /// <summary>
    /// Keeps the point's coordinate along the stick and sets the other to zero before mapping, e.g.
    /// (3, 7) goes to (3, 0) when vertical and to (0, 7) when horizontal. Any other orientation
    /// value throws ArgumentOutOfRangeException.
    /// </summary>
    static Point GetZeroPoint(CartesianLollipopOrientation mode, Point point, IDrawingAreaMapping mapping) {
        return mode switch {
            CartesianLollipopOrientation.Vertical => mapping.RefinedToScreen(point.X, 0f),
            CartesianLollipopOrientation.Horizontal => mapping.RefinedToScreen(0f, point.Y),
            _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
        };
    }


    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        return RenderData.CreateUserXY(data);
    }

    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // nothing
    }

    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is CartesianLollipopSeriesView view) {
            using (renderer.DisableAntialiasing()) {
                // Draw lines
                foreach (var ii in data.Intervals) {
                    // Intervals are inclusive at both ends.
                    for (int i = ii.start; i <= ii.end; i++) {
                        var point = new Point(data.Arguments[i], data.Values[0][i]);
                        var screenPoint = renderer.Mapping.RefinedToScreen(point.X, point.Y);
                        var zero = GetZeroPoint(view.LineOrientation, point, renderer.Mapping);
                        renderer.DrawLine(screenPoint, zero, view.LineColor, view.LineThickness);
                    }
                }
                // Draw markers
                MarkerPainter.DrawMarkers(renderer, data, view.MarkerImage, view.MarkerImageCss, view.Color, view.MarkerSize);
            }
        }
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is CartesianLollipopSeriesView view)
            MarkerPainter.DrawHighlightedMarkers(renderer, data, view.MarkerImage, view.MarkerImageCss, view.Color, view.MarkerSize);
    }
}
