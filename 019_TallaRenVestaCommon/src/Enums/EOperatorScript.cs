using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Fixed, non-localised labels for the And and Or operators.
/// </summary>
public enum EOperatorScript
{
    [Display(Name = "И")]
    And = 0,
    [Display(Name = "ИЛИ")]
    Or = 1,

    // Names the Configurator (002) uses, appended so earlier members keep their numbers.
    If = 2,
    Then = 3
}
