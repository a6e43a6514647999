/*
 * Left and right overhang amounts reported by ITextLayout.OverhangMetrics.
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct OverhangMetrics {
	public float Left { get; }
	public float Right { get; }
	public OverhangMetrics(float left, float right) {
		Left = left;
		Right = right;
	}
}
