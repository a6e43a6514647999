/*
 * Owns the output PdfDocument, a shared resource cache and the optional content groups that pages
 * draw into. Pages come from AddPage and layers from CreateOCG. BuildDocument must run after all
 * content is drawn. It writes the layer catalog entries, lets the resource cache prepare its
 * objects and then closes the document. Dispose only disposes the underlying document.
 */
using System.Drawing;
using Zenlavo.Pdf.Internal;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;

namespace Zenlavo.Pdf {
    public class PdfDocumentBuilder : IDisposable {
        /// <summary>
        /// Example: a width of 210 at this factor gives 595.3 points, so page rectangles default to
        /// millimeters.
        /// </summary>
        const float MILIMITERS_TO_PDF_SCALE_FACTOR = 2.834645669f; //72 / 25.4 (72points per inch - pdf points - 25.4 millimeters per inch)
        public const float DD2PDF_SCALE_FACTOR = 2.834645669F;
        readonly PdfDocument document;
        public Color PageBackgroundColor { get; }
        public PdfDocument Document => document;
        public PdfExportResourceCache ResourceCache { get; }
        public float ContentScaleFactor { get; }
        public IList<PdfOptionalContentGroup> Groups { get; } = new List<PdfOptionalContentGroup>();

        PdfDocumentBuilder(PdfDocument document, Color? pageBackgroundColor, float contentScaleFactor) {
            PageBackgroundColor = pageBackgroundColor ?? Color.Empty;
            this.document = document;
            this.ResourceCache = new(document);
            this.ContentScaleFactor = contentScaleFactor;
        }
        public PdfDocumentBuilder(Stream stream, Color? pageBackgroundColor = null, float contentScaleFactor = MILIMITERS_TO_PDF_SCALE_FACTOR) : this(new PdfDocument(stream), pageBackgroundColor, contentScaleFactor) { }
        public PdfDocumentBuilder(string filePath, Color? pageBackgroundColor = null, float contentScaleFactor = MILIMITERS_TO_PDF_SCALE_FACTOR) : this(new PdfDocument(filePath), pageBackgroundColor, contentScaleFactor) { }
        public void Dispose() => document.Dispose();
        public void BuildDocument() {
            // /OCProperties is written only when at least one group exists. /OCGs lists every
            // group, but /Order lists only named ones, so unnamed groups stay out of a viewer's
            // layer list. /BaseState /ON starts all layers visible.
            if (Groups.Any()) {
                var catalog = Document.Internals.Catalog;
                PdfDictionary ocg = new PdfDictionary(Document);
                ocg.Elements.SetObject("/OCGs", new PdfArray(Document, Groups.Select(x => x.ReferenceNotNull).ToArray()));

                var config = new PdfDictionary(Document);
                config.Elements.SetName("/BaseState", "/ON");
                var layerNames = new PdfArray(Document);
                foreach (var item in Groups.Where(x => !string.IsNullOrEmpty(x.Name)))
                    layerNames.Elements.Add(item.ReferenceNotNull);
                config.Elements.SetObject("/Order", layerNames);

                ocg.Elements.SetObject("/D", config);
                catalog.Elements.SetObject("/OCProperties", ocg);
            }
            // The resource cache prepares its objects while the document is still open, before
            // Close.
            ResourceCache.PrepareForSave();
            document.Close();
        }
        public PdfPageBuilder AddPage(Rectangle pageRect, bool mirrorX = false) => new PdfPageBuilder(this, pageRect, ContentScaleFactor, mirrorX);
        public PdfOptionalContentGroup CreateOCG(string name) {
            var res = new PdfOptionalContentGroup(Document, name);
            Groups.Add(res);
            return res;
        }
    }
    /// <summary>
    /// Minimal /OCG dictionary. Name reads and writes the /Name entry directly, so renaming after
    /// creation changes the stored entry.
    /// </summary>
    public class PdfOptionalContentGroup : PdfDictionary {
        public string Name { get => Elements.GetString("/Name"); set => Elements.SetString("/Name", value); }
        public PdfOptionalContentGroup(PdfDocument document, string name) : base(document) {
            Elements.Add("/Type", new PdfName("/OCG"));
            Name = name;
        }
    }
}
