/*
 * Adds one page to the builder's document and sizes its media box from a rectangle given in
 * content units. It sets up a graphics object whose base transform scales those units to PDF
 * points, optionally mirrored horizontally. FillPage paints the whole media box by temporarily
 * cancelling that transform.
 */
using Zenlavo.Pdf.Internal;
using PdfSharp.Drawing;
using System.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace Zenlavo.Pdf {
    public class PdfPageBuilder : IDisposable {
        readonly PdfPage page;
        readonly PdfGraphics graphics;
        public PdfGraphics Graphics => graphics;
        public PdfPage Page => page;
        public PdfDocumentBuilder DocumentBuilder { get; }
        public PdfPageBuilder(PdfDocumentBuilder documentBuilder, Rectangle pageRect, float scaleFactor, bool mirrorX) {
            this.DocumentBuilder = documentBuilder;
            this.page = documentBuilder.Document.AddPage();
            this.page.MediaBox = new(
                new XPoint(pageRect.X * scaleFactor, pageRect.Y * scaleFactor),
                new XSize(pageRect.Width * scaleFactor, pageRect.Height * scaleFactor));
            this.graphics = new(page, documentBuilder);
            // Mirroring maps x to (Left + Right − x) · scale. Example: with Left 0, Right 210 and
            // scale 2.8346, x 0 lands at 595.3 and x 210 at 0. The y coordinate is only scaled.
            if (mirrorX)
                graphics.MultiplyTransform(new(-scaleFactor, 0, 0, scaleFactor, (pageRect.Right + pageRect.Left) * scaleFactor, 0));
            else
                graphics.ScaleTransform(scaleFactor, scaleFactor);
        }
        public void Dispose() => graphics.Dispose();
        public void FillPage(Color color) {
            graphics.Save();
            try {
                // Multiplying by the inverse cancels the current transform, so media box
                // coordinates are used as they are. Restore in finally puts the transform back
                // even if drawing throws.
                Matrix matrix = Matrix.Invert(graphics.TransformationMatrix);
                graphics.MultiplyTransform(matrix);
                PdfSharp.Pdf.PdfRectangle pageRect = page.MediaBox;
                graphics.DrawRectangle(null, new PdfSolidBrush(color), new Internal.PdfRectangle((float)pageRect.X1, (float)pageRect.Y1, (float)pageRect.X2, (float)pageRect.Y2));
            }
            finally {
                graphics.Restore();
            }
        }
    }
}
