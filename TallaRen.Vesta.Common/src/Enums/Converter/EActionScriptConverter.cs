/*
 * Maps EActionScript values to and from the lowercase snake_case action names used in scripts. The
 * mapping is not one-to-one: SetZoneActive shares "set_zone_start_now" with SetZoneStartNow, and
 * SetZoneFire2Group shares "set_zone_fire2" with SetZoneFire2. A round trip therefore turns those
 * two values into SetZoneStartNow and SetZoneFire2.
 */
namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EActionScriptConverter
{
    /// <summary>
    /// Throws ArgumentOutOfRangeException for any value that has no arm below, so an enum member
    /// added without a mapping fails here at runtime.
    /// </summary>
    public static string GetActionScriptString(EActionScript action)
    {
        return action switch
        {
            EActionScript.SetDeviceActive => "set_device_active",
            EActionScript.SetZoneStartNow or EActionScript.SetZoneActive => "set_zone_start_now",
            EActionScript.SetZoneFire => "set_zone_fire",
            EActionScript.SetZoneFire2 or EActionScript.SetZoneFire2Group => "set_zone_fire2",
            EActionScript.SetZoneStartDelay2 => "set_zone_start_delay2",
            EActionScript.SetZoneStartDelay3 => "set_zone_start_delay3",
            EActionScript.ResetAll => "reset_all",
            EActionScript.StopSound => "stop_sound",
            EActionScript.StopSmoke => "stop_smoke",
            EActionScript.SetTactic => "set_gflag",
            EActionScript.SetFlag => "set_lflag_on",
            EActionScript.StopFlag => "set_lflag_off",
            EActionScript.StartTimer => "start_timer",
            EActionScript.StopTimer => "stop_timer",
            _ => throw new ArgumentOutOfRangeException(nameof(action), action, null)
        };
    }

    /// <summary>
    /// Matching is exact and case-sensitive, and an unknown name returns null rather than throwing,
    /// so callers must handle the null.
    /// </summary>
    public static EActionScript? GetActionScriptFromString(string actionString)
    {
        return actionString switch
        {
            "set_device_active" => EActionScript.SetDeviceActive,
            "set_zone_start_now" => EActionScript.SetZoneStartNow,
            "set_zone_fire" => EActionScript.SetZoneFire,
            "set_zone_fire2" => EActionScript.SetZoneFire2,
            "set_zone_start_delay2" => EActionScript.SetZoneStartDelay2,
            "set_zone_start_delay3" => EActionScript.SetZoneStartDelay3,
            "reset_all" => EActionScript.ResetAll,
            "stop_sound" => EActionScript.StopSound,
            "stop_smoke" => EActionScript.StopSmoke,
            "set_gflag" => EActionScript.SetTactic,
            "set_lflag_on" => EActionScript.SetFlag,
            "set_lflag_off" => EActionScript.StopFlag,
            "start_timer" => EActionScript.StartTimer,
            "stop_timer" => EActionScript.StopTimer,
            _ => null
        };
    }
}
