using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Two tactic choices, Flag = 0 and Link = 1, each with a localised label.
/// </summary>
public enum EGlobalTactic
{
    [Display(Name = nameof(ResManager.Flag), ResourceType = typeof(ResManager))]
    Flag = 0,
    [Display(Name = nameof(ResManager.Link), ResourceType = typeof(ResManager))]
    Link = 1
}
