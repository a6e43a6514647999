/*
 * Bit flags for the panel's condition. Several can be set at once, and Ok (0) means none are set.
 */
namespace TallaRen.Vesta.VestaSdk.Elements.State;

[Flags]
public enum EPanelState
{
    Ok = 0,
    Fire = 0x00000001,
    Start = 0x00000002,
    Stop = 0x00000004,
    AutoOff = 0x00000008,
    Attention = 0x00000010,
    ShortCircuitLine1 = 0x00000020,
    ShortCircuitLine2 = 0x00000040,
    BreakLine = 0x00000080,
    LeakeLine = 0x00000100,
    NotConnectRS1 = 0x00000200,
    NotConnectRS2 = 0x00000400,
    LostMainPower = 0x00000800,
    LostReservPower = 0x00001000,
    BreakRS = 0x00002000,
    Init = 0x00004000,
    /// <summary>
    /// Bit 0x8000 is skipped, so NotConnect is 0x10000, bit 16.
    /// </summary>
    NotConnect = 0x00010000,
    // Names Monitoring uses for the same values.
    Atten = Attention,
    IsLossMainPower = LostMainPower,
    IsLossReservePower = LostReservPower,
    RS485LoopBreak = BreakRS,
}
