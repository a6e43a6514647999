/*
 * Result of ITextLayout.HitTestPoint: the text position hit, whether the trailing side was hit,
 * and the IsInside flag.
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct HitTestMetrics {
	public int TextPosition { get; }
	public bool IsTrailingHit { get; }
	public bool IsInside { get; }
	public HitTestMetrics(int textPosition, bool isTrailingHit, bool isInside) {
		TextPosition = textPosition;
		IsTrailingHit = isTrailingHit;
		IsInside = isInside;
	}
}
