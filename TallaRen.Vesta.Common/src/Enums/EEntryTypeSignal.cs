/*
 * Gives each entry signal kind a fixed number. The thirteen members 0 to 12 take their captions
 * from ResManager through DisplayAttribute, which reads the static property whose name nameof
 * gives, so renaming a resource key fails the build instead of failing the lookup at run time.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EEntryTypeSignal
{
    [Display(Name = nameof(ResManager.FireSignal), ResourceType = typeof(ResManager))]
    Fire = 0,

    [Display(Name = nameof(ResManager.FireIprSignal), ResourceType = typeof(ResManager))]
    FireIpr = 1,

    [Display(Name = nameof(ResManager.StartNowSignal), ResourceType = typeof(ResManager))]
    StartNow = 2,

    [Display(Name = nameof(ResManager.StartDelaySignal), ResourceType = typeof(ResManager))]
    StartDelay = 3,

    [Display(Name = nameof(ResManager.AutoOffStopSignal), ResourceType = typeof(ResManager))]
    AutoOffStop = 4,

    [Display(Name = nameof(ResManager.AutoOffSignal), ResourceType = typeof(ResManager))]
    AutoOff = 5,

    [Display(Name = nameof(ResManager.AutoOnSignal), ResourceType = typeof(ResManager))]
    AutoOn = 6,

    [Display(Name = nameof(ResManager.DoorOpenSignal), ResourceType = typeof(ResManager))]
    DoorOpen = 7,

    [Display(Name = nameof(ResManager.SuccessStartSignal), ResourceType = typeof(ResManager))]
    SuccessStart = 8,

    [Display(Name = nameof(ResManager.PauseStartSignal), ResourceType = typeof(ResManager))]
    PauseStart = 9,

    [Display(Name = nameof(ResManager.FailureSignal), ResourceType = typeof(ResManager))]
    Failure = 10,

    [Display(Name = nameof(ResManager.FailureStopSignal), ResourceType = typeof(ResManager))]
    FailureStop = 11,

    [Display(Name = nameof(ResManager.FailureGermSignal), ResourceType = typeof(ResManager))]
    FailureGerm = 12,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Alarm = 13,
    /// <summary>
    /// Members 13 onward carry no Display attribute, so a DisplayAttribute lookup on them finds
    /// none.
    /// </summary>
    ArmRearUnCrashedSignal = 14,
    BlockingState = 15,
    DoorSignal = 16,
    EntryStartA = 17,
    EntryStartB = 18,
    FireAlarm = 19,
    Invert = 20,
    OkDoneSignal = 21,
    SpeedLimitState = 22,
    StateTechnologicalEntry = 23,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    Normal = 24,
    /// <summary>
    /// StartSuccess is an alias that holds SuccessStart's value 8, so parsing either name gives 8.
    /// ToString on 8 may return either name, because .NET does not specify which of several
    /// equal-valued names it picks.
    /// </summary>
    StartSuccess = SuccessStart
}
