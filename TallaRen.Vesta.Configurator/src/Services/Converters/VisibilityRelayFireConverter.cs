/*
 * Converter giving a visibility flag from a logical element's ray type and child count.
 */
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using System.Globalization;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class VisibilityRelayFireConverter : MarkupExtension, IValueConverter
{
	public override object ProvideValue(IServiceProvider serviceProvider) => this;

	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		if (value is not LogicalElement { Ray: not null } logicalElement)
			return false;

		// Zone rays show it only with at most four children, so 4 gives true and 5 gives false.
		// GuardedZone hides it, other ray types show it, and no Ray hides it.
		return logicalElement.Ray.ERayType switch
		{
			Common.Enums.ERayType.Zone when logicalElement.Children.Count <= 4 => true,
			Common.Enums.ERayType.Zone => false,
			Common.Enums.ERayType.GuardedZone => false,
			_ => true
		};
	}

	public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => null;
}
