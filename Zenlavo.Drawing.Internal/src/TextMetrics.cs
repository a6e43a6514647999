/*
 * Bounds of laid-out text (left, top, width, height), together with the layout width it was fitted
 * to and its line count, as returned by ITextLayout.Metrics.
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct TextMetrics {
	public float Left { get; }
	public float Top { get; }
	public float Width { get; }
	public float Height { get; }
	public float LayoutWidth { get; }
	public int LineCount { get; }
	public TextMetrics(float left, float top, float width, float height, float layoutWidth, int lineCount) {
		Left = left;
		Top = top;
		Width = width;
		Height = height;
		LayoutWidth = layoutWidth;
		LineCount = lineCount;
	}
}
