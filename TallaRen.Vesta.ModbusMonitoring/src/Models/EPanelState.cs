namespace TallaRen.Vesta.ModbusMonitoring.Models;

/// <summary>
/// Flags of a panel register's state word, in the bit order of the panel's own state word (the
/// SDK's EPanelState) up to the loss of reserve power, then defect and block. Bit 15 is not a flag
/// (the gateway sets it for a panel it has a link to), and the whole value 1 means "no link".
/// </summary>
[Flags]
internal enum EPanelState
{
    FireState = 0x0001,
    StartState = 0x0002,
    StopState = 0x0004,
    AutoOffPanelState = 0x0008,
    AttenState = 0x0010,
    ShortCircuitLine1State = 0x0020,
    ShortCircuitLine2State = 0x0040,
    BreakLineState = 0x0080,
    LeakeLineState = 0x0100,
    NotConnectRS1State = 0x0200,
    NotConnectRS2State = 0x0400,
    IsLossMainPowerState = 0x0800,
    IsLossReservePowerState = 0x1000,
    DefectState = 0x2000,
    BlockState = 0x4000,
}
