using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Zone and Partition use fixed literal names, while GlobalPartition alone is localized through
    /// ResManager.
    /// </summary>
    public enum ERayType
    {
        /// <summary>
        /// Зона
        /// </summary>
        [Display(Name = "Зона")]
        Zone,

        /// <summary>
        /// Раздел
        /// </summary>
        [Display(Name = "Раздел")]
        Partition,

        /// <summary>
        /// Глобальный раздел
        /// </summary>
        [Display(Name = nameof(ResManager.GlobalPartition), ResourceType = typeof(ResManager))]
        GlobalPartition,

        // Names the Configurator (002) uses, appended so earlier members keep their numbers.
        CentralizedAE,
        CentralizedAU,
        Common,
        Device,
        Driver,
        Global,
        Group,
        GuardedZone,
        InputZone,
        Local,
        LogicalOutput,
        Object,
        OutputZone,
        Protect,
        Radial,
        SimpleOutput,
        Tree,
        X,
        ZoneRay,
        Fire,
        // Names the Configurator (002) uses, appended with their own numbers so earlier members keep theirs.
        Standard = 23
    }
}
