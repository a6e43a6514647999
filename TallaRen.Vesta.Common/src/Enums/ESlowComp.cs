using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Fast is ordinal zero and therefore the default for an unset field.
    /// </summary>
    public enum ESlowComp
    {
        [Display(Name = nameof(ResManager.FastSlowComp), ResourceType = typeof(ResManager))]
        Fast,
        [Display(Name = nameof(ResManager.SlowSlowComp), ResourceType = typeof(ResManager))]
        Slow,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Advanced,
        Basic,
        On
    }
}
