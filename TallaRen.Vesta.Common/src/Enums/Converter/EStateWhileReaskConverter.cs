/*
 * Translates between the text signals "OK", "atten" and "alarm" and EStateWhileReask values, in
 * both directions.
 */
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EStateWhileReaskConverter
{
    private const string Ok = "OK";
    private const string Atten = "atten";
    private const string Alarm = "alarm";

    /// <summary>
    /// Matching is exact and case-sensitive, so any other text, including null or "ok", falls back
    /// to Ok instead of failing.
    /// </summary>
    public static EStateWhileReask GetStateEnum(string signal) =>
        signal switch
        {
            Ok => EStateWhileReask.Ok,
            Atten => EStateWhileReask.Atten,
            Alarm => EStateWhileReask.Alarm,
            _ => EStateWhileReask.Ok
        };

    /// <summary>
    /// A value outside the three named members yields null instead of throwing.
    /// </summary>
    public static string GetStateString(this EStateWhileReask state) =>
        state switch
        {
            EStateWhileReask.Ok => Ok,
            EStateWhileReask.Atten => Atten,
            EStateWhileReask.Alarm => Alarm,
            _ => null
        };

    /// <summary>
    /// Builds a new list, in Ok, Atten, Alarm order, on every access.
    /// </summary>
    internal static List<string> EStateWhileReasks =>
        new(3)
        {
            Ok,
            Atten,
            Alarm
        };
}
