using System.Drawing;
using System.IO;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.Pdf;

namespace Zenlavo.DocumentProcessing.Exports.Pdf {
    /// <summary>
    /// Writes the pages of a laid-out document (in points) to a PDF stream; ranges are 1-based
    /// inclusive page numbers. PageProcessing is raised after each page written.
    /// </summary>
    public class PdfExporter {
        public event EventHandler<EventArgs> PageProcessing;

        public void Export(IRemDocument document, Stream stream, IList<Range> ranges) {
            using var builder = new PdfDocumentBuilder(stream, null, 1f);
            var pool = new PdfPool(builder.Document);
            var factory = new TextLayoutFactory();
            for(int i = 0; i < document.PageCount; i++) {
                if(ranges != null && !ranges.Any(x => i + 1 >= x.Start.Value && i + 1 <= x.End.Value))
                    continue;
                var page = document.GetPage(i);
                using(var pageBuilder = builder.AddPage(new Rectangle(0, 0, (int)Math.Round(page.Width), (int)Math.Round(page.Height)))) {
                    var canvas = new PdfCanvas(pool, pageBuilder.Graphics, factory, new SizeF((float)Math.Round(page.Width), (float)Math.Round(page.Height)));
                    PageDrawer.Draw(page, canvas, document.ResourceStorage);
                }
                PageProcessing?.Invoke(this, EventArgs.Empty);
            }
            builder.BuildDocument();
        }
    }

    static class PageDrawer {
        /// <summary>
        /// Draws the visible objects of a page inside its clip bounds (the whole page when none).
        /// </summary>
        public static void Draw(IRemPage page, ICanvas canvas, Pagination.Resources.IResourceStorage resources) {
            if(!page.ClipBounds.IsEmpty) {
                var clip = page.ClipBounds;
                clip.Inflate(1, 1);
                canvas.SetClipRect(clip);
            }
            foreach(var obj in page.Objects.Where(x => x.Visible))
                obj.Draw(canvas, resources);
        }
    }
}
