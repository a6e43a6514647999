/*
 * Holds a glyph's left and right side bearings as integers, plus whether the glyph is empty.
 */
namespace Zenlavo.Drawing.Internal {
	public class GlyphMetrics {
		public int LeftSideBearing { get; }
		public int RightSideBearing { get; }
		public bool IsEmpty { get; }

		public GlyphMetrics(int leftSideBearing, int rightSideBearing, bool isEmpty) {
			LeftSideBearing = leftSideBearing;
			RightSideBearing = rightSideBearing;
			IsEmpty = isEmpty;
		}
	}
}
