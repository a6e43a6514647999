/*
 * Converts key action codes to EKeyAction values and back. An extra integer splits two of the
 * codes into two enum members each, and writing merges those pairs back together.
 */
namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EKeyActionConverter
{
    /// <summary>
    /// Конвертер действий клавиш в enum тип действия клавиш
    /// </summary>
    /// <param name="action">действие клавиши</param>
    /// <param name="auxDateValue">вспомогательная информация</param>
    /// <returns>тип действия клавиш</returns>
    public static EKeyAction? GetActionEnum(string action, int auxDateValue)
    {
        // auxDateValue matters only for "zoneAutoOn" and "zoneAutoOff". When it is 1, they become
        // ZoneOffAutoOn and ZoneOffAutoOff. Any other value, for example 0, gives ZoneAutoOn and
        // ZoneAutoOff. "resetZone all", with its space, is a separate code from "resetZone".
        // Unknown text returns null, so callers must handle a missing action.
        return action switch
        {
            "resetZone" => EKeyAction.ResetZone,
            "startZoneNow" => EKeyAction.StartZoneNow,
            "startZoneDelay" => EKeyAction.StartZoneDelay,
            "blockZoneOn" => EKeyAction.BlockZoneOn,
            "blockZoneOff" => EKeyAction.BlockZoneOff,
            "blockZoneSwitch" => EKeyAction.BlockZoneSwitch,
            "blockDeviceOn" => EKeyAction.BlockDeviceOn,
            "blockDeviceOff" => EKeyAction.BlockDeviceOff,
            "blockDeviceSwitch" => EKeyAction.BlockDeviceSwitch,
            "resetZone all" => EKeyAction.ResetZoneAll,
            "zoneAutoOn" => auxDateValue == 1 ? EKeyAction.ZoneOffAutoOn : EKeyAction.ZoneAutoOn,
            "zoneAutoOff" => auxDateValue == 1 ? EKeyAction.ZoneOffAutoOff : EKeyAction.ZoneAutoOff,
            "zoneAutoSwitch" => EKeyAction.ZoneAutoSwitch,
            "stopSound" => EKeyAction.StopSound,
            _ => null
        };
    }

    /// <summary>
    /// Конвертер enum тип действия клавиш в действия клавиш
    /// </summary>
    /// <param name="action">тип действия клавиши</param>
    /// <returns>действие клавиш</returns>
    public static string GetActionString(EKeyAction? action)
    {
        // ZoneOffAutoOn and ZoneAutoOn both give "zoneAutoOn", and the AutoOff pair behaves the
        // same way. To read the original member back, the caller must supply auxDateValue 1 again.
        return action switch
        {
            EKeyAction.ResetZone => "resetZone",
            EKeyAction.StartZoneNow => "startZoneNow",
            EKeyAction.StartZoneDelay => "startZoneDelay",
            EKeyAction.BlockZoneOn => "blockZoneOn",
            EKeyAction.BlockZoneOff => "blockZoneOff",
            EKeyAction.BlockZoneSwitch => "blockZoneSwitch",
            EKeyAction.BlockDeviceOn => "blockDeviceOn",
            EKeyAction.BlockDeviceOff => "blockDeviceOff",
            EKeyAction.BlockDeviceSwitch => "blockDeviceSwitch",
            EKeyAction.ResetZoneAll => "resetZone all",
            EKeyAction.ZoneAutoOn or EKeyAction.ZoneOffAutoOn => "zoneAutoOn",
            EKeyAction.ZoneAutoOff or EKeyAction.ZoneOffAutoOff => "zoneAutoOff",
            EKeyAction.ZoneAutoSwitch => "zoneAutoSwitch",
            EKeyAction.StopSound => "stopSound",
            _ => null
        };
    }
}
