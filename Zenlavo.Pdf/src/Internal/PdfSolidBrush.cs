/*
 * A brush of one fixed color whose opacity is the alpha byte over 255, so 128 gives about 0.502.
 */
using System.Drawing;

namespace Zenlavo.Pdf.Internal {
	public class PdfSolidBrush : PdfBrush {
		public Color Color { get; }
		public override float Alpha => Color.A / 255.0f;
		public PdfSolidBrush(Color color) {
			Color = color;
		}
		/// <summary>
		/// Ignores the document builder and passes null as the second color argument.
		/// </summary>
		public override PdfColor GetColor(PdfDocumentBuilder documentBuilder) {
			return new PdfColor(Color, null);
		}
	}
}
