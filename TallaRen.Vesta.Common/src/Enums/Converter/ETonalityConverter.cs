/*
 * Converts between tonality values and the integer codes 0 to 3, and throws
 * ArgumentOutOfRangeException for anything else in either direction.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class ETonalityConverter
{
    /// <summary>
    /// Codes 0 and 1 belong to Ton1 and codes 2 and 3 to Ton2; within each pair the even code is
    /// permanent and the odd code is intermittent.
    /// </summary>
    private const int PermanentTon1Bit = 0;
    private const int IntermittentTon1Bit = 1;
    private const int PermanentTon2Bit = 2;
    private const int IntermittentTon2Bit = 3;

    /// <summary>
    /// For example, 2 gives PermanentTon2, while 4 or -1 throws.
    /// </summary>
    public static ETonality GetTonalityEnum(int value)
    {
        return value switch
        {
            PermanentTon1Bit => ETonality.PermanentTon1,
            IntermittentTon1Bit => ETonality.IntermittentTon1,
            PermanentTon2Bit => ETonality.PermanentTon2,
            IntermittentTon2Bit => ETonality.IntermittentTon2,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
        };
    }

    /// <summary>
    /// Exact inverse of GetTonalityEnum; an undefined value cast to ETonality throws.
    /// </summary>
    public static int GetTonalityInt(ETonality tonality)
    {
        return tonality switch
        {
            ETonality.PermanentTon1 => PermanentTon1Bit,
            ETonality.IntermittentTon1 => IntermittentTon1Bit,
            ETonality.PermanentTon2 => PermanentTon2Bit,
            ETonality.IntermittentTon2 => IntermittentTon2Bit,
            _ => throw new ArgumentOutOfRangeException(nameof(tonality), tonality, null)
        };
    }
}
