/*
 * Converts exit signals between text codes such as "onFire" and EExitTypeSignal values. Four of
 * the codes come in two enum forms: a zone-specific one and a General one. Reading uses the zone
 * argument to choose between them, and writing folds both forms back into the same code.
 */
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EExitTypeSignalConverter
{
    private const string OnStartDelay = "onStartDelay";
    private const string OnStartDone = "onStartDone";
    private const string OnAutoOn = "onAutoOn";
    private const string OnAutoOff = "onAutoOff";
    private const string OnFire = "onFire";
    private const string OnStart = "onStart";
    private const string OnFireStart = "onFireStart";
    private const string OnFailure = "onFailure";
    private const string OnAttention = "onAttention";

    /// <summary>
    /// For "onFire", "onStart", "onFireStart" and "onFailure", a non-empty zone selects the plain
    /// member and a null or empty zone selects the General member. For example, ("onFire", "3")
    /// gives OnFire and ("onFire", "") gives OnFireGeneral. The zone is ignored for the other
    /// codes. Unknown text returns defaultSignal.
    /// </summary>
    public static EExitTypeSignal GetSignalEnum(string signal, string zone, EExitTypeSignal defaultSignal)
    {
        return signal switch
        {
            OnStartDelay => EExitTypeSignal.OnStartDelay,
            OnStartDone => EExitTypeSignal.OnStartDone,
            OnAutoOn => EExitTypeSignal.OnAutoOn,
            OnAutoOff => EExitTypeSignal.OnAutoOff,
            OnAttention => EExitTypeSignal.OnAttention,
            OnFire => !string.IsNullOrEmpty(zone) ? EExitTypeSignal.OnFire : EExitTypeSignal.OnFireGeneral,
            OnStart => !string.IsNullOrEmpty(zone) ? EExitTypeSignal.OnStart : EExitTypeSignal.OnStartGeneral,
            OnFireStart => !string.IsNullOrEmpty(zone) ? EExitTypeSignal.OnFireStart : EExitTypeSignal.OnFireStartGeneral,
            OnFailure => !string.IsNullOrEmpty(zone) ? EExitTypeSignal.OnFailure : EExitTypeSignal.OnFailureGeneral,
            _ => defaultSignal
        };
    }

    /// <summary>
    /// OnFire and OnFireGeneral both give "onFire", and the other three pairs collapse the same
    /// way. The text alone therefore does not keep whether a zone was set. Null or an unlisted
    /// value gives null.
    /// </summary>
    public static string GetSignalString(EExitTypeSignal? signal)
    {
        return signal switch
        {
            EExitTypeSignal.OnStartDelay => OnStartDelay,
            EExitTypeSignal.OnStartDone => OnStartDone,
            EExitTypeSignal.OnAutoOn => OnAutoOn,
            EExitTypeSignal.OnAutoOff => OnAutoOff,
            EExitTypeSignal.OnAttention => OnAttention,
            EExitTypeSignal.OnFire or EExitTypeSignal.OnFireGeneral => OnFire,
            EExitTypeSignal.OnStart or EExitTypeSignal.OnStartGeneral => OnStart,
            EExitTypeSignal.OnFireStart or EExitTypeSignal.OnFireStartGeneral => OnFireStart,
            EExitTypeSignal.OnFailure or EExitTypeSignal.OnFailureGeneral => OnFailure,
            _ => null
        };
    }

    /// <summary>
    /// A new list is built on every read, so a caller that changes it does not affect other
    /// callers.
    /// </summary>
    internal static List<string> Signals => new()
    {
        OnStartDelay,
        OnStartDone,
        OnAutoOn,
        OnAutoOff,
        OnFire,
        OnStart,
        OnFireStart,
        OnFailure,
        OnAttention
    };
}
