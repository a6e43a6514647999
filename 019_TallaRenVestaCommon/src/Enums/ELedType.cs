using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Indicator types with consecutive values 0 to 9. LineFail1 and LineFail2 are two separate
/// indicators with separate labels.
/// </summary>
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
    StartStop = 9
}
