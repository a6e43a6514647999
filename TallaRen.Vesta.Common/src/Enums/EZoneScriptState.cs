/*
 * Lists zone states for scripts, numbered 0 to 13, each with a display key suffixed
 * "_ZoneScriptState". Ok is 0, so it is both the default value and the converter's fallback for
 * unknown text.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EZoneScriptState
{
    [Display(ResourceType = typeof(ResManager), Name = "Ok_ZoneScriptState")]
    Ok = 0,

    [Display(ResourceType = typeof(ResManager), Name = "AutoOff_ZoneScriptState")]
    AutoOff = 1,

    [Display(ResourceType = typeof(ResManager), Name = "AutoOn_ZoneScriptState")]
    AutoOn = 2,

    [Display(ResourceType = typeof(ResManager), Name = "Attention_ZoneScriptState")]
    Attention = 3,

    [Display(ResourceType = typeof(ResManager), Name = "Alarm_ZoneScriptState")]
    Alarm = 4,

    /// <summary>
    /// The start members StartPrepare through StartDone hold values 5 to 8, but StartStoped sits
    /// apart at 13, so a numeric range check over 5..8 does not include it.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "StartPrepare_ZoneScriptState")]
    StartPrepare = 5,

    [Display(ResourceType = typeof(ResManager), Name = "StartPause_ZoneScriptState")]
    StartPause = 6,

    [Display(ResourceType = typeof(ResManager), Name = "StartNotGerm_ZoneScriptState")]
    StartNotGerm = 7,

    [Display(ResourceType = typeof(ResManager), Name = "StartDone_ZoneScriptState")]
    StartDone = 8,

    [Display(ResourceType = typeof(ResManager), Name = "Blocked_ZoneScriptState")]
    Blocked = 9,

    [Display(ResourceType = typeof(ResManager), Name = "Initing_ZoneScriptState")]
    Initing = 10,

    [Display(ResourceType = typeof(ResManager), Name = "Activated_ZoneScriptState")]
    Activated = 11,

    [Display(ResourceType = typeof(ResManager), Name = "Passive_ZoneScriptState")]
    Passive = 12,

    /// <summary>
    /// The highest value is 13, and its token is "start_stoped", which is also used in the panel
    /// state set.
    /// </summary>
    [Display(ResourceType = typeof(ResManager), Name = "StartStoped_ZoneScriptState")]
    StartStoped = 13
}
