/*
 * Produces major grid values for a range, then minor values derived from those majors, and formats
 * labels.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface IGridAlignment {
    bool IsEven(double internalValue);
    string Format(object value);
    List<double> GetMajorValues(ScaleOptions options, IMinMaxValues internalRange);
    List<double> GetMinorValues(ScaleOptions options, List<double> majorValues, int minorCount);
}
