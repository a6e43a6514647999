using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Common.Enums.Extension;

namespace TallaRen.Vesta.Common.UI.Converters;

/// <summary>
/// Shows an enum value by its Display description (EnumHelper.GetDisplayDescriptionValue).
/// </summary>
public sealed class EnumDescriptionConverter : MarkupExtension, IValueConverter
{
    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => EnumHelper.GetDisplayDescriptionValue(value);

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
