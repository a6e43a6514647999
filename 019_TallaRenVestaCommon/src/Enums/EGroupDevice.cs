namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Implicit values: None = 0, Entry = 1, Exit = 2.
/// </summary>
public enum EGroupDevice
{
    None,
    Entry,
    Exit
}
