/*
 * Picks black or white text for a background brush: black on light colors, white on dark ones,
 * judged by the average of the RGB channels.
 */
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;
using System;
using System.Globalization;

namespace SyvaRa;

public class ColorTextConverter : IValueConverter
{
    public static readonly ColorTextConverter Instance = new ColorTextConverter();

    private static readonly SolidColorBrush solidColorBrushBlack = new(Avalonia.Media.Colors.Black);
    private static readonly SolidColorBrush solidColorBrushWhite = new(Avalonia.Media.Colors.White);

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if ((value as SolidColorBrush) is SolidColorBrush solidColorBrush)
        {
            // The channel sum is an int, so the division truncates: R=200, G=100, B=50 gives 350/3
            // = 116, which selects white.
            double color = (solidColorBrush.Color.R + solidColorBrush.Color.G + solidColorBrush.Color.B) / 3;

            // An average of exactly 128 still gives white.
            if (color > 128)
                return solidColorBrushBlack;
            else
                return solidColorBrushWhite;
        }
        // Null or any brush that is not a SolidColorBrush is reported as a binding error.
        return new BindingNotification(new InvalidCastException(), BindingErrorType.Error);
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value;
    }
}
