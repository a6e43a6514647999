/*
 * Three alignments; Left and Near alias Leading, Right and Far alias Trailing.
 */
namespace Zenlavo.Drawing.Internal {
	public enum TextAlignment {
		Leading,
		Center,
		Trailing,
		Left = Leading,
		Near = Leading,
		Right = Trailing,
		Far = Trailing
	}
}
