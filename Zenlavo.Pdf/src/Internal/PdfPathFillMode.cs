/*
 * Two path fill modes; Alternate is the default in PdfGraphicsPath.
 */
namespace Zenlavo.Pdf.Internal {
	public enum PdfPathFillMode {
		Alternate,
		Winding
	}
}
