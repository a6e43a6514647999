using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// On is ordinal zero, so a default-initialized value means on, not off.
    /// </summary>
    public enum ERiseFire
    {
        [Display(Name = nameof(ResManager.OnMale), ResourceType = typeof(ResManager))]
        On,
        [Display(Name = nameof(ResManager.InitOffMale), ResourceType = typeof(ResManager))]
        Off,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Fire1,
        WithOffset,
        WithoutOffset
    }
}
