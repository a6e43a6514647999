/*
 * Converts zone states between the enum and their script tokens. Writing throws on a value with no
 * arm, and reading maps unknown or null text to Ok. Both switches list the 14 states in enum
 * order, 0 to 13.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EZoneScriptStateConverter
{
    /// <summary>
    /// For example, StartNotGerm gives "start_not_germ", and a value cast from 14 or higher throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string GetZoneScriptStateString(EZoneScriptState state)
    {
        return state switch
        {
            EZoneScriptState.Ok => "ok",

            EZoneScriptState.AutoOff => "auto_off",

            EZoneScriptState.AutoOn => "auto_on",

            EZoneScriptState.Attention => "attention",

            EZoneScriptState.Alarm => "alarm",

            EZoneScriptState.StartPrepare => "start_prepare",

            EZoneScriptState.StartPause => "start_pause",

            EZoneScriptState.StartNotGerm => "start_not_germ",

            EZoneScriptState.StartDone => "start_done",

            EZoneScriptState.Blocked => "blocked",

            EZoneScriptState.Initing => "initing",

            EZoneScriptState.Activated => "activated",

            EZoneScriptState.Passive => "passive",

            EZoneScriptState.StartStoped => "start_stoped",

            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }
    
    /// <summary>
    /// Uses an exact, case-sensitive match, so "Alarm" or "alarm " with a trailing space returns Ok
    /// instead of Alarm.
    /// </summary>
    public static EZoneScriptState GetZoneScriptState(string state)
    {
        return state switch
        {
            "ok" => EZoneScriptState.Ok,

            "auto_off" => EZoneScriptState.AutoOff,

            "auto_on" => EZoneScriptState.AutoOn,

            "attention" => EZoneScriptState.Attention,

            "alarm" => EZoneScriptState.Alarm,

            "start_prepare" => EZoneScriptState.StartPrepare,

            "start_pause" => EZoneScriptState.StartPause,

            "start_not_germ" => EZoneScriptState.StartNotGerm,

            "start_done" => EZoneScriptState.StartDone,

            "blocked" => EZoneScriptState.Blocked,

            "initing" => EZoneScriptState.Initing,

            "activated" => EZoneScriptState.Activated,

            "passive" => EZoneScriptState.Passive,

            "start_stoped" => EZoneScriptState.StartStoped,

            _ => EZoneScriptState.Ok
        };
    }
}
