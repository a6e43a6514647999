/*
 * Converts panel states between the enum and their script tokens, following the same two-way
 * pattern as the device and zone converters. For unknown text the reader falls back to NoAnswer,
 * the enum's zero value, so an unrecognised token reads as a panel giving no answer. The 18 states
 * appear in both switches and must be added to both together.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EPanelScriptStateConverter
{
    /// <summary>
    /// Digits are spelled in different ways: Short1 gives "short_1" with an underscore, RS1Fail and
    /// Power1Fail give "rs1_fail" and "power1_fail" with none, and RSLoopFail gives "rs_loop_fail".
    /// Values outside 0..17 throw.
    /// </summary>
    public static string GetPanelScriptStateString(EPanelScriptState state)
    {
        return state switch
        {
            EPanelScriptState.NoAnswer => "no_answer",

            EPanelScriptState.Fail => "fail",

            EPanelScriptState.Fire => "fire",

            EPanelScriptState.Atten => "atten",

            EPanelScriptState.Start => "start",

            EPanelScriptState.StartStoped => "start_stoped",

            EPanelScriptState.AutoOff => "auto_off",

            EPanelScriptState.Short1 => "short_1",

            EPanelScriptState.Short2 => "short_2",

            EPanelScriptState.Break => "break",

            EPanelScriptState.Leakage => "leakage",

            EPanelScriptState.RS1Fail => "rs1_fail",

            EPanelScriptState.RS2Fail => "rs2_fail",

            EPanelScriptState.Power1Fail => "power1_fail",

            EPanelScriptState.Power2Fail => "power2_fail",

            EPanelScriptState.RSLoopFail => "rs_loop_fail",

            EPanelScriptState.Initing => "initing",

            EPanelScriptState.Block => "block",

            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }

    /// <summary>
    /// Some tokens, such as "no_answer", "initing" and "start_stoped", also appear in the device or
    /// zone sets, so the same text gives a different enum depending on which converter reads it.
    /// </summary>
    public static EPanelScriptState GetPanelScriptState(string state)
    {
        return state switch
        {
            "no_answer" => EPanelScriptState.NoAnswer,

            "fail" => EPanelScriptState.Fail,

            "fire" => EPanelScriptState.Fire,

            "atten" => EPanelScriptState.Atten,

            "start" => EPanelScriptState.Start,

            "start_stoped" => EPanelScriptState.StartStoped,

            "auto_off" => EPanelScriptState.AutoOff,

            "short_1" => EPanelScriptState.Short1,

            "short_2" => EPanelScriptState.Short2,

            "break" => EPanelScriptState.Break,

            "leakage" => EPanelScriptState.Leakage,

            "rs1_fail" => EPanelScriptState.RS1Fail,

            "rs2_fail" => EPanelScriptState.RS2Fail,

            "power1_fail" => EPanelScriptState.Power1Fail,

            "power2_fail" => EPanelScriptState.Power2Fail,

            "rs_loop_fail" => EPanelScriptState.RSLoopFail,

            "initing" => EPanelScriptState.Initing,

            "block" => EPanelScriptState.Block,

            _ => EPanelScriptState.NoAnswer
        };
    }
}
