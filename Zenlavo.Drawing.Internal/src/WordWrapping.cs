/*
 * Wrapping mode for ITextLayout; Clip is an alias of NoWrap, so the two compare equal.
 */
namespace Zenlavo.Drawing.Internal {
	public enum WordWrapping {
		Wrap,
		NoWrap,
		Clip = NoWrap
	}
}
