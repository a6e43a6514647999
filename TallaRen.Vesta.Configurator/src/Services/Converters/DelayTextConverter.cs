/*
 * Bound values pass through unchanged except the integer zero, which is replaced by the
 * ResManager.NotLimited text; the class returns itself as a XAML markup extension and supports
 * only one-way conversion.
 */
using System;
using System.Globalization;

using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;

using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class DelayTextConverter : MarkupExtension, IValueConverter
{
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // A boxed int 5, a string or null is returned as is; only an int equal to 0 is replaced.
        if (value is not int n || n != 0)
        {
            return value;
        }
        return ResManager.NotLimited;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
