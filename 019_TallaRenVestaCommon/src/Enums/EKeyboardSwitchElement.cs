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
    Zone
}
