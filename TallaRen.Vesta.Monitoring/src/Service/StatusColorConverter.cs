/*
 * Binding converter that maps an EPriority value to its entry in VestaElement.StatusPriorityDic;
 * any other value, including null, yields null. As a markup extension it returns itself, so it can
 * be used inline in XAML.
 */
namespace TallaRen.Vesta.Monitoring.Service;

#region

using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;

#endregion

internal sealed class StatusColorConverter : MarkupExtension, IValueConverter
{
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not EPriority priority ? null : VestaElement.StatusPriorityDic[priority];

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotImplementedException();
}
