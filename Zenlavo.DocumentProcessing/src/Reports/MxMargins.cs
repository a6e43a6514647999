/*
 * Holds four margins in a single unit and converts them to points, either all at once or as one
 * derived value.
 */
namespace Zenlavo.DocumentProcessing.Reports {
	public class MxMargins {
		public static MxMargins Empty { get; } = new();

		public MxUnitType UnitType { get; set; }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }

		public MxMargins() : this(0, 0, 0, 0, MxUnitType.Point) { }
		public MxMargins(float left, float top, float right, float bottom, MxUnitType unitType) {
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
			UnitType = unitType;
		}

		public MxMargins ToPoints()
			=> new(UnitType.ToPoints(Left), UnitType.ToPoints(Top), UnitType.ToPoints(Right), UnitType.ToPoints(Bottom), MxUnitType.Point);
		/// <summary>
		/// The selector runs on the raw unit values and only its result is converted; for example,
		/// x =&gt; x.Left + x.Right with 10 and 15 points gives 25.
		/// </summary>
		public float ToPoints(Func<MxMargins, float> value) {
			return UnitType.ToPoints(value(this));
		}
	}
}
