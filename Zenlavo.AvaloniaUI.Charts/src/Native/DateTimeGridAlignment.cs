/*
 * Places grid lines on whole date and time steps of one unit times a factor. CalculateAuto picks
 * the unit and factor from the range shown per grid interval, and a measure unit can force a
 * coarser step. GetMajorValues walks the steps across the visible range and converts each one back
 * to the axis's internal units.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public class DateTimeGridAlignment : IGridAlignment
{
    public static DateTimeGridAlignment CalculateAuto(DateTimeUnit? measureUnit, int measureUnitFactor, double gridDistance, IMinMaxValues range, double screenDelta)
    {
        // Steps down from the given unit to the largest unit whose size fits the target, stopping
        // at Millisecond.
        DateTimeUnit SelectUnit(DateTimeUnit unit, double target)
        {
            if (unit != DateTimeUnit.Millisecond && unit.Size() > target)
            {
                return SelectUnit(unit.Previous(), target);
            }
            return unit;
        }

        if (screenDelta > 0)
        {
            // rangeTarget is the range length each grid interval should cover, given screenDelta /
            // gridDistance intervals.
            var rangeTarget = Math.Abs(range.Length()) / (screenDelta / gridDistance);
            var unit = SelectUnit(DateTimeUnit.Year, rangeTarget);
            // If rangeTarget is 2.5 times the chosen unit's size, the factor is 3.
            var factor = Math.Max(1, (int)Math.Ceiling(rangeTarget / unit.Size()));
            // A coarser measure unit, or the same unit with a larger factor, overrides the
            // automatic choice.
            if (measureUnit != null && (measureUnit.GetValueOrDefault() > unit || (measureUnit == unit && measureUnitFactor > factor)))
            {
                unit = measureUnit.GetValueOrDefault();
                factor = measureUnitFactor;
            }
            return new DateTimeGridAlignment(unit, factor);
        }
        // Without screen length, the finest step is used.
        return new DateTimeGridAlignment(DateTimeUnit.Millisecond, 1);
    }

    public DateTimeUnit Unit { get { return unit; } }
    public int Factor { get { return factor; } }

    readonly DateTimeUnit unit;
    readonly int factor;

    public DateTimeGridAlignment(DateTimeUnit unit, int factor)
    {
        if (factor < 1)
        {
            throw new ArgumentException();
        }
        this.unit = unit;
        this.factor = factor;
    }

    public bool IsEven(double internalValue)
    {
        // Parity of the value's step index in this unit and factor.
        return (int)DateTimeUnitExtensions.NativeToInternal(unit, factor, DateTimeScaleTypeMap.RefinedToNative(internalValue)) % 2 == 0;
    }

    public string Format(object value)
    {
        DateTime dt;
        if (value is DateTime valueDt)
        {
            dt = valueDt;
        }
        else
        {
            return value.ToString() ?? string.Empty;
        }
        // DateTime values use the unit's format; anything else uses ToString.
        return unit.Format(dt);
    }

    public List<double> GetMajorValues(ScaleOptions options, IMinMaxValues internalRange)
    {
        double ToGridInternal(double refinedValue)
        {
            return DateTimeScaleOptions.RefinedToInternal(unit, factor, refinedValue, false);
        }

        double ToMeasureUnitInternal(double gridInternal)
        {
            return options.RefinedToInternal(DateTimeScaleOptions.InternalToRefined(unit, factor, gridInternal, false));
        }

        var refinedRange = options.InternalToRefined(internalRange);
        // gridRange counts steps of unit × factor, so consecutive integers are consecutive grid
        // lines.
        var gridRange = new MinMaxValues(ToGridInternal(refinedRange.Min), ToGridInternal(refinedRange.Max));
        double val = Math.Floor(gridRange.Min);
        // The first step is added before the loop, so at least one value is returned, from
        // floor(min) through ceil(max).
        var list = new List<double>
        {
            ToMeasureUnitInternal(val++)
        };
        while (val <= Math.Ceiling(gridRange.Max))
        {
            list.Add(ToMeasureUnitInternal(val++));
        }
        return list;
    }

    public List<double> GetMinorValues(ScaleOptions options, List<double> majorValues, int minorCount)
    {
        return MinorValuesCalculator.CalculateAuto(options, majorValues, minorCount);
    }
}
