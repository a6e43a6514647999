/*
 * Gives each power state a number. Off uses the InitOff caption key, and Unchange, value 2, uses
 * OnPowerUnchange.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EPower
{
    [Display(Name = nameof(ResManager.InitOff), ResourceType = typeof(ResManager))]
    Off = 0,
    [Display(Name = nameof(ResManager.On), ResourceType = typeof(ResManager))]
    On = 1,
    [Display(Name = nameof(ResManager.OnPowerUnchange), ResourceType = typeof(ResManager))]
    Unchange = 2
}
