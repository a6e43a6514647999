/*
 * Converts script condition kinds to and from the lowercase tokens used in script text, using one
 * switch expression for each direction. Device and zone conditions have two spellings: writing
 * picks the "l" or "e" form from a flag, and reading accepts either form and maps both to the same
 * value. The local or external choice is therefore not kept in the returned enum, so a caller that
 * needs it must hold it separately. Panel, reset, sound, smoke, flag and timer conditions have a
 * single spelling. A new enum member needs an arm in both switches; otherwise writing throws and
 * reading returns null.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EConditionScriptConverter
{
    /// <summary>
    /// isLocal only affects the fourteen device and zone conditions (values 0 to 13), where it
    /// picks "if_l…" when true and "if_e…" when false; for example, IfZoneArmed with false gives
    /// "if_ezone_armed". For the other sixteen conditions the flag is ignored. A value with no arm,
    /// such as an integer outside 0..29 cast to the enum, throws ArgumentOutOfRangeException.
    /// </summary>
    public static string GetConditionScriptString(EConditionScript condition, bool isLocal)
    {
        // Each device and zone arm holds both literals and differs only in the letter after "if_",
        // so both spellings must be edited together.
        return condition switch
        {
            EConditionScript.IfDevActive => isLocal ? "if_ldev_active" : "if_edev_active",

            EConditionScript.IfDevNotActive => isLocal ? "if_ldev_not_active" : "if_edev_not_active",

            EConditionScript.IfDevFail => isLocal ? "if_ldev_fail" : "if_edev_fail",

            EConditionScript.IfDevNotFail => isLocal ? "if_ldev_not_fail" : "if_edev_not_fail",

            EConditionScript.IfDevState => isLocal ? "if_ldev_state" : "if_edev_state",

            EConditionScript.IfDevNotState => isLocal ? "if_ldev_not_state" : "if_edev_not_state",

            EConditionScript.IfZoneActive => isLocal ? "if_lzone_active" : "if_ezone_active",

            EConditionScript.IfZoneNotActive => isLocal ? "if_lzone_not_active" : "if_ezone_not_active",

            EConditionScript.IfZoneFail => isLocal ? "if_lzone_fail" : "if_ezone_fail",

            EConditionScript.IfZoneNotFail => isLocal ? "if_lzone_not_fail" : "if_ezone_not_fail",

            EConditionScript.IfZoneArmed => isLocal ? "if_lzone_armed" : "if_ezone_armed",

            EConditionScript.IfZoneNotArmed => isLocal ? "if_lzone_not_armed" : "if_ezone_not_armed",

            EConditionScript.IfZoneState => isLocal ? "if_lzone_state" : "if_ezone_state",

            EConditionScript.IfZoneNotState => isLocal ? "if_lzone_not_state" : "if_ezone_not_state",

            EConditionScript.IfPanelState => "if_panel_state",

            EConditionScript.IfPanelNotState => "if_panel_not_state",

            EConditionScript.IfResetAll => "if_reset_all",

            EConditionScript.IfNotResetAll => "if_not_reset_all",

            EConditionScript.IfStopSound => "if_stop_sound",

            EConditionScript.IfNotStopSound => "if_not_stop_sound",

            EConditionScript.IfStopSmoke => "if_stop_smoke",

            EConditionScript.IfNotStopSmoke => "if_not_stop_smoke",

            EConditionScript.IfGFlagSet => "if_gflag_set",

            EConditionScript.IfGFlagClr => "if_gflag_clr",

            EConditionScript.IfLFlagSet => "if_lflag_set",

            EConditionScript.IfLFlagClr => "if_lflag_clr",

            EConditionScript.IfTimerOn => "if_timer_on",

            EConditionScript.IfTimerOff => "if_timer_off",

            EConditionScript.IfTimerJustOff => "if_timer_just_off",

            EConditionScript.IfTimerNotJustOff => "if_timer_not_just_off",

            _ => throw new ArgumentOutOfRangeException(nameof(condition), condition, null)
        };
    }

    /// <summary>
    /// Matching is exact and case-sensitive, and anything unmatched, including null,
    /// "IF_EDEV_ACTIVE" or a token with surrounding spaces, returns null rather than throwing. Both
    /// spellings land on one value; for example, "if_ldev_fail" and "if_edev_fail" both return
    /// IfDevFail.
    /// </summary>
    public static EConditionScript? GetConditionScriptEnum(string conditionString)
    {
        // Panel and later tokens have no l/e variant, so a string such as "if_lpanel_state" is not
        // recognised and returns null.
        return conditionString switch
        {
            "if_ldev_active" or "if_edev_active" => EConditionScript.IfDevActive,

            "if_ldev_not_active" or "if_edev_not_active" => EConditionScript.IfDevNotActive,

            "if_ldev_fail" or "if_edev_fail" => EConditionScript.IfDevFail,

            "if_ldev_not_fail" or "if_edev_not_fail" => EConditionScript.IfDevNotFail,

            "if_ldev_state" or "if_edev_state" => EConditionScript.IfDevState,

            "if_ldev_not_state" or "if_edev_not_state" => EConditionScript.IfDevNotState,

            "if_lzone_active" or "if_ezone_active" => EConditionScript.IfZoneActive,

            "if_lzone_not_active" or "if_ezone_not_active" => EConditionScript.IfZoneNotActive,

            "if_lzone_fail" or "if_ezone_fail" => EConditionScript.IfZoneFail,

            "if_lzone_not_fail" or "if_ezone_not_fail" => EConditionScript.IfZoneNotFail,

            "if_lzone_armed" or "if_ezone_armed" => EConditionScript.IfZoneArmed,

            "if_lzone_not_armed" or "if_ezone_not_armed" => EConditionScript.IfZoneNotArmed,

            "if_lzone_state" or "if_ezone_state" => EConditionScript.IfZoneState,

            "if_lzone_not_state" or "if_ezone_not_state" => EConditionScript.IfZoneNotState,

            "if_panel_state" => EConditionScript.IfPanelState,

            "if_panel_not_state" => EConditionScript.IfPanelNotState,

            "if_reset_all" => EConditionScript.IfResetAll,

            "if_not_reset_all" => EConditionScript.IfNotResetAll,

            "if_stop_sound" => EConditionScript.IfStopSound,

            "if_not_stop_sound" => EConditionScript.IfNotStopSound,

            "if_stop_smoke" => EConditionScript.IfStopSmoke,

            "if_not_stop_smoke" => EConditionScript.IfNotStopSmoke,

            "if_gflag_set" => EConditionScript.IfGFlagSet,

            "if_gflag_clr" => EConditionScript.IfGFlagClr,

            "if_lflag_set" => EConditionScript.IfLFlagSet,

            "if_lflag_clr" => EConditionScript.IfLFlagClr,

            "if_timer_on" => EConditionScript.IfTimerOn,

            "if_timer_off" => EConditionScript.IfTimerOff,

            "if_timer_just_off" => EConditionScript.IfTimerJustOff,

            "if_timer_not_just_off" => EConditionScript.IfTimerNotJustOff,

            _ => null
        };
    }
}
