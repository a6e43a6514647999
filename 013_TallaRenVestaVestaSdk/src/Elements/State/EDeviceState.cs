namespace TallaRen.Vesta.VestaSdk.Elements.State;

/// <summary>
/// Values 0..20 are sequential. Undefined is pinned to 29, so CodeState is 30 and NotPolled 31.
/// </summary>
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
    Undefined = 29,
    CodeState,
    NotPolled,
    /// <summary>
    /// Out-of-range value, kept apart from any wire code.
    /// </summary>
    UnknownState = 666,
}
