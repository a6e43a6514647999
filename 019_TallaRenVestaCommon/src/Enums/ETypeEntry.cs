using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Firefighter is ordinal zero; the display names come from resource keys named like the
    /// members.
    /// </summary>
    public enum ETypeEntry
    {
        [Display(Name = nameof(ResManager.Firefighter), ResourceType = typeof(ResManager))]
        Firefighter,
        [Display(Name = nameof(ResManager.Starting), ResourceType = typeof(ResManager))]
        Starting,
        [Display(Name = nameof(ResManager.Defect), ResourceType = typeof(ResManager))]
        Defect,
        [Display(Name = nameof(ResManager.Technological), ResourceType = typeof(ResManager))]
        Technological
    }
}
