/*
 * Lists the condition kinds a script can test, with explicit values 0 to 29 and a display
 * attribute whose resource key on ResManager equals the member name. The members come in pairs at
 * an even value and the next odd one, such as IfZoneArmed 10 with IfZoneNotArmed 11 and
 * IfTimerJustOff 28 with IfTimerNotJustOff 29. Because the numbers are written out, reordering
 * lines keeps them, but changing a number changes which member an existing integer maps to.
 * EConditionScriptConverter supplies each member's script token.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EConditionScript
{
    /// <summary>
    /// Values 0 through 13, the device and zone conditions, are the only ones whose token depends
    /// on the converter's isLocal flag.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "IfDevActive")]
    IfDevActive = 0,

    [Display(ResourceType = typeof(ResManager), Name = "IfDevNotActive")]
    IfDevNotActive = 1,

    [Display(ResourceType = typeof(ResManager), Name = "IfDevFail")]
    IfDevFail = 2,

    [Display(ResourceType = typeof(ResManager), Name = "IfDevNotFail")]
    IfDevNotFail = 3,

    [Display(ResourceType = typeof(ResManager), Name = "IfDevState")]
    IfDevState = 4,

    [Display(ResourceType = typeof(ResManager), Name = "IfDevNotState")]
    IfDevNotState = 5,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneActive")]
    IfZoneActive = 6,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneNotActive")]
    IfZoneNotActive = 7,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneFail")]
    IfZoneFail = 8,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneNotFail")]
    IfZoneNotFail = 9,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneArmed")]
    IfZoneArmed = 10,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneNotArmed")]
    IfZoneNotArmed = 11,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneState")]
    IfZoneState = 12,

    [Display(ResourceType = typeof(ResManager), Name = "IfZoneNotState")]
    IfZoneNotState = 13,

    /// <summary>
    /// From IfPanelState onward, each condition has a single script token whatever isLocal is.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "IfPanelState")]
    IfPanelState = 14,

    [Display(ResourceType = typeof(ResManager), Name = "IfPanelNotState")]
    IfPanelNotState = 15,

    [Display(ResourceType = typeof(ResManager), Name = "IfResetAll")]
    IfResetAll = 16,

    [Display(ResourceType = typeof(ResManager), Name = "IfNotResetAll")]
    IfNotResetAll = 17,

    [Display(ResourceType = typeof(ResManager), Name = "IfStopSound")]
    IfStopSound = 18,

    [Display(ResourceType = typeof(ResManager), Name = "IfNotStopSound")]
    IfNotStopSound = 19,

    [Display(ResourceType = typeof(ResManager), Name = "IfStopSmoke")]
    IfStopSmoke = 20,

    [Display(ResourceType = typeof(ResManager), Name = "IfNotStopSmoke")]
    IfNotStopSmoke = 21,

    /// <summary>
    /// The two flag pairs use Set and Clr instead of a Not form, so their tokens end in "_set" and
    /// "_clr".
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "IfGFlagSet")]
    IfGFlagSet = 22,

    [Display(ResourceType = typeof(ResManager), Name = "IfGFlagClr")]
    IfGFlagClr = 23,

    [Display(ResourceType = typeof(ResManager), Name = "IfLFlagSet")]
    IfLFlagSet = 24,

    [Display(ResourceType = typeof(ResManager), Name = "IfLFlagClr")]
    IfLFlagClr = 25,

    /// <summary>
    /// The timer members form two pairs, On/Off at 26–27 and JustOff/NotJustOff at 28–29, each
    /// written as a separate token.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "IfTimerOn")]
    IfTimerOn = 26,

    [Display(ResourceType = typeof(ResManager), Name = "IfTimerOff")]
    IfTimerOff = 27,

    [Display(ResourceType = typeof(ResManager), Name = "IfTimerJustOff")]
    IfTimerJustOff = 28,

    [Display(ResourceType = typeof(ResManager), Name = "IfTimerNotJustOff")]
    IfTimerNotJustOff = 29
}
