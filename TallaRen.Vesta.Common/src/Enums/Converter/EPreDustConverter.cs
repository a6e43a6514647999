/*
 * Maps EPreDust to and from the text percentages "80", "90" and "100". Unknown text reads as P80.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EPreDustConverter
{
    public static EPreDust GetStateEnum(string signal)
    {
        return signal switch
        {
            "80" => EPreDust.P80,
            "90" => EPreDust.P90,
            "100" => EPreDust.P100,
            _ => EPreDust.P80
        };
    }

    /// <summary>
    /// Null writes "0". "0" is not one of the three parsed codes, so it reads back through the
    /// fallback as P80. An undefined enum value throws.
    /// </summary>
    public static string GetStateString(EPreDust? state)
    {
        return state switch
        {
            EPreDust.P80 => "80",
            EPreDust.P90 => "90",
            EPreDust.P100 => "100",
            null => "0",
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }
}
