/*
 * Turns an integer nesting level into a left-only Thickness for indentation, and works directly as
 * a XAML markup extension because ProvideValue returns the converter itself.
 */
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    using Avalonia;
    using Avalonia.Data.Converters;
    using Avalonia.Markup.Xaml;
    using System;
    using System.Globalization;


    public class LevelToMarginConverter : MarkupExtension, IValueConverter {
        public double Indent { get; set; }
        public int Fixed { get; set; }

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) {
            if(value == null) return null;
            // The value must be a boxed int; for level 2, Fixed 1 and Indent 16 the left margin is
            // (2 + 1) * 16 = 48, and a null value yields null.
            return new Thickness(((int)value + Fixed) * Indent, 0, 0, 0);
        }
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
    }
}
