/*
 * Zone state codes: Ok through StopStart2 are 0–19, Unknown and NotUsed are 29–30, and
 * UnknownState is 666. The aliases reuse these values, while StatusAttentionReset and the members
 * after it are new values.
 */
namespace TallaRen.Vesta.VestaSdk.Elements.State;

public enum EZoneState
{
    Ok,
    AutoOff,
    AutoOn,
    Attention,
    Alarm,
    AlarmAutoOff,
    PauseCountdown,
    DelayCountdown,
    StartFail,
    StartSuccess,
    Blocked,
    Init,
    PauseCountdown2,
    DelayCountdown2,
    StartFail2,
    StartSuccess2,
    Activated,
    NoActivated,
    StopStart,
    StopStart2,
    /// <summary>
    /// ZoneHelper reads a 5-bit code (0–31), so codes 20–28 and 31 become UnknownState, and 29 and
    /// 30 land here.
    /// </summary>
    Unknown = 29,
    NotUsed,
    UnknownState = 666,
    // Names Monitoring uses for the same values.
    NotActive = Ok,
    AutoOffZone = AutoOff,
    AutoOnZone = AutoOn,
    StatusAttention = Attention,
    StatusFire = Alarm,
    StatusAlarmAutoOff = AlarmAutoOff,
    DelayPause = PauseCountdown,
    StatusDelayProcess = PauseCountdown2,
    DelayCountDown = DelayCountdown,
    StatusDelay = DelayCountdown2,
    DelayProcess = StartFail,
    StatusWithoutDelay = StartFail2,
    StatusFireWithoutDelay = StartSuccess,
    StatusFireDelayProcess = StartSuccess2,
    StatusZoneBO = Activated,
    StatusZoneNoBO = NoActivated,
    StatusAborted = StopStart,
    StatusPaused = StopStart2,
    Undefined = Unknown,
    NotPolled = NotUsed,
    StatusUnknown = UnknownState,
    /// <summary>
    /// States Monitoring names that no wire code carries: new values after UnknownState (667 on).
    /// </summary>
    StatusAttentionReset = UnknownState + 1,
    /// <summary>
    /// Counting on from 667, these run up to NotDefined = 679, which is a separate value from
    /// Unknown (29).
    /// </summary>
    StatusCloseValve,
    StatusElementDefect,
    StatusFireReset,
    StatusStartWait,
    StatusStartWaitBO,
    StatusStartWaitDelay,
    StatusStartWaitFire,
    RebootRequired,
    RebootForbidden,
    Reboot,
    Offline,
    NotDefined,
}
