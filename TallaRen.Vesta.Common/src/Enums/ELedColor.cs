/*
 * Gives each of the three LED colours a number and a ResManager caption. The default value 0 is
 * Red.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum ELedColor
{
    [Display(Name = nameof(ResManager.RedLedColor), ResourceType = typeof(ResManager))]
    Red = 0,
    [Display(Name = nameof(ResManager.GreenLedColor), ResourceType = typeof(ResManager))]
    Green = 1,
    [Display(Name = nameof(ResManager.YellowLedColor), ResourceType = typeof(ResManager))]
    Yellow = 2
}
