/*
 * Maps an enum, or any value, to an object by the value's string form, falling back to
 * DefaultValue. Each entry in Values is wrapped in EnumToObjectConverterValue and unwrapped on a
 * match. The result is then coerced to the binding's target type.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Metadata;

namespace Zenlavo.AvaloniaUI.Controls
{
    public class EnumToObjectConverter : IValueConverter
    {
        public object DefaultValue { get; set; }
        [Content]
        public Dictionary<object, object> Values { get; set; }

        public EnumToObjectConverter()
        {
            Values = new Dictionary<object, object>();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result;
            string str = System.Convert.ToString(value);
            // The lookup key is the value's text, so enum member Left matches only the string key
            // "Left". A hit whose entry isn't an EnumToObjectConverterValue falls back to
            // DefaultValue, the same as a miss.
            if (str != null && Values.TryGetValue(str, out result) && result is EnumToObjectConverterValue proxy)
                result = proxy.Value;
            else
                result = DefaultValue;

            // A string result is parsed for Thickness or CornerRadius; for example, "4,2" gives
            // horizontal 4 and vertical 2. Other cases go through the default converter.
            if (targetType == typeof(Thickness))
            {
                if (result is string resultString)
                    return Thickness.Parse(resultString);
            }
            if (targetType == typeof(CornerRadius))
            {
                if (result is string resultString)
                    return CornerRadius.Parse(resultString);
            }
            return DefaultValueConverter.Instance.Convert(result, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Holds one mapped result; Convert matches only entries of this type.
    /// </summary>
    public class EnumToObjectConverterValue
    {
        public object Value { get; set; }
    }
}
