namespace TallaRen.Vesta.Configurator.Models.Enum
{
    /// <summary>
    /// Result of comparing a search against the devices already in the project.
    /// </summary>
    public enum EDeviceSearchState
    {
        /// <summary>
        /// Уже добавленное устройство
        /// </summary>
        AlreadyAddedDevices,

        /// <summary>
        /// Новое устройство
        /// </summary>
        NewDevice,

        /// <summary>
        /// Потерянное устройство
        /// </summary>
        LostDevices,
        // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
        DuplicateAddresses = 3
    }
}
