/*
 * Gives each detection speed a number, captioned from SlowDetection and FastDetection; the default
 * 0 is Slow.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EPerformanceMode
{
    [Display(Name = nameof(ResManager.SlowDetection), ResourceType = typeof(ResManager))]
    Slow = 0,
    [Display(Name = nameof(ResManager.FastDetection), ResourceType = typeof(ResManager))]
    Fast = 1
}
