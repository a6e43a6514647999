namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Implicit values follow None = 0, so Reset = 1 through AutoOnSection = 7. Inserting an entry
/// shifts every value after it.
/// </summary>
public enum EKeyType
{
    None = 0,
    Reset,
    Test,
    ResetSection,
    StartSection,
    StopSection,
    AutoOffSection,
    AutoOnSection,

    // Names the Configurator (002) uses, appended so earlier members keep their numbers.
    AutoOff = 8,
    AutoOn = 9,
    BlockOpening = 10,
    Character = 11,
    EnableDevice = 12,
    OneDevice = 13,
    Panel = 14,
    ResetAll = 15,
    Selector = 16,
    Start = 17,
    Stop = 18,
    User = 19,
    UserFKey = 20,
    // Names the Configurator (002) uses, appended with their own numbers so earlier members keep theirs.
    Key = 21,
    KeyLock = 22,
    KeyReset = 23,
    KeyTest = 24,
    ShortKeyboard = 25,
    ShortKeyboardTest = 26,
    SpecialKeyboard = 27,
    SpecialKeyboardTest = 28,
    StaticKey = 29,
    Unused = 30
}
