/*
 * Converts device states between the enum and the snake_case tokens used in scripts. Writing
 * throws for a value with no arm. Reading never throws: null or unmatched text becomes Ok, so the
 * result alone does not show whether the input was "ok" or unrecognised. Each of the 24 states has
 * exactly one token, so a known state round-trips unchanged. Both switches list the same states
 * and must be extended together.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EDeviceScriptStateConverter
{
    /// <summary>
    /// Tokens follow the member name in lowercase with underscores between words; More1 becomes
    /// "more_1", with an underscore before the digit. Values outside 0..23 throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string GetDeviceScriptStateString(EDeviceScriptState state)
    {
        return state switch
        {
            EDeviceScriptState.Ok => "ok",

            EDeviceScriptState.NoAnswer => "no_answer",

            EDeviceScriptState.TotalDust => "total_dust",

            EDeviceScriptState.BadNet => "bad_net",

            EDeviceScriptState.BadNetKz => "bad_net_kz",

            EDeviceScriptState.BadNetBrk => "bad_net_brk",

            EDeviceScriptState.TestKey => "test_key",

            EDeviceScriptState.NextDust => "next_dust",

            EDeviceScriptState.TestShl => "test_shl",

            EDeviceScriptState.Activated => "activated",

            EDeviceScriptState.Deactivated => "deactivated",

            EDeviceScriptState.InternalErr => "internal_err",

            EDeviceScriptState.Blocked => "blocked",

            EDeviceScriptState.WrongType => "wrong_type",

            EDeviceScriptState.Initing => "initing",

            EDeviceScriptState.BadInit => "bad_init",

            EDeviceScriptState.Srabotal => "srabotal",

            EDeviceScriptState.LowPower => "low_power",

            EDeviceScriptState.More1 => "more_1",

            EDeviceScriptState.OtherProt => "other_prot",

            EDeviceScriptState.NotWorkMode => "not_work_mode",

            EDeviceScriptState.Undefined => "undefined",

            EDeviceScriptState.Unexpected => "unexpected",

            EDeviceScriptState.Unused => "unused",

            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }

    /// <summary>
    /// Uses an exact, case-sensitive match. Unlike the condition reader, which returns null,
    /// unmatched text here falls through to Ok; for example, "OK" or "no answer" both return Ok.
    /// </summary>
    public static EDeviceScriptState GetDeviceScriptState(string state)
    {
        return state switch
        {
            "ok" => EDeviceScriptState.Ok,

            "no_answer" => EDeviceScriptState.NoAnswer,

            "total_dust" => EDeviceScriptState.TotalDust,

            "bad_net" => EDeviceScriptState.BadNet,

            "bad_net_kz" => EDeviceScriptState.BadNetKz,

            "bad_net_brk" => EDeviceScriptState.BadNetBrk,

            "test_key" => EDeviceScriptState.TestKey,

            "next_dust" => EDeviceScriptState.NextDust,

            "test_shl" => EDeviceScriptState.TestShl,

            "activated" => EDeviceScriptState.Activated,

            "deactivated" => EDeviceScriptState.Deactivated,

            "internal_err" => EDeviceScriptState.InternalErr,

            "blocked" => EDeviceScriptState.Blocked,

            "wrong_type" => EDeviceScriptState.WrongType,

            "initing" => EDeviceScriptState.Initing,

            "bad_init" => EDeviceScriptState.BadInit,

            "srabotal" => EDeviceScriptState.Srabotal,

            "low_power" => EDeviceScriptState.LowPower,

            "more_1" => EDeviceScriptState.More1,

            "other_prot" => EDeviceScriptState.OtherProt,

            "not_work_mode" => EDeviceScriptState.NotWorkMode,

            "undefined" => EDeviceScriptState.Undefined,

            "unexpected" => EDeviceScriptState.Unexpected,

            "unused" => EDeviceScriptState.Unused,

            _ => EDeviceScriptState.Ok
        };
    }
}
