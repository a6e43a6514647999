/*
 * Converter giving the algorithms a logical element's ray may offer, narrowed by the ray type and
 * by the element's entry devices.
 */
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using System.Globalization;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class RayAlgorithmConverter : MarkupExtension, IValueConverter
{
	public override object ProvideValue(IServiceProvider serviceProvider) => this;

	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		// Values that are not a LogicalElement with a Ray yield null.
		if (value is not LogicalElement { Ray: not null } logicalElement)
			return null;

		// Zone rays allow only Forced.
		if (logicalElement.Ray.ERayType == Common.Enums.ERayType.Zone)
			return new List<Common.Enums.EAlgorithm> { Common.Enums.EAlgorithm.Forced };

		// Any child whose device is an entry device with Normal signal limits the choice to
		// AlarmZone and Forced. Otherwise every EAlgorithm value is offered, including when there
		// are no children.
		return !logicalElement.Children.Any(item => (item.Device as EntryDevice)?.TypeSignal == Common.Enums.EEntryTypeSignal.Normal)
			? Enum.GetValues<Common.Enums.EAlgorithm>().ToList()
			: new List<Common.Enums.EAlgorithm> { Common.Enums.EAlgorithm.AlarmZone, Common.Enums.EAlgorithm.Forced };
	}

	public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => null;
}
