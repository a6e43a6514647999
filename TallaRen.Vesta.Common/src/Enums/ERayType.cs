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

        // Other names the Configurator gives the same three kinds: a ray is made as X (add ray) or
        // Protect (XML import, panel read), read as Common (XML export), Group (panel read), Fire (report),
        // ZoneRay/Driver (Modbus), Radial (zone count), Standard (property grid); a local partition is made
        // as Local or Device and read as Partition; a global one as Global and counted as Object.
        X = Zone, Protect = Zone, Common = Zone, Group = Zone, Fire = Zone, ZoneRay = Zone, Driver = Zone, Radial = Zone, Standard = Zone,
        Local = Partition, Device = Partition,
        Global = GlobalPartition, Object = GlobalPartition,

        // Names of loop kinds nothing in the program makes (global tactics, drag and drop, exit loops).
        CentralizedAE = 3, CentralizedAU, GuardedZone, LogicalOutput = 7, SimpleOutput = 9,
        // As the rays page's drag and drop names them: a zone takes devices, a partition takes zones.
        Tree = Zone, InputZone = Partition, OutputZone = Partition
    }
}
