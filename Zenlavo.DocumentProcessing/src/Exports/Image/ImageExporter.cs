/*
 * Renders a single page through Skia into PNG, JPEG, WebP or SVG output. ImageExporter sizes the
 * image from the page's size in points at 96 pixels an inch, clears it to white and draws the
 * optional pixel border. It then scales the canvas and lets the page drawer paint through
 * SkiaCanvas. SkiaCanvas maps each drawing call to Skia paints, paths, bitmaps and text blobs in
 * the page's point coordinates; any clip it sets lasts until Draw restores the canvas.
 */
using System.Drawing;
using System.IO;
using SkiaSharp;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Skia.Internal;

namespace Zenlavo.DocumentProcessing.Exports.Image {
    /// <summary>
    /// Draws one page into an image (Skia) at 96 pixels an inch; Svg writes a vector file.
    /// A page border of PageBorderWidth pixels is drawn around the page when the width is positive.
    /// </summary>
    public class ImageExporter {
        readonly MxImageFormat format;
        readonly int quality;

        public ImageExporter(MxImageFormat format, int quality) {
            this.format = format;
            this.quality = quality;
        }

        public int PageBorderWidth { get; set; }
        public System.Drawing.Color PageBorderColor { get; set; } = System.Drawing.Color.Black;
        public event EventHandler<EventArgs> PageProcessing;

        public void Export(IRemPage page, Stream stream, IResourceStorage resources = null) {
            // Pages are measured in points, 72 to an inch, so multiplying by 96/72 gives pixels. A
            // 612 by 792 point page becomes 816 by 1056 pixels, and Ceiling rounds a fractional
            // pixel up so the edge is not cut off.
            float scale = 96f / 72f;
            int width = (int)Math.Ceiling(page.Width * scale);
            int height = (int)Math.Ceiling(page.Height * scale);
            // Resources passed in replace the page's own storage.
            resources ??= page.ResourceStorage;
            if(format == MxImageFormat.Svg) {
                // The SVG output is ended when the canvas is disposed at the end of the using
                // block, before PageProcessing is raised.
                using(var svg = SKSvgCanvas.Create(new SKRect(0, 0, width, height), stream))
                    Draw(svg, page, resources, scale, width, height);
            }
            else {
                // Raster output uses 32-bit RGBA with premultiplied alpha.
                using var surface = SKSurface.Create(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
                Draw(surface.Canvas, page, resources, scale, width, height);
                using var image = surface.Snapshot();
                // Formats other than Jpeg and Webp are encoded as PNG; quality is handed to the
                // encoder for every format.
                var encoded = format switch {
                    MxImageFormat.Jpeg => SKEncodedImageFormat.Jpeg,
                    MxImageFormat.Webp => SKEncodedImageFormat.Webp,
                    _ => SKEncodedImageFormat.Png
                };
                using var data = image.Encode(encoded, quality);
                data.SaveTo(stream);
            }
            // Raised once per exported page, after the output has been written to the stream.
            PageProcessing?.Invoke(this, EventArgs.Empty);
        }

        void Draw(SKCanvas canvas, IRemPage page, IResourceStorage resources, float scale, int width, int height) {
            canvas.Clear(SKColors.White);
            if(PageBorderWidth > 0) {
                // The border is drawn in pixels, before the canvas is scaled, so its width does
                // not grow with the page scale.
                using var paint = new SKPaint { Color = ToSK(PageBorderColor), Style = SKPaintStyle.Stroke, StrokeWidth = PageBorderWidth };
                // A stroke is centered on its path, so insetting by half the width keeps it inside
                // the image. With width 4 on an 816 by 1056 image, the rectangle starts at 2,2 and
                // is 812 by 1052.
                canvas.DrawRect(PageBorderWidth / 2f, PageBorderWidth / 2f, width - PageBorderWidth, height - PageBorderWidth, paint);
            }
            // Save and Restore bracket the scale, and with it any clip SkiaCanvas sets, so nothing
            // drawn afterwards is affected.
            canvas.Save();
            canvas.Scale(scale);
            Pdf.PageDrawer.Draw(page, new SkiaCanvas(canvas), resources);
            canvas.Restore();
        }

        /// <summary>
        /// System.Drawing colors map channel for channel, alpha included.
        /// </summary>
        internal static SKColor ToSK(System.Drawing.Color color) => new SKColor(color.R, color.G, color.B, color.A);
    }

    /// <summary>
    /// ICanvas over a Skia canvas; coordinates in points, y downward.
    /// </summary>
    class SkiaCanvas : ICanvas {
        readonly SKCanvas canvas;
        /// <summary>
        /// One text layout factory serves all DrawString calls on this canvas.
        /// </summary>
        readonly TextLayoutFactory factory = new TextLayoutFactory();
        public SkiaCanvas(SKCanvas canvas) => this.canvas = canvas;

        /// <summary>
        /// Creates an anti-aliased stroke paint; callers dispose it.
        /// </summary>
        SKPaint Stroke(System.Drawing.Color color, float width) => new SKPaint { Color = ImageExporter.ToSK(color), Style = SKPaintStyle.Stroke, StrokeWidth = width, IsAntialias = true };

        public void DrawImage(IRemImage image, float x, float y, float width, float height, float alpha) {
            // Bytes that Skia cannot decode leave the area blank.
            using var bitmap = SKBitmap.Decode(image.Bytes.ToArray());
            if(bitmap == null)
                return;
            // The image keeps its aspect ratio and is centered in the box. A 200 by 200 bitmap in
            // a 100 by 50 box scales by 0.25 to 50 by 50 and starts 25 points in from the left.
            float ratio = Math.Min(width / bitmap.Width, height / bitmap.Height);
            float w = bitmap.Width * ratio, h = bitmap.Height * ratio;
            // For a bitmap only the paint's alpha matters, so an alpha of 0.5 draws it half
            // transparent.
            using var paint = new SKPaint { Color = SKColors.White.WithAlpha((byte)(alpha * 255)) };
            canvas.DrawBitmap(bitmap, new SKRect(x + (width - w) / 2, y + (height - h) / 2, x + (width + w) / 2, y + (height + h) / 2), paint);
        }
        public void DrawBorders(RectangleF rect, System.Drawing.Color color, BorderStyle style, float width) {
            if(style == BorderStyle.None)
                return;
            using var paint = Stroke(color, width);
            // Each side is moved inward by half the stroke so the line stays within rect.
            float offset = width / 2;
            if(style.HasFlag(BorderStyle.Left)) canvas.DrawLine(rect.Left + offset, rect.Top, rect.Left + offset, rect.Bottom, paint);
            if(style.HasFlag(BorderStyle.Top)) canvas.DrawLine(rect.Left, rect.Top + offset, rect.Right, rect.Top + offset, paint);
            if(style.HasFlag(BorderStyle.Right)) canvas.DrawLine(rect.Right - offset, rect.Top, rect.Right - offset, rect.Bottom, paint);
            if(style.HasFlag(BorderStyle.Bottom)) canvas.DrawLine(rect.Left, rect.Bottom - offset, rect.Right, rect.Bottom - offset, paint);
        }
        public void DrawLine(PointF pt0, PointF pt1, System.Drawing.Color color, float width) {
            using var paint = Stroke(color, width);
            canvas.DrawLine(pt0.X, pt0.Y, pt1.X, pt1.Y, paint);
        }
        public void DrawRectangle(RectangleF rect, System.Drawing.Color color, float width) {
            using var paint = Stroke(color, width);
            canvas.DrawRect(rect.X, rect.Y, rect.Width, rect.Height, paint);
        }
        public void DrawPath(IEnumerable<PointF> points, System.Drawing.Color color, float width) {
            using var path = new SKPath();
            // The points form one closed polygon.
            path.AddPoly(points.Select(p => new SKPoint(p.X, p.Y)).ToArray(), true);
            // StrokeAndFill paints both the outline and the inside in the same color.
            using var paint = new SKPaint { Color = ImageExporter.ToSK(color), Style = SKPaintStyle.StrokeAndFill, StrokeWidth = width, IsAntialias = true };
            canvas.DrawPath(path, paint);
        }
        public void FillRectangle(RectangleF rect, System.Drawing.Color color) {
            using var paint = new SKPaint { Color = ImageExporter.ToSK(color), Style = SKPaintStyle.Fill };
            canvas.DrawRect(rect.X, rect.Y, rect.Width, rect.Height, paint);
        }
        public void DrawString(string s, RemStyle style, RectangleF rect) {
            using var layout = factory.CreateTextLayout(s, style);
            layout.MaxWidth = rect.Width;
            float y = rect.Top;
            // This is the space left below the text, never below zero, so text taller than the box
            // starts at its top whatever the alignment. With a 40-point box and 16-point text,
            // Center moves the text down 12 points and Far moves it down 24.
            float free = Math.Max(0, rect.Height - layout.GetTextHeight());
            if(style.VerticalTextAlignment == TextAlignment.Center)
                y += free / 2;
            else if(style.VerticalTextAlignment == TextAlignment.Far)
                y += free;
            float x = rect.Left + style.HorizontalTextAlignment.GetIndent();
            // A layout whose font is not an IFont gives no Skia typeface, so nothing is drawn.
            if(layout.Font is not IFont font)
                return;
            using var skFont = new SKFont(font.SkiaTypeface, layout.FontSize);
            var renderer = new SkiaTextRenderer(skFont, 1f);
            // The layout's text is rendered into the renderer, which then yields the glyph blob
            // and the decoration lines drawn below.
            layout.RenderText(renderer);
            using var blob = renderer.GetBlob();
            using var paint = new SKPaint { Color = ImageExporter.ToSK(style.ForeColor), IsAntialias = true };
            if(blob != null)
                canvas.DrawText(blob, x, y, paint);
            // Decoration lines are filled rectangles, placed relative to the same origin as the
            // text and drawn in the text color.
            foreach(var line in renderer.Decorations)
                canvas.DrawRect(x + line.StartX, y + line.TopY, line.EndX - line.StartX, line.LineWidth, paint);
            renderer.Dispose();
        }
        /// <summary>
        /// Skia intersects this rectangle with the current clip and keeps it for the rest of the
        /// page, until ImageExporter.Draw restores the canvas.
        /// </summary>
        public void SetClipRect(RectangleF rect) => canvas.ClipRect(new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom));
    }
}
