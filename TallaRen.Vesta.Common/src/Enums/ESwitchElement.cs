namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// None is ordinal zero and marks that no element kind is chosen; these members have no display
    /// names.
    /// </summary>
    public enum ESwitchElement
    {
        None,

        /// <summary>
        /// Device
        /// </summary>
        Device,

        /// <summary>
        /// Zone
        /// </summary>
        Zone,

        /// <summary>
        /// Group
        /// </summary>
        Group,

        /// <summary>
        /// панель
        /// </summary>
        Panel,

        /// <summary>
        /// Ключ
        /// </summary>
        Key,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        Keyboard,
        Section,
        Tactic,
        ZoneWithoutFire,
        // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
        Devices = Device,
        Zones = Zone,
        Unified = 10,
        GroupOnly = 11,
        EntriesExits = 12
    }
}
