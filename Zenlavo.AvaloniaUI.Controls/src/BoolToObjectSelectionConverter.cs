/*
 * Picks one of two bound values by a boolean, for use in a multi-binding, and can also be written
 * directly as a markup extension. The first value selects: false gives the second value and true
 * gives the third.
 */
using System;
using System.Collections.Generic;

using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;

namespace Zenlavo.AvaloniaUI.Controls
{
   public class BoolToObjectSelectionConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Returning the instance itself lets markup-extension syntax yield this converter.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(IList<object?> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Null, unset, or a value count other than three all give null rather than a
            // selection.
            if (values[0] is null || values[0] == AvaloniaProperty.UnsetValue || values.Count != 3)
            {
                return null;
            }

            bool? value = (bool?)values[0];
            if (!value.HasValue)
            {
                return null;
            }

            if (!value.Value)
            {
                return values[1];
            }
            else
            {
                return values[2];
            }
        }
    }
}
