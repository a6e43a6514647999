/*
 * Horizontal and vertical shift applied when drawing a glyph; Empty is the zero offset, equal to
 * default(GlyphOffset).
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct GlyphOffset {
	public static readonly GlyphOffset Empty = new GlyphOffset(0, 0);
	public float HorizontalOffset { get; }
	public float VerticalOffset { get; }
	public GlyphOffset(float horizontalOffset, float verticalOffset) {
		HorizontalOffset = horizontalOffset;
		VerticalOffset = verticalOffset;
	}
}
