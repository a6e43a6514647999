/*
 * Serves a fixed set of user grid entries, converted once to internal units and split into major
 * and minor lists. Both lists are returned unchanged whatever range or minor count is asked for.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public class CustomNumericGridAlignment : IGridAlignment
{
    readonly List<double> customMajorValues = [];
    readonly List<double> customMinorValues = [];

    public CustomNumericGridAlignment(NumericScaleOptions options, IList<NumericGridEntry> values)
    {
        foreach (var item in values)
        {
            var internalValue = options.RefinedToInternal(item.Value, false);
            if (item.IsMajorValue)
            {
                customMajorValues.Add(internalValue);
            }
            else
            {
                customMinorValues.Add(internalValue);
            }
        }
    }

    public bool IsEven(double internalValue)
    {
        // Parity of the value's position in the major list; a value not in the list gets index -1
        // and counts as odd.
        return customMajorValues.IndexOf(internalValue) % 2 == 0;
    }

    public string Format(object value)
    {
        if (value is double numericValue)
        {
            return NumericGridAlignment.FormatWithSuffix(numericValue, 1);
        }
        // Doubles are formatted with a suffix; other values fall back to ToString.
        return value.ToString() ?? string.Empty;
    }

    public List<double> GetMajorValues(ScaleOptions options, IMinMaxValues internalRange)
    {
        return customMajorValues;
    }

    public List<double> GetMinorValues(ScaleOptions options, List<double> majorValues, int minorCount)
    {
        return customMinorValues;
    }
}
