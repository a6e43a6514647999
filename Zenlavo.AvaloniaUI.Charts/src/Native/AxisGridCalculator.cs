/*
 * Picks readable grid spacings by rounding a raw step down to a multiplier times a power of ten,
 * and lists the multiples of that spacing that cover a visible range.
 */
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts.Native;

static class AxisGridCalculator
{
    internal static readonly double[] LinearMultipliers = [1, 2, 5];
    internal static readonly double[] PolarMultipliers = [1, 1.5, 3, 4.5, 9];

    /// <summary>
    /// Value must be positive for Log10. For 0.37 the base is 0.1, giving 3.7, which falls between
    /// 2 and 5, so the result rounds down to 0.2.
    /// </summary>
    internal static double Round(double value, double[] multipliers)
    {
        double basePower = Math.Pow(10, Math.Floor(Math.Log10(value)));
        double matrixValue = value / basePower;
        int idx = Array.BinarySearch(multipliers, matrixValue);
        if (idx < 0)
        {
            idx = Math.Max(0, ~idx - 1);
        }
        return multipliers[idx] * basePower;
    }

    public static double CalculateAutoGridSpacing(double axisGridFactor, double rangeDelta, double screenDelta, double[] multipliers)
    {
        var result = 0.0;
        if (screenDelta > 0)
        {
            // At least two grid intervals, however short the screen length.
            var gridCount = Math.Max(2, Math.Round(screenDelta / axisGridFactor, MidpointRounding.AwayFromZero));
            var gridDistance = Math.Abs(rangeDelta) / gridCount;
            if (gridDistance > 0)
                result = Round(gridDistance, multipliers);
        }
        return result;
    }

    public static List<double> CalculateMajorValues(IMinMaxValues visualRange, double gridSpacing)
    {
        if (gridSpacing == 0)
        {
            return new List<double>();
        }
        // Runs from the multiple at or below Min to the one at or above Max, both included: range
        // [3,17] with spacing 5 gives 0, 5, 10, 15, 20.
        var min = Math.Floor(visualRange.Min / gridSpacing);
        var steps = (int)(Math.Ceiling(visualRange.Max / gridSpacing) - min);
        var values = new List<double>(steps);
        for (var j = 0; j <= steps; j++)
            values.Add((min + j) * gridSpacing);
        return values;
    }
}
