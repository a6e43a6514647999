/*
 * A half-open span where EndPosition is exclusive: start 3 with length 4 ends at 7.
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct TextRange {
	public int StartPosition { get; }
	public int Length { get; }
	public int EndPosition => StartPosition + Length;
	public TextRange(int startPosition, int length) {
		StartPosition = startPosition;
		Length = length;
	}
}
