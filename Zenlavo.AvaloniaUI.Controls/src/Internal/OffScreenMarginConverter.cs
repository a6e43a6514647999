/*
 * Adjusts a margin value bound through XAML. When PlatformHelper.IsWindows11 is false on Windows
 * it always yields a zero Thickness, on Windows 11 it grows a non-zero Thickness by one on every
 * side, and on other systems it passes the value through. ProvideValue returns the converter
 * itself, so it can be used directly as a markup extension.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public class OffScreenMarginConverter : MarkupExtension, IValueConverter {
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(OperatingSystem.IsWindows()) {
                if(!PlatformHelper.IsWindows11)
                    return new Thickness();
                if(value is Thickness) {
                    Thickness thickness = (Thickness)value;
                    // A zero Thickness is returned unchanged; otherwise, for example,
                    // Thickness(2,0,2,0) becomes Thickness(3,1,3,1).
                    if(thickness != new Thickness())
                        return thickness + new Thickness(1);
                }
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
