/*
 * One shaped run of glyphs with its source text, break info and tab flag, measured by total
 * advance.
 */
namespace Zenlavo.Drawing.Internal;

public class Cluster {
	public IReadOnlyList<Glyph> Glyphs { get; }
	public float Width { get; set; }
	public LineBreakpoint Breakpoint { get; }
	public StringView Text { get; }
	public bool IsTab { get; }
	public Cluster(IReadOnlyList<Glyph> glyphs, LineBreakpoint breakpoint, StringView text, bool isTab = false) {
		Glyphs = glyphs;
		// Width starts as the sum of glyph advances (for example 5 and 7 give 12), and callers may
		// overwrite it later.
		Width = glyphs.Sum(g => g.HorizontalAdvance);
		Breakpoint = breakpoint;
		Text = text;
		IsTab = isTab;
	}
}
