/*
 * Turns a group level into a top margin of TopLevelIndent × level, so an indent of 4 at level 3
 * gives Thickness(0, 12, 0, 0).
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using System;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals;

public class GroupLevelToThicknessConverter : MarkupExtension, IValueConverter {
	public double TopLevelIndent { get; set; }

	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		// The cast throws if the bound value is not a boxed int.
		return new Thickness(0, TopLevelIndent * (int)value, 0, 0);
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
		throw new NotSupportedException();
	}

	/// <summary>
	/// Returning itself lets the converter be written directly as a markup extension in XAML.
	/// </summary>
	public override object ProvideValue(IServiceProvider serviceProvider) {
		return this;
	}
}
