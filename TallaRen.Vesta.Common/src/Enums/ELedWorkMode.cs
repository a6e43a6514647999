/*
 * Gives each LED work mode a number, a lowercase Description text and a ResManager caption. Off is
 * 1 and Common is 0, so default(ELedWorkMode) is Common, not Off. Normal has neither attribute.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum ELedWorkMode
{
    [Description("off")]
    [Display(Name = nameof(ResManager.LedModeOff), ResourceType = typeof(ResManager))]
    Off = 1,

    [Description("common")]
    [Display(Name = nameof(ResManager.LedModeCommon), ResourceType = typeof(ResManager))]
    Common = 0,

    [Description("local")]
    [Display(Name = nameof(ResManager.LedModeLocal), ResourceType = typeof(ResManager))]
    Local = 2,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Normal = 3
}
