/*
 * Defines a grid entry value type and the base options for linear numeric scales, where refined
 * and internal values are the same, so both conversions return their input and ignore rounding. A
 * set GridSpacing fixes the grid step. Otherwise the step is computed from the axis grid factor,
 * the internal range length, screenDelta and the subclass Multipliers.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public struct NumericGridEntry {
		public bool IsMajorValue { get; }
		public double Value { get; }

		/// <summary>
		/// Entries are major unless false is passed.
		/// </summary>
		public NumericGridEntry(double value, bool isMajorValue = true) {
			Value = value;
			IsMajorValue = isMajorValue;
		}
	}
	public abstract class LinearNumericScaleOptions : ScaleOptions {
		public static readonly DirectProperty<LinearNumericScaleOptions, double?> GridSpacingProperty =
			AvaloniaProperty.RegisterDirect<LinearNumericScaleOptions, double?>(
				nameof(GridSpacing),
				o => o.GridSpacing,
				(o, v) => o.GridSpacing = v
			);

		double? gridSpacing;

		public double? GridSpacing {
			get { return gridSpacing; }
			set { SetAndRaise(GridSpacingProperty, ref gridSpacing, value); }
		}
		internal override ScaleType ScaleType {
			get { return ScaleType.Numeric; }
		}

		internal abstract double[] Multipliers { get; }

		internal override IGridAlignment GetGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
			if(gridSpacing != null)
				return new NumericGridAlignment(gridSpacing.Value);
			return new NumericGridAlignment(AxisGridCalculator.CalculateAutoGridSpacing(axisGridFactor, RefinedToInternal(refinedRange).Length(), screenDelta, Multipliers));
		}
		/// <summary>
		/// The crosshair snaps to the same step as the grid, including a user-set spacing.
		/// </summary>
		internal override IGridAlignment GetCrosshairGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
			return GetGridAlignment(axisGridFactor, refinedRange, screenDelta);
		}
		internal override double RefinedToInternal(double refinedValue, bool round) {
			return refinedValue;
		}
		internal override double InternalToRefined(double internalValue, bool round) {
			return internalValue;
		}
	}
}
