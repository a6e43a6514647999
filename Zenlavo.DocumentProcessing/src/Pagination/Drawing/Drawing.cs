using System.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Skia.Internal;

namespace Zenlavo.DocumentProcessing.Pagination.Drawing {
    /// <summary>
    /// The sides of a box that get a border line. The named styles are the sides a grid cell
    /// draws: its left and top (Single, Outset, InsetSolid) or also its right (Double, Solid);
    /// the bottom is added to the last row of a page.
    /// </summary>
    [Flags]
    public enum BorderStyle {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        All = Left | Top | Right | Bottom,
        Single = Left | Top,
        Double = Left | Top | Right,
        Outset = Left | Top,
        Solid = Left | Top | Right,
        InsetSolid = Left | Top,
    }

    /// <summary>
    /// Drawing surface of one page; coordinates in points, y downward from the page top.
    /// </summary>
    public interface ICanvas {
        void DrawImage(IRemImage image, float x, float y, float width, float height, float alpha);
        void DrawBorders(RectangleF rect, Color color, BorderStyle style, float width);
        void DrawLine(PointF pt0, PointF pt1, Color color, float width);
        void DrawRectangle(RectangleF rect, Color color, float width);
        void DrawPath(IEnumerable<PointF> points, Color color, float width);
        void FillRectangle(RectangleF rect, Color color);
        void DrawString(string s, RemStyle style, RectangleF rect);
        void SetClipRect(RectangleF rect);
    }

    // Unit conversions: 72 points an inch, 96 pixels an inch, 25.4 mm an inch, 100 hundredths an inch.
    public static class ConvertPixels {
        public static double ToPoints(double value) => value * 72.0 / 96.0;
    }
    public static class ConvertMillimeters {
        public static double ToPoints(double value) => value * 72.0 / 25.4;
    }
    public static class ConvertHundredths {
        public static double ToPoints(double value) => value * 0.72;
    }
    public static class ConvertPoints {
        public static double ToPixels(double value) => value * 96.0 / 72.0;
        public static double ToMillimeters(double value) => value * 25.4 / 72.0;
        public static double ToHundredths(double value) => value / 0.72;
    }

    public interface IStringMeasurer {
        SizeF MeasureString(string text, FontDescriptor font, TextDecorations decorations, float fontSize, float width);
    }

    /// <summary>
    /// Measures text with the same layout the exporters draw it with.
    /// </summary>
    public class StringMeasurer : IStringMeasurer, IDisposable {
        public SizeF MeasureString(string text, FontDescriptor font, TextDecorations decorations, float fontSize, float width) {
            using var layout = SkiaTextLayout.CreateTextLayout(text ?? string.Empty, font, decorations, fontSize);
            layout.MaxWidth = Math.Max(0, width - 2 * TextLayoutFactory.Indent);
            return new SizeF(layout.Metrics.Width + 2 * TextLayoutFactory.Indent, layout.GetTextHeight());
        }
        public void Dispose() { }
    }

    public class TextLayoutFactory {
        /// <summary>
        /// Space kept between a cell's border and its text, in points.
        /// </summary>
        public const float Indent = 2f;

        public ITextLayout CreateTextLayout(string text, RemStyle style) {
            var layout = SkiaTextLayout.CreateTextLayout(text ?? string.Empty, style.FontDescriptor, style.TextDecorations, style.FontSize);
            layout.WordWrapping = style.WordWrapping;
            layout.TextAlignment = style.HorizontalTextAlignment;
            return layout;
        }
    }

    public static class TextLayoutExtensions {
        public static float GetTextHeight(this ITextLayout layout) => layout.Metrics.Height;
        /// <summary>
        /// Horizontal shift of the text for an alignment: inward from the near or far border.
        /// </summary>
        public static float GetIndent(this TextAlignment alignment) => alignment switch {
            TextAlignment.Leading => TextLayoutFactory.Indent,
            TextAlignment.Trailing => -TextLayoutFactory.Indent,
            _ => 0f
        };
    }
}
