using Avalonia.Data.Converters;
using System.Globalization;

namespace SyvaRa;

/// <summary>
/// Shows a duration as hh:mm:ss; a number is taken as seconds.
/// </summary>
public class TimeSpanConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        TimeSpan? time = value switch
        {
            TimeSpan t => t,
            double d when !double.IsNaN(d) && !double.IsInfinity(d) => TimeSpan.FromSeconds(d),
            int i => TimeSpan.FromSeconds(i),
            long l => TimeSpan.FromSeconds(l),
            _ => null
        };
        return time?.ToString(@"hh\:mm\:ss", culture);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        TimeSpan.TryParse(value?.ToString(), culture, out var time) ? time : null;
}
