using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Provides options that are used to configure an <see cref="Axis"/> with a <see cref="ChartAxisScaleType.TimeSpan"/> scale type.
    /// </summary>
    public class TimeSpanScaleOptions : ScaleOptions {
        #region Static
        /// <summary>
        /// Identifies the <see cref="GridSpacingFactor"/> property.
        /// </summary>
        public static readonly DirectProperty<TimeSpanScaleOptions, int?> GridSpacingFactorProperty =
            AvaloniaProperty.RegisterDirect<TimeSpanScaleOptions, int?>("GridSpacingFactor",
                o => o.GridSpacingFactor, (o, v) => o.GridSpacingFactor = v);

        /// <summary>
        /// Identifies the <see cref="MeasureUnitFactor"/> property.
        /// </summary>
        public static readonly DirectProperty<TimeSpanScaleOptions, int?> MeasureUnitFactorProperty =
            AvaloniaProperty.RegisterDirect<TimeSpanScaleOptions, int?>("MeasureUnitFactor",
                o => o.MeasureUnitFactor, (o, v) => o.MeasureUnitFactor = v);

        /// <summary>
        /// Identifies the <see cref="MeasureUnit"/> property.
        /// </summary>
        public static readonly DirectProperty<TimeSpanScaleOptions, TimeSpanUnit?> MeasureUnitProperty =
            AvaloniaProperty.RegisterDirect<TimeSpanScaleOptions, TimeSpanUnit?>("MeasureUnit",
                o => o.MeasureUnit, (o, v) => o.MeasureUnit = v);

        /// <summary>
        /// Identifies the <see cref="GridSpacingUnit"/> property.
        /// </summary>
        public static readonly DirectProperty<TimeSpanScaleOptions, TimeSpanUnit?> GridSpacingUnitProperty =
            AvaloniaProperty.RegisterDirect<TimeSpanScaleOptions, TimeSpanUnit?>("GridSpacingUnit",
                o => o.GridSpacingUnit, (o, v) => o.GridSpacingUnit = v);
        #endregion

        #region Fields
        int? gridSpacingFactor;
        int? measureUnitFactor;
        TimeSpanUnit? gridSpacingUnit;
        TimeSpanUnit? measureUnit;
        #endregion

        /// <summary>
        /// A missing factor, or one below 1, counts as 1, which keeps the division by the factor
        /// valid.
        /// </summary>
        int ActualMeasureUnitFactor => Math.Max(1, measureUnitFactor ?? 1);

        #region Properties

        /// <summary>
        /// Gets or sets the number of artifical <see cref="GridSpacingUnit"/> between neighboring grid lines.
        /// </summary>
        /// <value>
        /// Number of artifical <see cref="GridSpacingUnit"/> between neighboring grid lines. The default value is <b>null</b>.
        /// </value>
        public int? GridSpacingFactor {
            get => gridSpacingFactor;
            set => SetAndRaise(GridSpacingFactorProperty, ref gridSpacingFactor, value);
        }

        /// <summary>
        /// Gets or sets the number of artificial <see cref="MeasureUnit"/> units.
        /// </summary>
        /// <value>
        /// Number of artificial <see cref="MeasureUnit"/> units. The default value is <b>null</b>.
        /// </value>
        public int? MeasureUnitFactor {
            get => measureUnitFactor;
            set => SetAndRaise(MeasureUnitFactorProperty, ref measureUnitFactor, value);
        }

        /// <summary>
        /// Gets or sets the base measure unit used to translate data to the time span value.
        /// </summary>
        /// <value>
        /// A base measure unit used to translate datain order to obtain a time span value. The default value is <b>null</b>.
        /// </value>
        public TimeSpanUnit? MeasureUnit {
            get => measureUnit;
            set => SetAndRaise(MeasureUnitProperty, ref measureUnit, value);
        }

        /// <summary>
        /// Gets or sets the value that specifies the grid lines’ interval.
        /// </summary>
        /// <value>
        /// A value that specifies the grid lines’ interval. The default value is <b>null</b>.
        /// </value>
        public TimeSpanUnit? GridSpacingUnit {
            get => gridSpacingUnit;
            set => SetAndRaise(GridSpacingUnitProperty, ref gridSpacingUnit, value);
        }

        internal override ScaleType ScaleType => ScaleType.TimeSpan;
        #endregion

        /// <summary>
        /// Both the spacing factor and the spacing unit must be set to fix the grid. If either is
        /// missing, the spacing is chosen automatically.
        /// </summary>
        internal override IGridAlignment GetGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
            if (gridSpacingFactor == null || gridSpacingUnit == null)
                return TimeSpanGridAlignment.CalculateAuto(measureUnit, ActualMeasureUnitFactor, axisGridFactor, refinedRange, screenDelta);

            return new TimeSpanGridAlignment(gridSpacingUnit.Value, gridSpacingFactor.Value);
        }

        internal override IGridAlignment GetCrosshairGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
            // Crosshair snapping steps by one measure unit. With no unit set, this uses the enum
            // default and the raw factor. Unlike ActualMeasureUnitFactor, a factor of zero or less
            // is not clamped here.
            return new TimeSpanGridAlignment(MeasureUnit.GetValueOrDefault(), MeasureUnitFactor ?? 1);
        }

        internal override double RefinedToInternal(double refinedValue, bool round) {
            // Values outside the TimeSpan range, and NaN, map to 0 instead of overflowing later
            // conversions.
            if (double.IsNaN(refinedValue) || refinedValue < TimeSpan.MinValue.TotalMilliseconds || refinedValue > TimeSpan.MaxValue.TotalMilliseconds)
                return 0;

            if (measureUnit != null) {
                // For example, with a unit of Minute and a factor of 5, the value 600000 ms maps
                // to 2. With rounding, the result is floored to a whole step.
                double result = refinedValue / (measureUnit.Value.ToRefined() * ActualMeasureUnitFactor);
                return round ? Math.Floor(result) : result;
            }

            return refinedValue;
        }

        /// <summary>
        /// Values outside the range are not clamped here, unlike RefinedToInternal.
        /// </summary>
        internal override double InternalToRefined(double internalValue, bool round) {
            if (measureUnit != null) {
                double result = internalValue * (measureUnit.Value.ToRefined() * ActualMeasureUnitFactor);
                return round ? Math.Floor(result) : result;
            }

            return internalValue;
        }
    }
}
