/*
 * Combines multi-binding values with a logical AND: any bool false or the exact string "False"
 * makes the result false, other values are ignored, and an empty list yields true.
 */
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;

namespace SyvaRa;


public sealed class IsVisibleConverter : IMultiValueConverter
{
    public object Convert(IList<object?> values, Type targetType, object? parameter,
        System.Globalization.CultureInfo culture)
    {
        foreach(var value in values)
        {
            if (value is bool)
            {
                bool boolValue = (bool)value;

                if (boolValue == false) return false;
            }
            else if (value is String)
            {
                var value1 = value as String;
                // The comparison is case-sensitive, so a string such as "false" is ignored.
                if (value1 == "False") return false;
            }
        }
        return true;
    }
}
