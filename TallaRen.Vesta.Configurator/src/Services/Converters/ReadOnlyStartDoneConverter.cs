/*
 * Converter deciding a read-only flag from a group element's StartDone child and the exit devices
 * under it.
 */
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using System.Globalization;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Services.Converters;

internal sealed class ReadOnlyStartDoneConverter : MarkupExtension, IValueConverter
{
	public override object ProvideValue(IServiceProvider serviceProvider) => this;

	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
	{
		if (value is not LogicalElement { Group: not null } logicalElement)
			return true;

		// Gives true when no child under StartDone is an exit device with OpenCollector signal,
		// which also holds for no children or for non-exit devices. Gives null if there is no
		// StartDone child.
		return logicalElement.Children
							 .FirstOrDefault(item => item.GroupDevice == Common.Enums.EGroupDevice.StartDone)
							?.Children.All(item => (item.Device as ExitDevice)?.Signal != Common.Enums.EExitTypeSignal.OpenCollector);
	}

	public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => null;
}
