/*
 * A horizontal line segment passed to ITextRenderer.DrawLine, given by its x span, top y and
 * thickness.
 */
namespace Zenlavo.Drawing.Internal;

public class TextDecorationLine {
	public float StartX { get; }
	public float EndX { get; }
	public float TopY { get; }
	public float LineWidth { get; }
	public TextDecorationLine(float start, float end, float topY, float lineWidth) {
		StartX = start;
		EndX = end;
		TopY = topY;
		LineWidth = lineWidth;
	}
}
