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

    // Names the Configurator uses for the keys above (its pieces come from several versions): a numbered
    // key (key_N) is None, the keyboard's reset and test buttons are Reset and Test, a section's start, stop and
    // automatics keys are the *Section ones; StaticKey is the last key that sits on the keyboard, not on a section.
    AutoOff = AutoOffSection,
    AutoOn = AutoOnSection,
    BlockOpening = None,
    Character = None,
    EnableDevice = 12,
    OneDevice = 13,
    Panel = None,
    ResetAll = Reset,
    Selector = None,
    Start = StartSection,
    Stop = StopSection,
    User = None,
    UserFKey = None,
    Key = None,
    KeyLock = 22,
    KeyReset = Reset,
    KeyTest = Test,
    ShortKeyboard = 25,
    ShortKeyboardTest = 26,
    SpecialKeyboard = 27,
    SpecialKeyboardTest = 28,
    StaticKey = Test,
    Unused = 30
}
