/*
 * Defines a length as a value tagged with a unit, and converts lengths to points. Star lengths
 * share whatever part of a basis the non-star lengths leave over, in proportion to their values.
 * Auto and Star lengths convert to zero on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Zenlavo.DocumentProcessing.Reports.Internal;

namespace Zenlavo.DocumentProcessing.Reports {
	public struct MxLength {
		public static MxLength FromPoints(float value, MxUnitType unitType) => new(DefUnitTypeExtensions.FromPoints(unitType, value), unitType);
	
		public MxLength() {
			Value = 0;
			UnitType = MxUnitType.Point;
		}
		public MxLength(float value, MxUnitType unitType = MxUnitType.Point) {
			Value = value;
			UnitType = unitType;
		}

		/// <summary>
		/// Only the value is checked, so a zero star or auto length also counts as empty.
		/// </summary>
		public bool IsEmpty => Value == 0;
		public bool IsStar => UnitType == MxUnitType.Star;
		public bool IsAuto => UnitType == MxUnitType.Auto;

		public MxUnitType UnitType { get; set; }
		public float Value { get; set; }
	}
	public static class DefLengthExtensions {
		public static float ToPoints(this MxLength length) => length.UnitType.ToPoints(length.Value);
		public static float ToPoints(this MxLength length, float basis) => ToPoints(length, [length], basis);
		public static float ToPoints(this MxLength length, IEnumerable<MxLength> allLengths, float basis) {
			if (!length.IsStar) return length.ToPoints();
			float absolutePointOffset = allLengths.Where(x => !x.IsStar).Select(x => x.ToPoints()).Sum();
			float percentOffset = allLengths.Where(x => x.UnitType == MxUnitType.Star).Select(x => x.Value).Sum();
			// Example: basis 500 with [100pt, 1*, 3*] leaves 400, and the 3* length gets 400 / 4 *
			// 3 = 300. The leftover is clamped at zero when the fixed lengths exceed the basis.
			return Math.Max(0, basis - absolutePointOffset) / percentOffset * length.Value;
		}
		public static float ToPoints(this IEnumerable<MxLength> lengths, IEnumerable<MxLength> allLengths, float basis) {
			float absolutePointOffset = allLengths.Where(x => !x.IsStar).Select(x => x.ToPoints()).Sum();
			float percentOffset = allLengths.Where(x => x.IsStar).Select(x => x.Value).Sum();
			float totalPercent = lengths.Where(x => x.IsStar).Select(x => x.Value).Sum();
			float totalPoints = lengths.Where(x => !x.IsStar).Select(x => x.ToPoints()).Sum();
			// With no star lengths the proportional share is skipped, which also keeps the
			// division below off zero.
			if (percentOffset == 0) return totalPoints;
			return Math.Max(0, basis - absolutePointOffset) / percentOffset * totalPercent + totalPoints;
		}
	}
}
