/*
 * Binding converter that maps an EOrientation to a horizontal alignment: Right gives Center, every
 * other orientation gives Left, and a value that is not an EOrientation falls back to Center.
 */
using TallaRen.Vesta.Common.Enums;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using System;
using System.Globalization;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class OrientationConverter : MarkupExtension, IValueConverter
{
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        EOrientation orientation;
        if (value is EOrientation v)
        {
            orientation = v;
        }
        else
        {
            return HorizontalAlignment.Center;
        }

        // For example, EOrientation.Right gives Center, and any other member gives Left.
        return orientation == EOrientation.Right ? HorizontalAlignment.Center : HorizontalAlignment.Left;
    }

    /// <summary>
    /// Conversion back is not supported; null is returned for any input.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return null;
    }
}
