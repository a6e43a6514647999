/*
 * Gives each light mode a number. Off takes its caption from the InitOff resource key, the same
 * key that EPower.Off uses.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum ELightMode
{
    [Display(Name = nameof(ResManager.InitOff), ResourceType = typeof(ResManager))]
    Off = 0,
    [Display(Name = nameof(ResManager.Permanent), ResourceType = typeof(ResManager))]
    Permanent = 1,
    [Display(Name = nameof(ResManager.Intermittent), ResourceType = typeof(ResManager))]
    Intermittent = 2
}
