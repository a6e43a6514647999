/*
 * Shows a fraction as a percentage and turns edited percentage text back into a decimal fraction.
 */
using Avalonia.Data.Converters;
using System;
using System.Globalization;

namespace SyvaRa;

public class ValuePercentConverter : IValueConverter
{
    public static readonly ValuePercentConverter Instance = new ValuePercentConverter();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if(value is double)
        {
            double doubleValue = (double)value;

            // 0.25 becomes 25. Any value that is not a double, including null, gives null.
            return doubleValue * 100;
        }
        else
        return null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The text form of any value is parsed with the current culture, and null or unparsable
        // input falls through to a null result.
        bool valueIsDouble = double.TryParse(value?.ToString(), out double valueDouble);

        if (valueIsDouble)
        {

            // 25 becomes 0.25m; the result is a decimal, not the double that Convert accepts.
            object valueResult = (decimal)(valueDouble / 100);

            return valueResult;

        }

        return null;
    }
}
