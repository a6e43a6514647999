/*
 * Configures a qualitative axis. Values pass through unchanged between refined and internal form,
 * and grid lines are spaced a whole number of positions apart. That spacing is either GridSpacing
 * or an automatic value rounded to at least 1, and the crosshair uses the same alignment as the
 * grid.
 */
using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Provides options that are used to configure an <see cref="Axis"/> with a <see cref="ChartAxisScaleType.Qualitative"/> scale type.
    /// </summary>
    public class QualitativeScaleOptions : ScaleOptions {
        #region Static
        /// <summary>
        /// Identifies the <see cref="GridSpacing"/> property.
        /// </summary>
        public static readonly DirectProperty<QualitativeScaleOptions, int?> GridSpacingProperty =
            AvaloniaProperty.RegisterDirect<QualitativeScaleOptions, int?>("GridSpacing",
                o => o.GridSpacing, (o, v) => o.GridSpacing = v);

        /// <summary>
        /// Rounds half away from zero and clamps to at least 1, so automatic spacing is never zero.
        /// For example, 0.4 gives 1 and 2.5 gives 3.
        /// </summary>
        static int Round(double value) {
            return (int)Math.Max(1, Math.Round(value, MidpointRounding.AwayFromZero));
        }
        #endregion

        #region Fields
        private int? gridSpacing;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the distance between adjacent grid lines.
        /// </summary>
        /// <value>The distance between adjacent grid lines.</value>
        public int? GridSpacing {
            get => gridSpacing;
            set => SetAndRaise(GridSpacingProperty, ref gridSpacing, value);
        }

        internal override ScaleType ScaleType => ScaleType.Qualitative;

        #endregion

        internal override IGridAlignment GetGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
            // A set GridSpacing is used as given. Otherwise the range length is measured through
            // RefinedToInternal, which is the identity here, and scored with the linear
            // multipliers.
            int actualSpacing = gridSpacing ?? Round(AxisGridCalculator.CalculateAutoGridSpacing(axisGridFactor, RefinedToInternal(refinedRange).Length(), screenDelta, AxisGridCalculator.LinearMultipliers));
            return new QualitativeGridAlignment(actualSpacing);
        }

        /// <summary>
        /// Lets crosshair snapping land on the same positions as the grid lines.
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
