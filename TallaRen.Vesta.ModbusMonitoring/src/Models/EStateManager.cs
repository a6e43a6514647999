namespace TallaRen.Vesta.ModbusMonitoring.Models;

/// <summary>
/// Zone state code in the low six bits of a zone register's state (bit 7 = defect): the panel's
/// zone states (same values as the SDK's EZoneState), then the codes only the Modbus gateway
/// reports; the gateway's "ok" and "no link to the panel" match EResultState.
/// </summary>
internal enum EStateManager
{
    AutoOffState = 1,
    AutoOnState = 2,
    AtteState = 3,
    FireState = 4,
    AlarmAutoOffState = 5,
    PauseCountdownState = 6,
    DelayCountdownState = 7,
    StartFailState = 8,
    StartSuccesState = 9,
    BlockZoneState = 10,
    InitState = 11,
    ActivatedState = 16,
    NoActivatedState = 17,
    UnknownState = 29,
    PollState = 30,
    OkState = EResultState.OkState,
    NoConnectPanel = EResultState.NoConnectPanel,
}
