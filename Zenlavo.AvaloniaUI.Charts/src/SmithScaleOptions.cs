/*
 * Scale options that hold one SmithGridAlignment and return it for both grid and crosshair,
 * whatever the factor, range or screen size. Values are not transformed between refined and
 * internal form, and the scale reports itself as Numeric.
 */
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class SmithScaleOptions : ScaleOptions {
        private readonly SmithGridAlignment alignment;

        internal override ScaleType ScaleType => ScaleType.Numeric;

        /// <summary>
        /// The owner supplies the alignment, as SmithAxisX does, and the same instance is returned
        /// on every call.
        /// </summary>
        internal SmithScaleOptions(SmithGridAlignment alignment) {
            this.alignment = alignment;
        }

        internal override IGridAlignment GetGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
            return alignment;
        }

        internal override IGridAlignment GetCrosshairGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta) {
            return alignment;
        }

        internal override double RefinedToInternal(double refinedValue, bool round) {
            return refinedValue;
        }

        internal override double InternalToRefined(double internalValue, bool round) {
            return internalValue;
        }
    }
}
