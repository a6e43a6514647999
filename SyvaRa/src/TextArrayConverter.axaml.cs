/*
 * Joins the multi-binding values into one string, appending the separator passed as parameter
 * after every value.
 */
using Avalonia;
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SyvaRa;

public sealed class TextArrayConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, Type targetType, object? parameter,
        System.Globalization.CultureInfo culture)
    {
            // The converter throws only when a value is not string, unset or null and the
            // parameter is also not a string. With a string parameter, other values turn into
            // empty text.
            if(values.All(x => x is string || x is UnsetValueType || x is null) == false && parameter is not string)
                throw new NotSupportedException();

        string text = "";

        foreach(var e in values)
        {
            // The separator follows every item, including the last: ["a","b"] with "," gives
            // "a,b,".
            text += (e as string) + (parameter as string);
        }
        return text;
    }
}
