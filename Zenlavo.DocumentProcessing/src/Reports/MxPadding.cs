/*
 * Holds four padding values in one unit. The constructor takes left, right, top, bottom, unlike
 * MxMargins.
 */
namespace Zenlavo.DocumentProcessing.Reports {
	public struct MxPadding {
		public MxUnitType UnitType { get; set; }
		public float Left { get; set; }
		public float Right { get; set; }
		public float Top { get; set; }
		public float Bottom { get; set; }

		public MxPadding() : this(0, 0, 0, 0, MxUnitType.Point) { }
		public MxPadding(float left, float right, float top, float bottom, MxUnitType unitType = MxUnitType.Point) {
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
			UnitType = unitType;
		}
	}
}
