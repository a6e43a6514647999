using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// No is 0 and Yes is 1, the reverse of EKeepMsg.
/// </summary>
public enum ENoBadNet
{
    [Display(Name = nameof(ResManager.No), ResourceType = typeof(ResManager))]
    No = 0,
    [Display(Name = nameof(ResManager.Yes), ResourceType = typeof(ResManager))]
    Yes = 1,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Disable = 2,
    Enable = 3,
    Off = 4
}
