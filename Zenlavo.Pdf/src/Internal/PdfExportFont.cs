/*
 * Wraps a PDF font and caches glyph widths by glyph index, so each index costs one reflection
 * lookup per instance.
 */
using PdfSharp.Pdf.Advanced;

namespace Zenlavo.Pdf.Internal {
	public class PdfExportFont {
		public PdfFont Font { get; }
		readonly Dictionary<ushort, int> glyphWidths = [];
		public PdfExportFont(PdfFont font) => Font = font;
		public int GetGlyphWidth(ushort glyphIndex) {
			if(!glyphWidths.TryGetValue(glyphIndex, out var width)) {
				width = PdfSharpReflectionHelper.GlyphIndexToPdfWidth(Font, glyphIndex);
				glyphWidths.Add(glyphIndex, width);
			}
			return width;
		}
	}
}
