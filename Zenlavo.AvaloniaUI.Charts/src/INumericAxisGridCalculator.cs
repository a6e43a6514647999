/*
 * Contract that produces numeric grid entries for a visible range, given the axis length and tick
 * spacing.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts;

public interface INumericAxisGridCalculator {
    IList<NumericGridEntry> Calculate(double visualRangeMin, double visualRangeMax, double axisLength, double ticksDistance);
}
