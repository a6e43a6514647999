/*
 * Maps ELightMode to and from the integers 0, 16 and 32, held in the private constants.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class ELightModeConverter
{
    private const int PermanentBit = 0;
    private const int IntermittentBit = 16;
    private const int OffBit = 32;

    /// <summary>
    /// Values are matched by equality, not tested as flags. So 48, or any value other than 0, 16 or
    /// 32, throws ArgumentOutOfRangeException.
    /// </summary>
    public static ELightMode GetLightModeEnum(int value)
    {
        return value switch
        {
            PermanentBit => ELightMode.Permanent,
            IntermittentBit => ELightMode.Intermittent,
            OffBit => ELightMode.Off,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
        };
    }

    public static int GetLightModeInt(ELightMode lightMode)
    {
        return lightMode switch
        {
            ELightMode.Permanent => PermanentBit,
            ELightMode.Intermittent => IntermittentBit,
            ELightMode.Off => OffBit,
            _ => throw new ArgumentOutOfRangeException(nameof(lightMode), lightMode, null)
        };
    }
}
