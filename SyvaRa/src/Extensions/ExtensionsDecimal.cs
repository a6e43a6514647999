using System;

namespace SyvaRa.Extensions;

/// <summary>
/// Расширительные методы для <see cref="decimal"/>
/// </summary>
public static class ExtensionsDecimal
{
    /// <summary>
    /// Определить число знаков после запятой при округлении числа
    /// </summary>
    /// <param name="val">Число в - <see cref="decimal"/></param>
    public static int GetDecimalCount(this decimal val)
    {
        int decimals = 0;
        // Returns the fewest decimal places that round back to the same value, capped at 15. For
        // example, 1.250m gives 2.
        while (decimals < 15 && Math.Round(val, decimals) != val)
            decimals++;
        return decimals;
    } // GetDecimalCount
} // ExtensionsDecimal
