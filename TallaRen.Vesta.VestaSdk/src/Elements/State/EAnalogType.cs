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
    SHU = 0x09,
    // Names Monitoring uses for the same values.
    TemperatureState = Temp,
    SmokeState = Smoke,
    DustinessState = Dustiness,
    AmkState = AMK,
    SignW = IPDL,
    SmokeIp101x = IPDASmoke,
    FlowIp101x = IPDAFlow,
    ModuleProhod = Privod,
    ShuSsoi = SHU,
    /// <summary>
    /// Bus reads like Temp (value - 70 degrees); the others are signals Monitoring reads that the SDK has no
    /// code for: new codes after SHU.
    /// </summary>
    Bus = Temp,
    Amk3 = 0x0A,
    IPDH = 0x0B,
    Res = 0x0C,
    AMKErrors = 0x0D,
}
