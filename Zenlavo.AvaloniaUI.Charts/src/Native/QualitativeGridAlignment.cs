/*
 * Aligns a category axis grid to a whole-number spacing of at least one, and labels each value by
 * its own string form.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public class QualitativeGridAlignment : IGridAlignment
    {
        public int GridSpacing { get; }

        public QualitativeGridAlignment(int gridSpacing)
        {
            if (gridSpacing < 1)
                throw new ArgumentException();
            GridSpacing = gridSpacing;
        }

        public bool IsEven(double internalValue)
        {
            // With spacing 2, the value 6 rounds to step 3, so it is not even.
            return ((int)Math.Round(internalValue / GridSpacing) % 2) == 0;
        }

        public string Format(object value)
        {
            return value.ToString();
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
