using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// None, UseSystem and UseLocalElement map to 0, 1 and 2.
/// </summary>
public enum EFailType
{
    [Display(Name = nameof(ResManager.NoneFailType), ResourceType = typeof(ResManager))]
    None = 0,
    [Display(Name = nameof(ResManager.UseSystemNoneFailType), ResourceType = typeof(ResManager))]
    UseSystem = 1,
    [Display(Name = nameof(ResManager.UseLocalElementNoneFailType), ResourceType = typeof(ResManager))]
    UseLocalElement = 2,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Away = 3,
    AwayUse = 4,
    General = 5,
    Local = 6,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    Disable = 7
}
