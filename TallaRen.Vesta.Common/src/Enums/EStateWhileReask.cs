/*
 * States Ok (0), Atten (1) and Alarm (2), each shown by a localized name; reordering members
 * changes their numbers.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum EStateWhileReask
    {
        [Display(Name = nameof(ResManager.Norm), ResourceType = typeof(ResManager))]
        Ok,
        [Display(Name = nameof(ResManager.AttenFire1), ResourceType = typeof(ResManager))]
        Atten,
        [Display(Name = nameof(ResManager.AlarmFire2), ResourceType = typeof(ResManager))]
        Alarm
    }
}
