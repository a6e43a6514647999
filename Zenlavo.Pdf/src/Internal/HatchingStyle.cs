/*
 * Six hatching pattern choices, with None as the zero default.
 */
namespace Zenlavo.Pdf.Internal {
	public enum HatchingStyle {
		None,
		Horizontal,
		Vertical,
		Square,
		Diagonal,
		Points,
	}
}
