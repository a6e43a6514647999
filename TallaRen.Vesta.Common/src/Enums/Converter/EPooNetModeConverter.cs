/*
 * Maps EPooNetMode to and from the text digits "0", "1" and "2". Unknown text reads as Mode1.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EPooNetModeConverter
{
    public static EPooNetMode GetStateEnum(string val)
    {
        return val switch
        {
            "0" => EPooNetMode.Mode1,
            "1" => EPooNetMode.Mode2,
            "2" => EPooNetMode.Mode3,
            _ => EPooNetMode.Mode1
        };
    }

    /// <summary>
    /// Null writes "0", which reads back as Mode1. An undefined enum value throws.
    /// </summary>
    public static string GetStateString(EPooNetMode? mode)
    {
        return mode switch
        {
            EPooNetMode.Mode1 => "0",
            EPooNetMode.Mode2 => "1",
            EPooNetMode.Mode3 => "2",
            null => "0",
            _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null)
        };
    }
}
