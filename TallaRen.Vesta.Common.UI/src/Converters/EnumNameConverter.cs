using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Common.Enums.Extension;

namespace TallaRen.Vesta.Common.UI.Converters;

/// <summary>
/// Shows an enum value by its Display name (EnumHelper.GetDisplayValue). Used as a markup extension
/// in axaml and with new in code.
/// </summary>
public sealed class EnumNameConverter : MarkupExtension, IValueConverter
{
    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value.GetDisplayValue();

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
