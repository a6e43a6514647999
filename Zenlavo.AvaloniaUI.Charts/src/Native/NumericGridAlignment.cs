/*
 * Aligns a numeric axis grid to a fixed spacing and formats labels with metric suffixes, choosing
 * the decimal places from the spacing when no suffix applies.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public class NumericGridAlignment : IGridAlignment
    {
        private static readonly char[] SupSuffixes =
        {
            'k',
            'M',
            'G',
            'T',
            'P',
            'E',
            'Z',
            'Y',
            'R',
            'Q'
        };

        private static readonly char[] SubSuffixes =
        {
            'm',
            'μ',
            'n',
            'p',
            'f',
            'a',
            'z',
            'y',
            'r',
            'q'
        };

        internal static string FormatWithSuffix(double value, double gridSpacing)
        {
            if (value == 0d || !double.IsFinite(value))
                return value.ToString();

            // This is the thousands exponent of the value: 2500 gives 1 and is shown as "2.5k",
            // and 0.004 gives −1 and is shown as "4m". Values from 1 up to 1000 give 0 and take no
            // suffix.
            var mag = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
            var scaled = value * Math.Pow(1000, -mag);
            if (mag > 0 && mag < SupSuffixes.Length)
                return scaled.ToString("#.##") + SupSuffixes[mag - 1];
            if (mag < 0 && -mag < SubSuffixes.Length)
                return scaled.ToString("#.##") + SubSuffixes[-mag - 1];

            // Precision follows the spacing: 0.05 gives ceil(|log10 0.05|) = 2 decimals and 0.001
            // gives 3, while a spacing of 1 or more allows at most two.
            if (gridSpacing >= 1)
                return scaled.ToString("#.##");
            if (gridSpacing > 0)
            {
                var count = (int)Math.Ceiling(Math.Abs(Math.Log10(gridSpacing)));
                return scaled.ToString("#." + new string('#', count));
            }
            return value.ToString();
        }

        public double GridSpacing { get; }

        public NumericGridAlignment(double gridSpacing)
        {
            // Zero passes this check, and only a negative spacing is rejected.
            if (gridSpacing < 0)
                throw new ArgumentException();
            GridSpacing = gridSpacing;
        }

        public bool IsEven(double internalValue)
        {
            // Rounds to the nearest grid step and tests its parity. For example, with spacing 5,
            // the value 15 is step 3 and so is odd.
            return ((int)Math.Round(internalValue / GridSpacing) % 2) == 0;
        }

        public string Format(object value)
        {
            if (value is double dValue)
                return FormatWithSuffix(dValue, GridSpacing);
            return value.ToString() ?? string.Empty;
        }

        public List<double> GetMajorValues(ScaleOptions options, IMinMaxValues internalRange)
        {
            return AxisGridCalculator.CalculateMajorValues(internalRange, GridSpacing);
        }

        public List<double> GetMinorValues(ScaleOptions options, List<double> majorValues, int minorCount)
        {
            return MinorValuesCalculator.CalculateAuto(options, majorValues, minorCount);
        }
    }
}
