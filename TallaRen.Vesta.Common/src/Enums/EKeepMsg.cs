using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Yes is 0 and No is 1, the reverse of ENoBadNet. Do not swap them by analogy.
/// </summary>
public enum EKeepMsg
{
    [Display(Name = nameof(ResManager.Yes), ResourceType = typeof(ResManager))]
    Yes = 0,
    [Display(Name = nameof(ResManager.No), ResourceType = typeof(ResManager))]
    No = 1,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    AutoClear = 2,
    Show = 3,
    TurnedOn = 4
}
