/*
 * Aligns a time-span axis grid to a whole multiple of a time unit. CalculateAuto picks that unit
 * and multiple from how much data falls within one target grid distance on screen.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public class TimeSpanGridAlignment : IGridAlignment
    {
        public static TimeSpanGridAlignment CalculateAuto(TimeSpanUnit? measureUnit, int measureUnitFactor, double gridDistance, IMinMaxValues range, double screenDelta)
        {
            TimeSpanUnit SelectUnit(TimeSpanUnit unit, double target)
            {
                // Walks down from the starting unit through Previous() while the unit's refined
                // size is larger than the target, and stops at Millisecond.
                return unit != TimeSpanUnit.Millisecond && unit.ToRefined() > target ? SelectUnit(unit.Previous(), target) : unit;
            }

            if (screenDelta > 0)
            {
                // This is the data span covered by one grid distance on screen. For example, a
                // span of 1000 shown across 500 pixels with a grid distance of 50 gives 1000 / 10
                // = 100.
                var internalDistance = Math.Abs(range.Length()) / (screenDelta / gridDistance);
                var gridUnit = SelectUnit(TimeSpanUnit.Day, internalDistance);

                // Counts how many of the chosen units are needed to cover the distance, with a
                // minimum of one; a distance of 2.5 units gives 3.
                var factor = Math.Max(1, (int)Math.Ceiling(internalDistance / gridUnit.ToRefined()));
                // A requested measure unit wins when it compares greater than the chosen unit in
                // enum order, or when it is the same unit with a larger factor.
                if (measureUnit != null && (measureUnit.Value > gridUnit ||
                                            ((measureUnit == gridUnit) && (measureUnitFactor > factor))))
                {
                    gridUnit = measureUnit.Value;
                    factor = measureUnitFactor;
                }
                return new TimeSpanGridAlignment(gridUnit, factor);
            }
            // Without positive screen space there is nothing to measure, so one millisecond is
            // used.
            return new TimeSpanGridAlignment(TimeSpanUnit.Millisecond, 1);
        }
        public TimeSpanUnit Unit { get; }

        public int Factor { get; }

        public TimeSpanGridAlignment(TimeSpanUnit unit, int factor)
        {
            if (factor < 1)
                throw new ArgumentException();
            Unit = unit;
            Factor = factor;
        }

        public bool IsEven(double internalValue)
        {
            return ((int)Math.Round(internalValue / (Unit.ToRefined() * Factor)) % 2) == 0;
        }

        public string Format(object value)
        {
            return value.ToString() ?? string.Empty;
        }

        public List<double> GetMajorValues(ScaleOptions options, IMinMaxValues internalRange)
        {
            // Converts one unit to internal values before multiplying by the factor.
            return AxisGridCalculator.CalculateMajorValues(internalRange, options.RefinedToInternal(Unit.ToRefined(), true) * Factor);
        }

        public List<double> GetMinorValues(ScaleOptions options, List<double> majorValues, int minorCount)
        {
            return MinorValuesCalculator.CalculateAuto(options, majorValues, minorCount);
        }
    }
}
