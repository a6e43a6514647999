/*
 * Sensitivity levels with explicit values, Min 0 up to Max 3.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum ESensitivity
    {
        /// <summary>
        /// Enum.GetValues sorts by value, so a list built from it starts with Min even though Max
        /// is declared first.
        /// </summary>
        [Display(Name = nameof(ResManager.MaxSensitivity), ResourceType = typeof(ResManager))]
        Max = 3,
        [Display(Name = nameof(ResManager.MiddleMaxSensitivity), ResourceType = typeof(ResManager))]
        MiddleMax = 2,
        [Display(Name = nameof(ResManager.MiddleMinSensitivity), ResourceType = typeof(ResManager))]
        MiddleMin = 1,
        [Display(Name = nameof(ResManager.MinSensitivity), ResourceType = typeof(ResManager))]
        Min = 0,
    }
}
