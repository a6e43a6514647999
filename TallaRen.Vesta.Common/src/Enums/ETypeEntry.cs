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
        Technological,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Alarm,
        CommonAlarmUsual,
        Entry,
        ExitClose,
        ExitOpen,
        Failure,
        NcNo,
        None,
        NotDefined,
        Open,
        Opposite,
        Pause,
        Point,
        Start,
        Zone,
        nC,
        nO,
        // A fire entry: the XML import reads a fire signal as Fire and files Security entries under the rays.
        [Display(Name = nameof(ResManager.Firefighter), ResourceType = typeof(ResManager))]
        Fire = Firefighter,
        [Display(Name = nameof(ResManager.Firefighter), ResourceType = typeof(ResManager))]
        Security = Firefighter
    }
}
