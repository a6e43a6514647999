using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Firefighter is ordinal zero, so an unset tactic type defaults to firefighter.
    /// </summary>
    public enum ETacticType
    {
        [Display(Name = nameof(ResManager.FirefighterTactic), ResourceType = typeof(ResManager))]
        Firefighter,
        [Display(Name = nameof(ResManager.TechnologicalTactic), ResourceType = typeof(ResManager))]
        Technological,

        // Names the Configurator (002) uses, appended so earlier members keep their numbers.
        Common,
        Fire,
        SignalAndControl,
        Technology,
        ZoneAlarm,
        FireFighter = Firefighter
    }
}
