/*
 * Break info after a cluster: whether a line may break there and whether the cluster is
 * whitespace. Empty forbids breaking and is not whitespace.
 */
namespace Zenlavo.Drawing.Internal;

public readonly struct LineBreakpoint {
	public static readonly LineBreakpoint Empty = new LineBreakpoint(BreakCondition.MayNotBreak, false);
	public BreakCondition BreakConditionAfter { get; }
	public bool IsWhitespace { get; }
	public LineBreakpoint(BreakCondition breakConditionAfter, bool isWhitespace) {
		BreakConditionAfter = breakConditionAfter;
		IsWhitespace = isWhitespace;
	}
}
