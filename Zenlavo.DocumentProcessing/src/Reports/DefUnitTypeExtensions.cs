/*
 * Converts numbers between points and the fixed units in both directions, using the pagination
 * drawing converters and casting their results to float.
 */
using Zenlavo.DocumentProcessing.Pagination.Drawing;

namespace Zenlavo.DocumentProcessing.Reports {
	public static class DefUnitTypeExtensions {
		public static float ToPoints(this MxUnitType unitType, float value) {
			switch (unitType) {
				case MxUnitType.Point:
					return value;
				case MxUnitType.Pixel:
					return (float)ConvertPixels.ToPoints(value);
				case MxUnitType.Millimeter:
					return (float)ConvertMillimeters.ToPoints(value);
				case MxUnitType.Hundredth:
					return (float)ConvertHundredths.ToPoints(value);
				case MxUnitType.Star:
				case MxUnitType.Auto:
				// Star and Auto have no absolute size, so they and any unlisted unit convert to
				// zero.
				default:
					return 0;
			}
		}
		/// <summary>
		/// Inverse of ToPoints for the fixed units; MxLength.FromPoints uses it to express a paper
		/// size in a length's own unit.
		/// </summary>
		public static float FromPoints(this MxUnitType unitType, float value) {
			switch (unitType) {
				case MxUnitType.Point:
					return value;
				case MxUnitType.Pixel:
					return (float)ConvertPoints.ToPixels(value);
				case MxUnitType.Millimeter:
					return (float)ConvertPoints.ToMillimeters(value);
				case MxUnitType.Hundredth:
					return (float)ConvertPoints.ToHundredths(value);
				case MxUnitType.Star:
				case MxUnitType.Auto:
				default:
					return 0;
			}
		}
	}
}
