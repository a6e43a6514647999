/*
 * Translates access-key actions between the panel's text codes and the EAccessKeyAction enum, in
 * both directions. GetActionEnum reads a code into a member, and GetActionString turns a member
 * back into its code. The two switch tables hold the same thirteen pairs, so they must be changed
 * together.
 */
namespace TallaRen.Vesta.Common.Enums.Converter;

/// <summary>
/// Both methods are plain lookups with no state. GetActionEnum is an extension on string, so
/// "stopSound".GetActionEnum() gives StopSound.
/// </summary>
public static class EAccessKeyActionConverter
{
    /// <summary>
    /// Any text not listed, including a different case, maps to None.
    /// </summary>
    public static EAccessKeyAction GetActionEnum(this string action)
    {
        // The panel's code for ResetZoneAll contains a space, so match the text exactly.
        return action switch
        {
            "access2" => EAccessKeyAction.AccessPassword2,
            "access3" => EAccessKeyAction.AccessPassword3,
            "resetZone" => EAccessKeyAction.ResetZone,
            "startZoneNow" => EAccessKeyAction.StartZoneNow,
            "startZoneDelay" => EAccessKeyAction.StartZoneDelay,
            "blockZoneOn" => EAccessKeyAction.BlockZoneOn,
            "blockZoneOff" => EAccessKeyAction.BlockZoneOff,
            "blockZoneSwitch" => EAccessKeyAction.BlockZoneSwitch,
            "blockDeviceOn" => EAccessKeyAction.BlockDeviceOn,
            "blockDeviceOff" => EAccessKeyAction.BlockDeviceOff,
            "blockDeviceSwitch" => EAccessKeyAction.BlockDeviceSwitch,
            "resetZone all" => EAccessKeyAction.ResetZoneAll,
            "stopSound" => EAccessKeyAction.StopSound,
            _ => EAccessKeyAction.None
        };
    }

    /// <summary>
    /// None and any unlisted value give null, so callers must handle a missing code.
    /// </summary>
    public static string? GetActionString(EAccessKeyAction action)
    {
        // This table mirrors GetActionEnum, so every listed member survives a round trip:
        // ResetZoneAll gives "resetZone all", which maps back to ResetZoneAll. If a member is
        // added here but not there, its code reads back as None.
        return action switch
        {
            EAccessKeyAction.AccessPassword2 => "access2",
            EAccessKeyAction.AccessPassword3 => "access3",
            EAccessKeyAction.ResetZone => "resetZone",
            EAccessKeyAction.StartZoneNow => "startZoneNow",
            EAccessKeyAction.StartZoneDelay => "startZoneDelay",
            EAccessKeyAction.BlockZoneOn => "blockZoneOn",
            EAccessKeyAction.BlockZoneOff => "blockZoneOff",
            EAccessKeyAction.BlockZoneSwitch => "blockZoneSwitch",
            EAccessKeyAction.BlockDeviceOn => "blockDeviceOn",
            EAccessKeyAction.BlockDeviceOff => "blockDeviceOff",
            EAccessKeyAction.BlockDeviceSwitch => "blockDeviceSwitch",
            EAccessKeyAction.ResetZoneAll => "resetZone all",
            EAccessKeyAction.StopSound => "stopSound",
            _ => null
        };        
    }
    
}
