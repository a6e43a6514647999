/*
 * Device state codes: Ok through DoesntWork are 0–20, Undefined, CodeState and NotPolled are
 * 29–31, and UnknownState is 666. The aliases below only reuse these values.
 */
namespace TallaRen.Vesta.VestaSdk.Elements.State;

public enum EDeviceState
{
    Ok,
    NotConnect,
    Dust,
    BadNet,
    BadNetCs,
    BadNetBrake,
    Test,
    PreDust,
    ReRequest,
    ExitActive,
    ExitOff,
    Bad,
    Block,
    UnknownType,
    Init,
    FireIp,
    Alarm,
    NoPower,
    FailAddress,
    UnknownProtocol,
    DoesntWork,
    /// <summary>
    /// Codes 21–28 have no member.
    /// </summary>
    Undefined = 29,
    CodeState,
    NotPolled,
    UnknownState = 666,
    // Names Monitoring uses for the same values.
    FireState = Ok,
    NotConnectState = NotConnect,
    DustState = Dust,
    BadNetState = BadNet,
    BadNetCsState = BadNetCs,
    BadNetBrakeState = BadNetBrake,
    TestState = Test,
    PreDustState = PreDust,
    ReRequestState = ReRequest,
    ExitActiveState = ExitActive,
    ExitOffState = ExitOff,
    BadState = Bad,
    BlockState = Block,
    UnknownTypeState = UnknownType,
    InitState = Init,
    FireIpState = FireIp,
    AlarmState = Alarm,
    NoPowerState = NoPower,
    FailAddressState = FailAddress,
    UnknownProtocolState = UnknownProtocol,
    UndefinedState = Undefined,
    Code = CodeState,
    NotPolledState = NotPolled,
    /// <summary>
    /// These are second aliases: InvalidAddress equals FailAddress (18) and NotDefined equals
    /// Undefined (29).
    /// </summary>
    InvalidAddress = FailAddress,
    NotDefined = Undefined,
}
