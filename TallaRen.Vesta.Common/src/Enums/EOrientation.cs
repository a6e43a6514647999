using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Center = 0 is the default value. Left = 1.
/// </summary>
public enum EOrientation
{
    [Display(Name = nameof(ResManager.CenterOrientation), ResourceType = typeof(ResManager))]
    Center = 0,
    [Display(Name = nameof(ResManager.LeftOrientation), ResourceType = typeof(ResManager))]
    Left = 1,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Right = 2,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    Horizontal = 3,
    Vertical = 4
}
