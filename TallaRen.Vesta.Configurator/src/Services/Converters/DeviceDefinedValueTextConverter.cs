/*
 * Binding converter that shows any numeric value equal to zero as the
 * ResManager.ValueIsSetOnDevice text and returns nonzero values unchanged; it returns itself as a
 * XAML markup extension and converts one way only.
 */
using System;
using System.Globalization;

using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;

using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class DeviceDefinedValueTextConverter : MarkupExtension, IValueConverter
{
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Convert.ToDecimal lets ints, doubles and numeric strings be compared with zero, so 0,
        // 0.0 and "0" all map to the device text; null converts to 0, and a non-numeric string
        // throws.
        if (System.Convert.ToDecimal(value, culture) != 0)
        {
            return value;
        }
        return ResManager.ValueIsSetOnDevice;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
