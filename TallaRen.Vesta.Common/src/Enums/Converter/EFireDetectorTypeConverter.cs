/*
 * Maps EFireDetectorType to and from the even codes 0, 2, 4 and 6. In both directions, anything
 * unmapped throws ArgumentOutOfRangeException instead of falling back to a default.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EFireDetectorTypeConverter
{
    /// <summary>
    /// Only exact matches count, so 1, 3 or 8 throw.
    /// </summary>
    public static EFireDetectorType GetFireDetectorTypeEnum(int value)
    {
        return value switch
        {
            0 => EFireDetectorType.UVandIR,
            2 => EFireDetectorType.UVorIR,
            4 => EFireDetectorType.UV,
            6 => EFireDetectorType.IR,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
        };
    }

    public static int GetFireDetectorTypeInt(EFireDetectorType fireDetectorType)
    {
        return fireDetectorType switch
        {
            EFireDetectorType.UVandIR => 0,
            EFireDetectorType.UVorIR => 2,
            EFireDetectorType.UV => 4,
            EFireDetectorType.IR => 6,
            _ => throw new ArgumentOutOfRangeException(nameof(fireDetectorType), fireDetectorType, null)
        };
    }
}
