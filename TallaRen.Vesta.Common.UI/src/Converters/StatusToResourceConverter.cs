/*
 * Maps a status value to a theme brush. The first bound value becomes a resource key, which is
 * looked up for the current theme variant.
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Styling;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TallaRen.Vesta.Common.UI.Converters;

public sealed class StatusToResourceConverter: IMultiValueConverter
{
    public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values[0] == null)
        {
            return null;
        }
        string resourceName = $"{values[0]}Brush";
        ThemeVariant themeVariant = Application.Current!.ActualThemeVariant;

        // For example, "Alarm" becomes key "AlarmBrush". A missing resource yields Transparent,
        // and only values[0] is read.
        return Application.Current!.TryGetResource(resourceName, themeVariant, out object? resource) ? resource : Brushes.Transparent;
    }
}
