/*
 * Gives each fire detector kind a number according to which of UV and IR it uses. Each caption's
 * resource key matches its member name, and the default value 0 is UVandIR.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EFireDetectorType
{
    [Display(Name = nameof(ResManager.UVandIR), ResourceType = typeof(ResManager))]
    UVandIR = 0,
    [Display(Name = nameof(ResManager.UVorIR), ResourceType = typeof(ResManager))]
    UVorIR = 1,
    [Display(Name = nameof(ResManager.UV), ResourceType = typeof(ResManager))]
    UV = 2,
    [Display(Name = nameof(ResManager.IR), ResourceType = typeof(ResManager))]
    IR = 3
}
