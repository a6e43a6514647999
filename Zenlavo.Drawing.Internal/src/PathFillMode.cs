/*
 * Fill rule for paths; Alternate is another name for EvenOdd.
 */
namespace Zenlavo.Drawing.Internal {
	public enum PathFillMode
	{
		EvenOdd = 0,
		Winding = 1,
		Alternate = EvenOdd
	}
}
