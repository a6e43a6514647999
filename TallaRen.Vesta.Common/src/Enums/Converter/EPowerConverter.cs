/*
 * Maps EPower to and from "off", "on" and "unchange". Unknown text reads as Off, and null or an
 * unlisted value writes as null.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EPowerConverter
{
    public static EPower GetPowerEnum(string signal)
    {
        return signal switch
        {
            "off" => EPower.Off,
            "on" => EPower.On,
            "unchange" => EPower.Unchange,
            _ => EPower.Off
        };
    }

    public static string GetPowerString(EPower? signal)
    {
        return signal switch
        {
            EPower.Off => "off",
            EPower.On => "on",
            EPower.Unchange => "unchange",
            _ => null
        };
    }
}
