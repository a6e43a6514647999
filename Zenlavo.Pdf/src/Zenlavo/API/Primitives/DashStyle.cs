/*
 * Line dash styles that PdfPen turns into dash arrays; Custom takes caller-supplied lengths.
 */
namespace Zenlavo.API.Primitives {
	public enum DashStyle {
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
		Custom,
	}
}
