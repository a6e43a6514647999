/*
 * Maps ESmokeDay to and from the text codes "10", "12" and "14". Unknown text reads as Min.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class ESmokeDayConverter
{
    public static ESmokeDay GetStateEnum(string signal)
    {
        return signal switch
        {
            "10" => ESmokeDay.Min,
            "12" => ESmokeDay.Medium,
            "14" => ESmokeDay.Max,
            _ => ESmokeDay.Min
        };
    }

    /// <summary>
    /// Null writes "0". That is not a parsed code, so it reads back through the fallback as Min. An
    /// undefined enum value throws.
    /// </summary>
    public static string GetStateString(ESmokeDay? state)
    {
        return state switch
        {
            ESmokeDay.Min => "10",
            ESmokeDay.Medium => "12",
            ESmokeDay.Max => "14",
            null => "0",
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }
}
