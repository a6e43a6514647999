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
}
