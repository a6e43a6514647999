/*
 * Holds a font's metrics in integer design units and converts any of them to sizes at a given font
 * size.
 */
namespace Zenlavo.Drawing.Internal {
	public class FontMetrics {
		public int LineSpacing { get; }
		public int Ascent { get; }
		public int Descent { get; }
		public int StrikeoutSize { get; }
		public int StrikeoutPosition { get; }
		public int UnderlinePosition { get; }
		public int UnderlineSize { get; }
		public int UnitsPerEm { get; }
		public int CapHeight { get; }

		public FontMetrics(int lineSpacing, int ascent, int descent, int strikeoutSize, int strikeoutPosition, int underlinePosition, int underlineSize, int unitsPerEm, int capHeight) {
			LineSpacing = lineSpacing;
			Ascent = ascent;
			Descent = descent;
			StrikeoutSize = strikeoutSize;
			StrikeoutPosition = strikeoutPosition;
			UnderlinePosition = underlinePosition;
			UnderlineSize = underlineSize;
			UnitsPerEm = unitsPerEm;
			CapHeight = capHeight;
		}

		/// <summary>
		/// Scales by fontSize / UnitsPerEm: value 1434 with UnitsPerEm 2048 at size 12 gives about
		/// 8.4. Float division means a zero UnitsPerEm yields infinity or NaN instead of throwing.
		/// </summary>
		public float ToFontUnits(int value, float fontSize) {
			return ((float)value / (float)UnitsPerEm) * fontSize;
		}
	}
}
