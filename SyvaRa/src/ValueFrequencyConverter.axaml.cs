/*
 * Shows a double value divided by a scale given as a string parameter, and multiplies it back into
 * a decimal when the user edits it.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using System;
using System.Globalization;

namespace SyvaRa;

public class ValueFrequencyConverter : IValueConverter
{
    public static readonly ValueFrequencyConverter Instance = new ValueFrequencyConverter();
    
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value != null)
        {
            // If parsing fails, the divisor is 0, and double division then yields infinity or NaN
            // instead of throwing. The text is parsed with the current culture.
            double.TryParse((string)parameter, out double parameterDouble);

            // A value of 1500000 with parameter "1000" shows as 1500.
            return (double)value / parameterDouble;
        }
            

        return null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if(value != null)
        {
            double.TryParse((string)parameter, out double parameterDouble);

            // Unparsable input becomes 0, so the result is 0m rather than null.
            double.TryParse(value.ToString(), out double valueTextDouble);

            object valueConverted;

            try
            {
                // Casting to decimal throws for NaN, infinity or out-of-range values; the catch
                // turns that into null. For example, "1.5" with "1000" gives 1500m.
                valueConverted = (decimal)((double)valueTextDouble * (double)parameterDouble);
            }
            catch
            {
                valueConverted = null;
            }

            return valueConverted;
        }
        else
            return null;
    }
}
