using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// On is ordinal zero, so a default-initialized value means blocked is on.
    /// </summary>
    public enum EStateBlocked
    {
        [Display(Name = nameof(ResManager.On), ResourceType = typeof(ResManager))]
        On,
        [Display(Name = nameof(ResManager.Off), ResourceType = typeof(ResManager))]
        Off,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Blocked,
        Disable,
        Enable
    }
}
