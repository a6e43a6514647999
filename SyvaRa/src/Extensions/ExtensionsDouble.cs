using System;

namespace SyvaRa.Extensions;

/// <summary>
/// Расширительные методы для <see cref="double"/>
/// </summary>
public static class ExtensionsDouble
{
    /// <summary>
    /// Определить число знаков после запятой при округлении числа
    /// </summary>
    /// <param name="val">Число в - <see cref="double"/></param>
    public static int GetDecimalCount(this double val)
    {
        int decimals = 0;
        // Returns the fewest decimal places that round back to the same value, capped at 16. For
        // example, 3.75 gives 2, and NaN gives 16.
        while (decimals < 16 && Math.Round(val, decimals) != val)
            decimals++;
        return decimals;
    } // GetDecimalCount
} // ExtensionsDouble
