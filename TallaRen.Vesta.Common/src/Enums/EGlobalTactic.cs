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
    Link = 1,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    Common = 2,
    ContactsForAlarm = 3,
    Local = 4,
    None = 5,
    Глобальная = 6,
    НеГлобальная = 7,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    Global = Глобальная,
    GlobalTactic = Глобальная
}
