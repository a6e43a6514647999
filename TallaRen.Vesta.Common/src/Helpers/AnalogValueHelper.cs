/*
 * Scales an integer by 6.25 and rounds down, with 15 mapped to exactly 100.
 */
using System;

namespace TallaRen.Vesta.Common.Helpers;

public static class AnalogValueHelper
{
    public static int GetIPDLValue(int value)
    {
        // 15 × 6.25 floors to 93, so 15 is special-cased; for example, 4 gives 25.
        return value == 15
            ? 100
            : Convert.ToInt32(Math.Floor(value * 6.25));
    }
}
