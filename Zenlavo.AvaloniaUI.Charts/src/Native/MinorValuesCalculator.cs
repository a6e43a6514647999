/*
 * Spaces a set number of minor grid values evenly between each pair of neighbouring major values,
 * measuring each gap in the scale's refined units.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public static class MinorValuesCalculator
    {
        public static List<double> CalculateAuto(ScaleOptions options, List<double> majorValues, int minorCount)
        {
            var values = new List<double>();
            if (minorCount > 0)
            {
                for (var i = 0; i < (majorValues.Count - 1); i++)
                {
                    // Example, with a scale whose conversions leave values unchanged: majors 0 and
                    // 10 with minorCount 4 give a step of 2 and minors 2, 4, 6 and 8. A gap whose
                    // lower major is negative is stepped back from the upper major instead. Fewer
                    // than two majors give an empty list.
                    var step = options.InternalToRefined(majorValues[i + 1] - majorValues[i], false) / (minorCount + 1);
                    for (var j = 1; j <= minorCount; j++)
                    {
                        values.Add(majorValues[i] >= 0d
                            ? majorValues[i] + options.RefinedToInternal(step * j, false)
                            : majorValues[i + 1] - options.RefinedToInternal(step * j, false));
                    }
                }
            }
            return values;
        }
    }
}
