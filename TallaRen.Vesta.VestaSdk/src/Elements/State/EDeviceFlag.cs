namespace TallaRen.Vesta.VestaSdk.Elements.State;

/// <summary>
/// Bits 0x20, 0x40 and 0x80 of a device state byte; they may be combined.
/// </summary>
[Flags]
public enum EDeviceFlag
{
    None,
    Defect = 32,
    Atten = 64,
    Alarm = 128,
    // Names Monitoring uses for the same values.
    DefectMass = Defect,
    /// <summary>
    /// Flags Monitoring shows in its legend; the wire uses bits 5-7 only, so these take the free low bits.
    /// </summary>
    Sleep = 1,
    TCOpen = 2,
    Unknown = 4,
}
