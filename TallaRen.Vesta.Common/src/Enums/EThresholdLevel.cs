/*
 * Threshold levels with localized names, numbered in declaration order Max 0, Mean 1, Min 2, the
 * reverse of ESensitivity, where Max is 3.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum EThresholdLevel
    {
        [Display(Name = nameof(ResManager.MaxThresholdLevel), ResourceType = typeof(ResManager))]
        Max,
        [Display(Name = nameof(ResManager.MeanThresholdLevel), ResourceType = typeof(ResManager))]
        Mean,
        [Display(Name = nameof(ResManager.MinThresholdLevel), ResourceType = typeof(ResManager))]
        Min,
    }
}
