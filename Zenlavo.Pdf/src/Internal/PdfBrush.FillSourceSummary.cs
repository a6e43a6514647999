/*
 * Abstract fill source that exposes an opacity and a color resolved against a document builder.
 */
namespace Zenlavo.Pdf.Internal {
	public abstract class PdfBrush {
		public abstract float Alpha { get; }
		public abstract PdfColor GetColor(PdfDocumentBuilder documentBuilder);
	}
}
