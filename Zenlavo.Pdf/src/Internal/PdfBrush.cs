/*
 * Base for fills: an opacity value and a per-document PDF color.
 */
namespace Zenlavo.Pdf.Internal {
	public abstract class PdfBrush {
		public abstract float Alpha { get; }
		public abstract PdfColor GetColor(PdfDocumentBuilder documentBuilder);
	}
}
