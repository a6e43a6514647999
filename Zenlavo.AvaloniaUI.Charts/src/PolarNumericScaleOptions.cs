/*
 * Linear numeric scale options whose grid spacing comes from AxisGridCalculator.PolarMultipliers.
 */
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class PolarNumericScaleOptions : LinearNumericScaleOptions {
        internal override double[] Multipliers => AxisGridCalculator.PolarMultipliers;
    }
}
