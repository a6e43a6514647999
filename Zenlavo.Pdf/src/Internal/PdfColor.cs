/*
 * RGB color for PDF content streams, optionally paired with a tiling pattern. Components are
 * stored as 0–1 fractions and are written either as a plain color or as a pattern fill in the
 * pattern color space.
 */
using PdfSharp.Pdf.Advanced;
using System.Drawing;
using System.Text;

namespace Zenlavo.Pdf.Internal {
	public class PdfColor : IEquatable<PdfColor> {
		public static bool operator ==(PdfColor left, PdfColor right) => EqualityComparer<PdfColor>.Default.Equals(left, right);
		public static bool operator !=(PdfColor left, PdfColor right) => !(left == right);
		public float R { get; }
		public float G { get; }
		public float B { get; }
		public PdfTilingPattern Pattern { get; }
		public PdfColor(Color color, PdfTilingPattern pattern = null) {
			// Bytes become fractions: 255 gives 1 and 128 gives about 0.502. The alpha channel
			// isn't read.
			R = color.R / 255f;
			G = color.G / 255f;
			B = color.B / 255f;
			Pattern = pattern;
		}
		public void AppendToContenStream(StringBuilder contentStream, PdfExportResources resources, PdfDocumentBuilder documentBuilder, bool isStrokingColor) {
			if(Pattern != null) {
				// Pattern path: select the pattern RGB color space, then write the components,
				// then the pattern's resource name for SCN or scn. Uppercase operators set the
				// stroking color and lowercase operators set the fill color.
				contentStream.Append($" {resources.AddColorSpace(documentBuilder.ResourceCache.PatternRGBColorSpace)} {(isStrokingColor ? "CS" : "cs")} ");
				AppendColorComponents(contentStream);
				contentStream.Append($"{resources.AddPattern(Pattern)} {(isStrokingColor ? "SCN" : "scn")} ");
			}
			else {
				AppendColorComponents(contentStream);
				contentStream.Append($"{(isStrokingColor ? "RG" : "rg")} ");
			}
		}
		void AppendColorComponents(StringBuilder contentStream) {
			PdfWritingHelper.AppendFloat(contentStream, R);
			PdfWritingHelper.AppendFloat(contentStream, G);
			PdfWritingHelper.AppendFloat(contentStream, B);
		}

		public override bool Equals(object obj) => Equals(obj as PdfColor);
		public bool Equals(PdfColor other) => other != null && R == other.R && G == other.G && B == other.B && EqualityComparer<PdfTilingPattern>.Default.Equals(Pattern, other.Pattern);
		public override int GetHashCode() => HashCode.Combine(R, G, B, Pattern);
	}
}
