using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Yes is ordinal zero, so the default for an unset value is Yes.
    /// </summary>
    public enum EStopIfNoStart
    {
        [Display(Name = nameof(ResManager.Yes), ResourceType = typeof(ResManager))]
        Yes,
        [Display(Name = nameof(ResManager.No), ResourceType = typeof(ResManager))]
        No,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        EnableSetZone,
        Fail,
        Normal
    }
}
