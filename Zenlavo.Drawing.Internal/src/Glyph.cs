/*
 * One shaped glyph: its index, its horizontal advance (summed into Cluster.Width) and a drawing
 * offset.
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct Glyph {
	public ushort Index { get; }
	public float HorizontalAdvance { get; }
	public GlyphOffset Offset { get; }
	public Glyph(ushort index, float horizontalAdvance, GlyphOffset offset) {
		Index = index;
		HorizontalAdvance = horizontalAdvance;
		Offset = offset;
	}
}
