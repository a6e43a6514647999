using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Common.UI.Icons;

namespace TallaRen.Vesta.Common.UI.Converters;

/// <summary>
/// Gives the icon of an error type (DXErrorProvider.ErrorType, read by its name): Critical the
/// circled warning, Warning the warning sign, any other type the info sign.
/// </summary>
public sealed class TypeErrorToIconPathConverter : MarkupExtension, IValueConverter
{
    public override object ProvideValue(IServiceProvider serviceProvider) => this;

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value?.ToString() switch
    {
        "Critical" => Command.SecurityWarningCircled,
        "Warning" => Command.SecurityWarning,
        _ => Command.ActionsInfo
    };

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
