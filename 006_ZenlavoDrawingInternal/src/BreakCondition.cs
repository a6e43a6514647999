namespace Zenlavo.Drawing.Internal {
	public enum BreakCondition {
		Neutral,
		CanBreak,
		MayNotBreak,
		MustBreak
	}
}
