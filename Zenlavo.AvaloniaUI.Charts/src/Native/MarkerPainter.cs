/*
 * Draws point markers, either as a supplied image or as filled rectangles, and offers the static
 * DrawMarkers and DrawHighlightedMarkers that the other painters reuse. Highlighting scales the
 * size by 1.5, so 8 becomes 12, and lightens the color.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Svg.Skia;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class MarkerPainter : SeriesViewPainter
{
    public static void DrawHighlightedMarkers(IChartRenderer renderer, RenderData data, IImage? image, string? imageCss, Color color, double size) {
        // An SVG with a CSS template keeps the unlightened color and only grows; all other markers
        // also get the lightened color.
        if(image is SvgImage && !string.IsNullOrEmpty(imageCss))
            DrawMarkers(renderer, data, image, imageCss, color, GetHighlightedSize(size));
        else
            DrawMarkers(renderer, data, image, imageCss, GetHighlightedColor(color), GetHighlightedSize(size));
    }

    public static void DrawMarkers(IChartRenderer renderer, RenderData data, IImage? image, string? imageCss, Color color, double size) {
        if(image != null) {
            if (image is SvgImage svgImage && !string.IsNullOrEmpty(imageCss)) {
                try {
                    // The template's {0} receives the color as lowercase hex without alpha, e.g. R
                    // 255, G 128, B 0 gives #ff8000. Literal CSS braces must be doubled for
                    // string.Format, and a template that fails to format is ignored, leaving the
                    // image's previous CSS.
                    svgImage.Css = string.Format(
                        imageCss,
                        $"#{color.R:x2}{color.G:x2}{color.B:x2}"
                    );
                } catch { }
            }

            renderer.DrawImages(data, image, size);
        } else {
            renderer.FillRects(data, color, size);
        }
    }


    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        return RenderData.CreateUserXY(data);
    }

    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        // nothing
    }

    protected override void RenderFront(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is IMarkerSeriesView view)
            DrawMarkers(renderer, data, view.MarkerImage, view.MarkerImageCss, view.Color, view.MarkerSize);
    }

    public override void RenderHighlight(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        if (series.ActualView is IMarkerSeriesView view)
            DrawHighlightedMarkers(renderer, data, view.MarkerImage, view.MarkerImageCss, view.Color, view.MarkerSize);
    }
}
