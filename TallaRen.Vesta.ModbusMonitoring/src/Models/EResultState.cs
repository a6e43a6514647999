namespace TallaRen.Vesta.ModbusMonitoring.Models;

/// <summary>
/// Device state code in the low six bits of a device register's state: the panel's device states
/// (same order and values as the SDK's EDeviceState), then the codes only the Modbus gateway reports.
/// 0 is never a state: a register that reads 0 has not been polled.
/// </summary>
internal enum EResultState
{
    NotConnectState = 1,
    DustState,
    BadNetState,
    BadNetCsState,
    BadNetBrakeState,
    TestState,
    PreDustState,
    ReRequestState,
    ExitActiveState,
    ExitOffState,
    BadState,
    BlockState,
    UnknownTypeState,
    InitState,
    FireIpState,
    AlarmState,
    NoPowerState,
    FailAddressState,
    UnknownProtocolState,
    DoesntWork,
    UndefinedState = 29,
    CodeState,
    NotPolledState,
    OkState,
    AtteState,
    NoConnectPanel,
    UnknownState = 63,
}
