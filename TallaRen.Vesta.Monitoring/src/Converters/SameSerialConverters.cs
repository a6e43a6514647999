using System.Globalization;
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace TallaRen.Vesta.Common.UI.Converters;

/// <summary>
/// Row background of the duplicate-address check: red for a unit that shares its address (the
/// legend's red square), the theme's own background otherwise.
/// </summary>
public sealed class SameSerialColorConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is true ? Brushes.Red : AvaloniaProperty.UnsetValue;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// Row text of the duplicate-address check: white on the red of a shared address, the theme's own
/// text colour otherwise.
/// </summary>
public sealed class SameSerialFontColorConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is true ? Brushes.White : AvaloniaProperty.UnsetValue;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
