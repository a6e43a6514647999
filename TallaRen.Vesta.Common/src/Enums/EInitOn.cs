using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Initial zone state: Off = 0 and On = 1, each with a localised label.
/// </summary>
public enum EInitOn
{
    [Display(Name = nameof(ResManager.ZoneInitOff), ResourceType = typeof(ResManager))]
    Off = 0,
    [Display(Name = nameof(ResManager.ZoneInitOn), ResourceType = typeof(ResManager))]
    On = 1,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Normal = 2,
    RestartZone = 3
}
