/*
 * Four tones, permanent or intermittent for tone 1 and tone 2, each with a localized name;
 * implicit values run 0 to 3, so IntermittentTon2 is 3.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum ETonality
    {
        [Display(Name = nameof(ResManager.PermanentTon1), ResourceType = typeof(ResManager))]
        PermanentTon1,
        [Display(Name = nameof(ResManager.IntermittentTon1), ResourceType = typeof(ResManager))]
        IntermittentTon1,
        [Display(Name = nameof(ResManager.PermanentTon2), ResourceType = typeof(ResManager))]
        PermanentTon2,
        [Display(Name = nameof(ResManager.IntermittentTon2), ResourceType = typeof(ResManager))]
        IntermittentTon2
    }
}
