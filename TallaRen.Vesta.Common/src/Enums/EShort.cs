using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// None is ordinal zero and shows the EShort resource text instead of a state name.
    /// </summary>
    public enum EShort
    {
        [Display(Name = nameof(ResManager.EShort), ResourceType = typeof(ResManager))]
        None,
        [Display(Name = nameof(ResManager.Triggering), ResourceType = typeof(ResManager))]
        Alarm,
        [Display(Name = nameof(ResManager.Norm), ResourceType = typeof(ResManager))]
        Ok,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Failure,
        Fault
    }
}
