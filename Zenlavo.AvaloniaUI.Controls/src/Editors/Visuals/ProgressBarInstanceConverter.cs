/*
 * Passes a non-null bound value through unchanged and replaces null with a new holder exposing a
 * fresh ProgressBar template settings object; each null conversion creates a separate holder.
 * Converting back throws.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals;

public class ProgressBarInstanceConverter : Avalonia.Data.Converters.IValueConverter {
	internal class SettingsHolder {
		public ProgressBar.ProgressBarTemplateSettings TemplateSettings { get; } = new();
	}

	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
		return value ?? new SettingsHolder();
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
		throw new NotImplementedException();
	}

}
