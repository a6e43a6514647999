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

        // Names the Configurator gives the same two kinds: made as Fire/Technology (XML import), built as
        // Common/ZoneAlarm (XML export), dropped into as FireFighter/SignalAndControl (tactics page).
        Common = Firefighter,
        Fire = Firefighter,
        SignalAndControl = Technological,
        Technology = Technological,
        ZoneAlarm = Technological,
        FireFighter = Firefighter
    }
}
