/*
 * Configures a date-time axis scale. It converts values between the refined scale and an internal
 * scale defined by MeasureUnit and its factor, and it picks the grid alignment. With no
 * MeasureUnit both conversions return their input. With a unit set, the conversions go through
 * DateTimeScaleTypeMap and DateTimeUnitExtensions using the clamped factor. Grid spacing is fixed
 * only when both GridSpacingUnit and GridSpacingFactor are set; otherwise it is calculated
 * automatically.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public class DateTimeScaleOptions : ScaleOptions {
		/// <summary>
		/// Maps the refined value to native via the type map, then to internal units for the unit
		/// and factor. Rounding floors the result, so 3.7 becomes 3 and -0.2 becomes -1.
		/// </summary>
		internal static double RefinedToInternal(DateTimeUnit unit, int factor, double refinedValue, bool round) {
			double value = DateTimeUnitExtensions.NativeToInternal(unit, factor, DateTimeScaleTypeMap.RefinedToNative(refinedValue));
			return round ? System.Math.Floor(value) : value;
		}
		/// <summary>
		/// When rounding, floors before converting. It then converts the magnitude and restores the
		/// sign, so the native conversion only ever sees a non-negative value: with rounding, -2.5
		/// becomes -3, is converted as 3, and the result is negated.
		/// </summary>
		internal static double InternalToRefined(DateTimeUnit unit, int factor, double internalValue, bool round) {
			if(round)
				internalValue = System.Math.Floor(internalValue);
			return System.Math.Sign(internalValue) * DateTimeScaleTypeMap.NativeToRefined(DateTimeUnitExtensions.InternalToNative(unit, factor, System.Math.Abs(internalValue)));
		}


		public static readonly DirectProperty<DateTimeScaleOptions, int?> GridSpacingFactorProperty =
			AvaloniaProperty.RegisterDirect<DateTimeScaleOptions, int?>(
				nameof(GridSpacingFactor),
				o => o.GridSpacingFactor,
				(o, v) => o.GridSpacingFactor = v
			);
		public static readonly DirectProperty<DateTimeScaleOptions, int?> MeasureUnitFactorProperty =
			AvaloniaProperty.RegisterDirect<DateTimeScaleOptions, int?>(
				nameof(MeasureUnitFactor),
				o => o.MeasureUnitFactor,
				(o, v) => o.MeasureUnitFactor = v
			);
		public static readonly DirectProperty<DateTimeScaleOptions, DateTimeUnit?> MeasureUnitProperty =
			AvaloniaProperty.RegisterDirect<DateTimeScaleOptions, DateTimeUnit?>(
				nameof(MeasureUnit),
				o => o.MeasureUnit,
				(o, v) => o.MeasureUnit = v
			);
		public static readonly DirectProperty<DateTimeScaleOptions, DateTimeUnit?> GridSpacingUnitProperty =
			AvaloniaProperty.RegisterDirect<DateTimeScaleOptions, DateTimeUnit?>(
				nameof(GridSpacingUnit),
				o => o.GridSpacingUnit,
				(o, v) => o.GridSpacingUnit = v
			);

		int? gridSpacingFactor;
		int? measureUnitFactor;
		DateTimeUnit? gridSpacingUnit;
		DateTimeUnit? measureUnit;

		/// <summary>
		/// Clamps the factor to at least 1: null, 0 and -4 all become 1, while 3 stays 3.
		/// </summary>
		int ActualMeasureUnitFactor { get { return System.Math.Max(1, measureUnitFactor ?? 1); } }

		public int? GridSpacingFactor {
			get { return gridSpacingFactor; }
			set { SetAndRaise(GridSpacingFactorProperty, ref gridSpacingFactor, value); }
		}
		public int? MeasureUnitFactor {
			get { return measureUnitFactor; }
			set { SetAndRaise(MeasureUnitFactorProperty, ref measureUnitFactor, value); }
		}
		public DateTimeUnit? MeasureUnit {
			get { return measureUnit; }
			set { SetAndRaise(MeasureUnitProperty, ref measureUnit, value); }
		}
		public DateTimeUnit? GridSpacingUnit {
			get { return gridSpacingUnit; }
			set { SetAndRaise(GridSpacingUnitProperty, ref gridSpacingUnit, value); }
		}
		internal override ScaleType ScaleType {
			get { return ScaleType.DateTime; }
		}

		internal override IGridAlignment GetGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
			// Setting only one of the two grid properties still falls back to the automatic
			// calculation.
			if(gridSpacingFactor == null || gridSpacingUnit == null)
				return DateTimeGridAlignment.CalculateAuto(measureUnit, ActualMeasureUnitFactor, axisGridFactor, refinedRange, screenDelta);
			return new DateTimeGridAlignment(gridSpacingUnit.Value, gridSpacingFactor.Value);
		}
		internal override IGridAlignment GetCrosshairGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
			// A null MeasureUnit becomes the enum's default value and a null factor becomes 1.
			return new DateTimeGridAlignment(MeasureUnit.GetValueOrDefault(), MeasureUnitFactor.GetValueOrDefault(1));
		}
		internal override double RefinedToInternal(double refinedValue, bool round) {
			// With no measure unit the value passes through unchanged and round is ignored.
			if(measureUnit == null)
				return refinedValue;
			return RefinedToInternal(measureUnit.Value, ActualMeasureUnitFactor, refinedValue, round);
		}
		internal override double InternalToRefined(double internalValue, bool round) {
			if(measureUnit == null)
				return internalValue;
			return InternalToRefined(measureUnit.Value, ActualMeasureUnitFactor, internalValue, round);
		}
	}
}
