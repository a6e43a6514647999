namespace Zenlavo.Drawing.Internal {
	public enum TextAlignment {
		Leading,
		Center,
		Trailing
	}
}
