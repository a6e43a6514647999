using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Numeric values are out of declaration order: NeedKey = 1 while Available = 2. Any stored number
/// keeps the meaning set here.
/// </summary>
public enum EKeyAccess
{
    [Display(Name = nameof(ResManager.BlockAccess), ResourceType = typeof(ResManager))]
    Block = 0,
    [Display(Name = nameof(ResManager.AvailableAccess), ResourceType = typeof(ResManager))]
    Available = 2,
    [Display(Name = nameof(ResManager.NeedKeyAccess), ResourceType = typeof(ResManager))]
    NeedKey = 1,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Enable = 3,
    NoAccess = 4,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    None = 5,
    ByAccessKeys = 6
}
