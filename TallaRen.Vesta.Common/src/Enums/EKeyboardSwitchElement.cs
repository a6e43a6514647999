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

    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    EntryExit = 14,
    RayGroup = 15,
    // The Configurator's names for the lists above: its keyboard element editor's captions and ranges show these.
    Off = None,
    Manager = Ray,
    UnlockedExit = Group,
    UnlockedManager = RayGroup,
    RingingEntryFromMenu = Entry,
    RingingExitFromMenu = Exit,
    RingingRay = EntryExit
}
