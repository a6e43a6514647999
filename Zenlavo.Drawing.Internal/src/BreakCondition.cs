/*
 * Four line-break states for a text position; later names are aliases sharing those values.
 */
namespace Zenlavo.Drawing.Internal {
	public enum BreakCondition {
		Neutral,
		CanBreak,
		MayNotBreak,
		MustBreak,
		Allowed = CanBreak,
		Possible = CanBreak,
		Mandatory = MustBreak,
		NoBreak = MayNotBreak
	}
}
