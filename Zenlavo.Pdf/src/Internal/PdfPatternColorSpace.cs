/*
 * Builds a two-element PDF array: the Pattern name followed by the given base color space name,
 * passed as is.
 */
using PdfSharp.Pdf;

namespace Zenlavo.Pdf.Internal {
	public class PdfPatternColorSpace : PdfArray {
		public PdfPatternColorSpace(PdfDocument document, string baseColorSpaceName) : base(document) {
			Elements.Add(new PdfName("/Pattern"));
			Elements.Add(new PdfName(baseColorSpaceName));
		}
	}
}
