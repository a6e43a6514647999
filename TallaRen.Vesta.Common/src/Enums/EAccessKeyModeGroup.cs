/*
 * Lists three access-key mode groups with fixed numbers 0 to 2, each shown under a display name
 * taken from a ResManager resource.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    public enum EAccessKeyModeGroup
    {
        [Display(Name = nameof(ResManager.AccessKeyModeGroupGeneral), ResourceType = typeof(ResManager))]
        General = 0,

        [Display(Name = nameof(ResManager.AccessKeyModeGroupZone), ResourceType = typeof(ResManager))]
        ZoneGroup = 1,

        [Display(Name = nameof(ResManager.AccessKeyModeGroupDevice), ResourceType = typeof(ResManager))]
        DeviceGroup = 2
    }
}
