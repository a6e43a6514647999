namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Implicit values from None = 0 to Zone = 6. Inserting an entry shifts every value after it.
/// </summary>
public enum EKeyboardSwitchElement
{
    None,
    Entry,
    Exit,
    Device,
    Ray,
    Group,
    Zone,

    // Names the Configurator (002) uses, appended so earlier members keep their numbers.
    Manager,
    Off,
    RingingEntryFromMenu,
    RingingExitFromMenu,
    RingingRay,
    UnlockedExit,
    UnlockedManager,
    // Names the Configurator (002) uses, appended with their own numbers so earlier members keep theirs.
    EntryExit = 14,
    RayGroup = 15
}
