using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Common.UI.Converters;

/// <summary>
/// Gives TrueValue for true, FalseValue for false. A value that is no bool counts as true when it
/// is not null (the device-type picker passes a row's ParentId: rows with a parent are types).
/// </summary>
public sealed class BoolToObjectConverter : MarkupExtension, IValueConverter
{
    public object? TrueValue { get; set; }

    public object? FalseValue { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        (value is bool b ? b : value != null) ? TrueValue : FalseValue;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        Equals(value, TrueValue);
}
