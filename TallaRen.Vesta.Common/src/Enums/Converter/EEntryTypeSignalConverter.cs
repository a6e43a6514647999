/*
 * Converts entry signals between their text codes, such as "start_delay", and EEntryTypeSignal
 * values, in both directions. The private constants hold every code. The two switch methods and
 * the Signals list all read them, so a new signal must be added in all three places for reading
 * and writing to stay reversible.
 */
using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EEntryTypeSignalConverter
{
    private const string Fire = "fire";
    private const string FireIpr = "fireIpr";
    private const string StartDelay = "start_delay";
    private const string StartNow = "start_now";
    private const string AutoOff = "auto_off";
    private const string AutoOffStop = "auto_off_stop";
    private const string AutoOn = "auto_on";
    private const string DoorOpen = "door_open";
    private const string SuccessStart = "success_start";
    private const string Failure = "failure";
    private const string FailureStop = "failure_stop";
    private const string FailureGerm = "failure_germ";
    private const string PauseStart = "pause_start";

    /// <summary>
    /// One shared list instance holding the thirteen codes. Unlike the Signals property in
    /// EExitTypeSignalConverter, it is not rebuilt on each read.
    /// </summary>
    internal static readonly List<string> Signals = new()
    {
        Fire,
        FireIpr,
        StartDelay,
        StartNow,
        AutoOff,
        AutoOffStop,
        AutoOn,
        DoorOpen,
        SuccessStart,
        Failure,
        FailureStop,
        FailureGerm,
        PauseStart
    };

    /// <summary>
    /// Matching is exact and case-sensitive, so "Fire" or "fire " does not match "fire". Null,
    /// empty or unknown text returns the caller's defaultSignal, so this method never throws for
    /// bad input.
    /// </summary>
    public static EEntryTypeSignal GetSignalEnum(string signal, EEntryTypeSignal defaultSignal)
    {
        return signal switch
        {
            Fire => EEntryTypeSignal.Fire,
            FireIpr => EEntryTypeSignal.FireIpr,
            StartDelay => EEntryTypeSignal.StartDelay,
            StartNow => EEntryTypeSignal.StartNow,
            AutoOff => EEntryTypeSignal.AutoOff,
            AutoOffStop => EEntryTypeSignal.AutoOffStop,
            AutoOn => EEntryTypeSignal.AutoOn,
            DoorOpen => EEntryTypeSignal.DoorOpen,
            SuccessStart => EEntryTypeSignal.SuccessStart,
            Failure => EEntryTypeSignal.Failure,
            FailureStop => EEntryTypeSignal.FailureStop,
            FailureGerm => EEntryTypeSignal.FailureGerm,
            PauseStart => EEntryTypeSignal.PauseStart,
            _ => defaultSignal
        };
    }

    /// <summary>
    /// Mirrors GetSignalEnum, so any value it returns reads back to the same enum member. Null or
    /// an unlisted enum value gives null rather than an exception.
    /// </summary>
    public static string GetSignalString(EEntryTypeSignal? signal)
    {
        return signal switch
        {
            EEntryTypeSignal.Fire => Fire,
            EEntryTypeSignal.FireIpr => FireIpr,
            EEntryTypeSignal.StartDelay => StartDelay,
            EEntryTypeSignal.StartNow => StartNow,
            EEntryTypeSignal.AutoOff => AutoOff,
            EEntryTypeSignal.AutoOffStop => AutoOffStop,
            EEntryTypeSignal.AutoOn => AutoOn,
            EEntryTypeSignal.DoorOpen => DoorOpen,
            EEntryTypeSignal.SuccessStart => SuccessStart,
            EEntryTypeSignal.Failure => Failure,
            EEntryTypeSignal.FailureStop => FailureStop,
            EEntryTypeSignal.FailureGerm => FailureGerm,
            EEntryTypeSignal.PauseStart => PauseStart,
            _ => null
        };
    }
}
