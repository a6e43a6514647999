/*
 * Converts a filter value to a column's data type so it can be compared with cell values,
 * returning the input unchanged when no conversion is needed or the conversion throws.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal;

public class FilterDataHelper
{
	public static object? ConvertFilterValue(object? filterValue, Type dataType)
	{
		if (filterValue == null || dataType == null)
			return filterValue;

		// Nullable column types convert to their underlying type, so an int? column targets int.
		Type targetType = Nullable.GetUnderlyingType(dataType) ?? dataType;
		Type valueType = filterValue.GetType();

		if (targetType.IsAssignableFrom(valueType))
			return filterValue;

		try
		{
			if (targetType == typeof(TimeSpan))
			{
				if (filterValue is string textValue)
					return TimeSpan.Parse(textValue, System.Globalization.CultureInfo.CurrentCulture);
				
				// A DateTime becomes a TimeSpan with the same tick count, which is its distance
				// from DateTime.MinValue.
				if (filterValue is DateTime dateTime)
					return TimeSpan.FromTicks(dateTime.Ticks);
			}
			else if (targetType == typeof(DateTimeOffset))
			{
				if (filterValue is string textValue)
					return DateTimeOffset.Parse(textValue, System.Globalization.CultureInfo.CurrentCulture);
				
				if (filterValue is DateTime dateTime)
					return new DateTimeOffset(dateTime);
			}
			
			return Convert.ChangeType(filterValue, targetType, System.Globalization.CultureInfo.CurrentCulture);
		}
		catch
		{
		}

		// Reached only when a conversion above threw, because every path inside the try returns.
		return filterValue;
	}
}
