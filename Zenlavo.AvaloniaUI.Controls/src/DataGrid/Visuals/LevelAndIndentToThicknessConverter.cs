/*
 * Multi-binding converter that turns a level and an indent into a left margin, so level 2 with
 * indent 16 gives a left margin of 32.
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals;

public class LevelAndIndentToThicknessConverter : MarkupExtension, IMultiValueConverter {
	public object Convert(IList<object> values, Type targetType, object parameter, CultureInfo culture) {
		if(values.Count == 2 && values[0] is int level && values[1] is double indent) {
			return new Avalonia.Thickness(level * indent, 0, 0, 0);
		}
		// Any other count or type of inputs gives a zero thickness.
		return default(Thickness);
	}

	public override object ProvideValue(IServiceProvider serviceProvider) {
		return this;
	}
}
