/*
 * Per-line entry from ITextLayout.GetLineMetrics, holding only the line's length.
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct LineMetrics {
	public int Length { get; }
	public LineMetrics(int length) {
		Length = length;
	}
}
