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
    AutoOnSection
}
