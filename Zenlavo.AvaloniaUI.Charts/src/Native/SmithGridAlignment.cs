/*
 * Supplies a fixed set of grid values, such as the positive-only list or the full signed list, no
 * matter what range is visible, and spaces minor values between them.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public class SmithGridAlignment : IGridAlignment
    {
        public static readonly List<double> PositiveGridValues = new List<double>
        {
            0,
            0.2,
            0.5,
            1,
            2,
            5,
            10,
            30,
        };

        public static readonly List<double> AllGridValues = new List<double>
        {
            -30,
            -10,
            -5,
            -2,
            -1,
            -0.5,
            -0.2,
            0,
            0.2,
            0.5,
            1,
            2,
            5,
            10,
            30,
            double.PositiveInfinity,
        };

        private readonly List<double> gridValues;

        public SmithGridAlignment(List<double> gridValues)
        {
            this.gridValues = gridValues;
        }

        public bool IsEven(double internalValue)
        {
            // No step is treated as even.
            return false;
        }

        public string Format(object value)
        {
            // The value must be a boxed double or the cast throws. A spacing of 0.01 allows two
            // decimals for values from 1 up to 1000.
            return NumericGridAlignment.FormatWithSuffix((double)value, 0.01);
        }

        public List<double> GetMajorValues(ScaleOptions options, IMinMaxValues internalRange)
        {
            // Returns the stored list itself, not a copy, whatever the range.
            return gridValues;
        }

        public List<double> GetMinorValues(ScaleOptions options, List<double> majorValues, int minorCount)
        {
            return MinorValuesCalculator.CalculateAuto(options, majorValues, minorCount);
        }
    }
}
