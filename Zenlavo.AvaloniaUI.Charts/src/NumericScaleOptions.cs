using System;
using System.Collections.Generic;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Provides options that are used to configure an <see cref="Axis"/> with a <see cref="ChartAxisScaleType.Numeric"/> scale type.
    /// </summary>
    public class NumericScaleOptions : LinearNumericScaleOptions {
        #region Static
        /// <summary>
        /// Identifies the <see cref="LogarithmicBase"/> property.
        /// </summary>
        public static readonly DirectProperty<NumericScaleOptions, double?> LogarithmicBaseProperty =
            AvaloniaProperty.RegisterDirect<NumericScaleOptions, double?>("LogarithmicBase",
                o => o.LogarithmicBase, (o, v) => o.LogarithmicBase = v);

        /// <summary>
        /// Identifies the <see cref="GridCalculator"/> property.
        /// </summary>
        public static readonly DirectProperty<NumericScaleOptions, INumericAxisGridCalculator?> GridCalculatorProperty =
            AvaloniaProperty.RegisterDirect<NumericScaleOptions, INumericAxisGridCalculator?>("GridCalculator",
                o => o.GridCalculator, (o, v) => o.GridCalculator = v);

        #endregion

        #region Fields
        private double? logarithmicBase;
        private double minAbsValue;
        private double minLogValue;
        private INumericAxisGridCalculator? gridCalculator;
        #endregion

        /// <summary>
        /// A logarithmic scale needs the data's smallest absolute value before it can convert
        /// values, so only then does the axis depend on data.
        /// </summary>
        internal override bool DependsOnData => logarithmicBase != null;

        internal override double[] Multipliers => AxisGridCalculator.LinearMultipliers;

        #region Properties

        /// <summary>
        /// Gets or sets the axis’ logarithmic base for the data presentation.
        /// </summary>
        /// <value>
        /// The axis’ logarithmic base for the data presentation; or <b>null</b> to disable the logarithmic scale.
        /// The default value is <b>null</b>.
        /// </value>
        public double? LogarithmicBase {
            get => logarithmicBase;
            set => SetAndRaise(LogarithmicBaseProperty, ref logarithmicBase, value);
        }

        /// <summary>
        /// Gets or sets the custom numeric axis grid calculator.
        /// </summary>
        /// <value>
        /// A custom numeric axis grid calculator. The default value is <b>null</b>.
        /// </value>
        public INumericAxisGridCalculator? GridCalculator {
            get => gridCalculator;
            set => SetAndRaise(GridCalculatorProperty, ref gridCalculator, value);
        }
        #endregion

        /// <summary>
        /// A custom calculator takes priority over a fixed spacing, and a fixed spacing takes
        /// priority over the automatic one.
        /// </summary>
        internal override IGridAlignment GetGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
            if (gridCalculator != null) {
                IList<NumericGridEntry> entries = gridCalculator.Calculate(refinedRange.Min, refinedRange.Max, screenDelta, axisGridFactor);
                return new CustomNumericGridAlignment(this, entries);
            }

            if (GridSpacing != null)
                return new NumericGridAlignment(GridSpacing.Value);

            // The automatic spacing is measured in internal units, so on a log scale it counts
            // powers of the base rather than raw values.
            double spacing = AxisGridCalculator.CalculateAutoGridSpacing(axisGridFactor, RefinedToInternal(refinedRange).Length(), screenDelta, Multipliers);
            // On a log scale the spacing is rounded to a whole number of decades, at least one, so
            // grid lines land on exact powers of the base.
            if (logarithmicBase != null)
                spacing = Math.Max(1, Math.Round(spacing, MidpointRounding.AwayFromZero));

            return new NumericGridAlignment(spacing);
        }

        /// <summary>
        /// Log mapping keeps the sign and shifts by minLogValue, so the smallest magnitude maps
        /// just above zero. For example, with base 10 and minLogValue -1, the value 100 maps to 3
        /// and -100 maps to -3. Zero, NaN and infinities fall through to the linear mapping.
        /// </summary>
        internal override double RefinedToInternal(double refinedValue, bool round) {
            if (logarithmicBase != null && double.IsFinite(refinedValue) && refinedValue != 0)
                return Math.Sign(refinedValue) * (Math.Log(Math.Abs(refinedValue), logarithmicBase.Value) - minLogValue);

            return base.RefinedToInternal(refinedValue, round);
        }

        /// <summary>
        /// This is the exact inverse of RefinedToInternal: with base 10 and minLogValue -1, the
        /// value 3 maps back to 100. Zero stays zero.
        /// </summary>
        internal override double InternalToRefined(double internalValue, bool round) {
            if (logarithmicBase != null && double.IsFinite(internalValue) && internalValue != 0)
                return Math.Sign(internalValue) * Math.Pow(logarithmicBase.Value, Math.Abs(internalValue) + minLogValue);

            return base.InternalToRefined(internalValue, round);
        }

        /// <summary>
        /// Must run before any log conversion, because minLogValue shifts every converted value.
        /// </summary>
        internal override void UpdateByData(double newMinAbsValue) {
            // A non-finite minimum, for example from empty data, falls back to 1.
            minAbsValue = double.IsFinite(newMinAbsValue) ? newMinAbsValue : 1;
            // One decade below the floor of the smallest magnitude keeps every nonzero value
            // positive in internal units. For example, with base 10 and a minimum of 0.5,
            // floor(-0.30) - 1 gives -2.
            minLogValue = logarithmicBase != null ? Math.Floor(Math.Log(minAbsValue, logarithmicBase.Value)) - 1 : 1;
        }
    }
}
