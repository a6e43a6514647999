/*
 * Gives each LED function a fixed number. The ten members 0 to 9 carry ResManager captions, and
 * the later members carry none.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum ELedType
{
    [Display(Name = nameof(ResManager.LedFire), ResourceType = typeof(ResManager))]
    Fire = 0,

    [Display(Name = nameof(ResManager.LedFail), ResourceType = typeof(ResManager))]
    Fail = 1,

    [Display(Name = nameof(ResManager.LedStart), ResourceType = typeof(ResManager))]
    Start = 2,

    [Display(Name = nameof(ResManager.LedAutoOff), ResourceType = typeof(ResManager))]
    AutoOff = 3,

    [Display(Name = nameof(ResManager.LedBlock), ResourceType = typeof(ResManager))]
    Block = 4,

    [Display(Name = nameof(ResManager.LedLineFail1), ResourceType = typeof(ResManager))]
    LineFail1 = 5,

    [Display(Name = nameof(ResManager.LedLineFail2), ResourceType = typeof(ResManager))]
    LineFail2 = 6,

    [Display(Name = nameof(ResManager.LedPowerAll), ResourceType = typeof(ResManager))]
    PowerAll = 7,

    [Display(Name = nameof(ResManager.LedPowerOwnFail), ResourceType = typeof(ResManager))]
    PowerOwnFail = 8,

    [Display(Name = nameof(ResManager.LedStartStop), ResourceType = typeof(ResManager))]
    StartStop = 9,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    ActiveDevice = 10,
    /// <summary>
    /// Names ending in Led, including BlockLedLed, are aliases that share the value of the matching
    /// captioned member. For example, AutoOffLed is 3 like AutoOff, so ToString on such a value may
    /// return either name.
    /// </summary>
    AutoOffLed = AutoOff,
    Bad = 11,
    BlockLedLed = Block,
    Blocking = 12,
    Device = 13,
    DisableInput = 14,
    FailLed = Fail,
    Failure = 15,
    Fault = 16,
    FireLed = Fire,
    LineFail1Led = LineFail1,
    LineFail2Led = LineFail2,
    Normal = 17,
    Power = 18,
    /// <summary>
    /// PowerLed has its own value, 19, instead of aliasing a captioned member, so it and PowerAll
    /// (7) are distinct values.
    /// </summary>
    PowerLed = 19,
    PowerOwnFailLed = PowerOwnFail,
    PowerPu = 20,
    StartLed = Start,
    StartStopLed = StartStop,
    UndeliverableMessage = 21,
    /// <summary>
    /// X1XLoopBreakIsAlarm at 22 and LedType at 23 end an unbroken run of distinct values from 10
    /// to 23.
    /// </summary>
    X1XLoopBreakIsAlarm = 22,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    LedType = 23
}
