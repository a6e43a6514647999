/*
 * Three smoke levels with localized names, implicitly numbered Min 0, Medium 1, Max 2, so stored
 * numbers follow this order.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum ESmokeDay
    {
        [Display(Name = nameof(ResManager.SmokeDayMin), ResourceType = typeof(ResManager))]
        Min,
        [Display(Name = nameof(ResManager.SmokeDayMedium), ResourceType = typeof(ResManager))]
        Medium,
        [Display(Name = nameof(ResManager.SmokeDayMax), ResourceType = typeof(ResManager))]
        Max
    }
}
