/*
 * Converter producing the settings caption for a logical element, formatting its name into a
 * resource text picked by group, ray or device kind.
 */
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using System.Globalization;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class SettingsNameConverter : MarkupExtension, IValueConverter
{
	public override object ProvideValue(IServiceProvider serviceProvider) => this;

	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		if (value is not LogicalElement logicalElement)
			return ResManager.Settings;

		// Group is checked before Ray and Device, so it wins when several are set. The general
		// group gets the plain caption, zone groups get SettingsZoneOff and other groups get
		// SettingsGroup.
		if (logicalElement.Group is not null)
			return logicalElement.Group.IsGeneralGroup ? ResManager.Settings
													   : string.Format(logicalElement.Group.Type == EZoneExitType.Zone ? ResManager.SettingsZoneOff
																													   : ResManager.SettingsGroup, logicalElement.Name);

		// Zone and GuardedZone rays share the partition caption; every other ray type uses
		// SettingsRay.
		if (logicalElement.Ray is not null)
			return string.Format(logicalElement.Ray.ERayType is ERayType.Zone or ERayType.GuardedZone ? ResManager.SettingsPartition
																									  : ResManager.SettingsRay, logicalElement.Name);

		// Entry and exit devices get their own captions; any other element, or a
		// non-LogicalElement value, falls back to plain Settings.
		return logicalElement.Device switch
		{
			EntryDevice => string.Format(ResManager.SettingsEntry, logicalElement.Name),
			ExitDevice => string.Format(ResManager.SettingsExit, logicalElement.Name),
			_ => ResManager.Settings
		};
	}

	public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => null;
}
