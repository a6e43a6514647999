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

    // The Configurator's XML import words for the two: a chain of conditions each skipping past the
    // actions (И), and conditions each followed by a skip to the actions (ИЛИ).
    If = And,
    Then = Or
}
