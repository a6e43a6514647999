/*
 * Converts LED mode codes to an ELedMode and ELedColor pair and back. Colour is part of the code
 * only for the ActiveDevice and AutoOnGroup families. Every other code reads with Red as its
 * colour, and writing ignores the colour for those modes. Several enum members write to a shared
 * code, so reading it back does not always give the member that was written.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class ELedModConverter
{
    /// <summary>
    /// "activeDeviceRed", "activeDeviceGreen" and "activeDeviceAsBad" all give ActiveDevice and
    /// differ only in colour: Red, Green or Yellow. The "autoOn" Green, Red and AsBad codes work
    /// the same way for AutoOnGroup. Unknown text gives (null, Red), so callers must check the mode
    /// for null.
    /// </summary>
    public static (ELedMode? mode, ELedColor color) GetModeEnum(string mode)
    {
        return mode switch
        {
            "fireAny" => (ELedMode.FireAny, ELedColor.Red),
            "badAny" => (ELedMode.BadAny, ELedColor.Red),
            "startAny" => (ELedMode.StartAny, ELedColor.Red),
            "autoOffAny" => (ELedMode.AutoOffAny, ELedColor.Red),
            "stopAny" => (ELedMode.StopAny, ELedColor.Red),
            "openedAny" => (ELedMode.OpenedAny, ELedColor.Red),
            "fireZone" => (ELedMode.FireZone, ELedColor.Red),
            "startZone" => (ELedMode.StartZone, ELedColor.Red),
            "blockZone" => (ELedMode.BlockZone, ELedColor.Red),
            "activeDeviceRed" => (ELedMode.ActiveDevice, ELedColor.Red),
            "activeDeviceGreen" => (ELedMode.ActiveDevice, ELedColor.Green),
            "activeDeviceAsBad" => (ELedMode.ActiveDevice, ELedColor.Yellow),
            "notActiveDeviceGreen" => (ELedMode.NotActiveDeviceGreen, ELedColor.Red),
            "blockDevice" => (ELedMode.BlockDevice, ELedColor.Red),
            "badNetDevice" => (ELedMode.BadNetDevice, ELedColor.Red),
            "alarmDevice" => (ELedMode.AlarmDevice, ELedColor.Red),
            "valveState" => (ELedMode.ValveState, ELedColor.Red),
            "autoOnGreen" => (ELedMode.AutoOnGroup, ELedColor.Green),
            "autoOnRed" => (ELedMode.AutoOnGroup, ELedColor.Red),
            "autoOnAsBad" => (ELedMode.AutoOnGroup, ELedColor.Yellow),
            "autoOnGY" => (ELedMode.AutoOnGYGroup, ELedColor.Red),
            _ => (null, ELedColor.Red)
        };
    }

    /// <summary>
    /// PowerDevice writes "alarmDevice" and reads back as AlarmDevice. AutoOnOff writes an "autoOn"
    /// colour code and reads back as AutoOnGroup. AutoOnGYOff writes "autoOnGY" and reads back as
    /// AutoOnGYGroup. For ActiveDevice, AutoOnGroup and AutoOnOff, a colour other than Red, Green
    /// or Yellow throws. Null or an unlisted mode gives null.
    /// </summary>
    public static string GetModeString(ELedMode? mode, ELedColor color)
    {
        return mode switch
        {
            ELedMode.FireAny => "fireAny",
            ELedMode.BadAny => "badAny",
            ELedMode.StartAny => "startAny",
            ELedMode.AutoOffAny => "autoOffAny",
            ELedMode.StopAny => "stopAny",
            ELedMode.OpenedAny => "openedAny",
            ELedMode.FireZone => "fireZone",
            ELedMode.StartZone => "startZone",
            ELedMode.BlockZone => "blockZone",
            ELedMode.ActiveDevice => color switch
            {
                ELedColor.Red => "activeDeviceRed",
                ELedColor.Green => "activeDeviceGreen",
                ELedColor.Yellow => "activeDeviceAsBad",
                _ => throw new ArgumentOutOfRangeException(nameof(color), color, null)
            },
            ELedMode.ValveState => "valveState",
            ELedMode.NotActiveDeviceGreen => "notActiveDeviceGreen",
            ELedMode.BlockDevice => "blockDevice",
            ELedMode.BadNetDevice => "badNetDevice",
            ELedMode.AlarmDevice or ELedMode.PowerDevice => "alarmDevice",
            ELedMode.AutoOnGroup or ELedMode.AutoOnOff => color switch
            {
                ELedColor.Red => "autoOnRed",
                ELedColor.Green => "autoOnGreen",
                ELedColor.Yellow => "autoOnAsBad",
                _ => throw new ArgumentOutOfRangeException(nameof(color), color, null)
            },
            ELedMode.AutoOnGYGroup or ELedMode.AutoOnGYOff => "autoOnGY",
            _ => null
        };
    }
}
