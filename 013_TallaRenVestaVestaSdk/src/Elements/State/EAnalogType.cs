namespace TallaRen.Vesta.VestaSdk.Elements.State;

/// <summary>
/// Byte values read from the wire; keep the numbers stable.
/// </summary>
public enum EAnalogType : byte
{
    None   = 0x00,
    Temp   = 0x01,
    Smoke  = 0x02,
    Dustiness  = 0x03,
    AMK = 0x04,
    IPDL = 0x05,
    IPDASmoke = 0x06,
    IPDAFlow = 0x07,
    Privod = 0x08,
    SHU = 0x09
}
