namespace TallaRen.Vesta.VestaSdk.Elements.State;

/// <summary>
/// ReadEvent, ReadText and ReadType each include the Connect bit, so a check for Connect also
/// matches them.
/// </summary>
[Flags]
public enum EMonitoringState
{
    NoConnect = 0x01,
    Init = 0x02,
    Connect = 0x04,
    ReadEvent = 0x08 + 0x04,
    ReadText = 0x10 + 0x04,
    ReadType = 0x20 + 0x04,
    // Names Monitoring uses for the same values.
    BlockingEventsESPMask = NoConnect,
    BlockingEventsAbsenceConnectionMask = Init,
    MeasuringEnabled = Connect,
    GetElements = Connect,
    Monitoring = Connect,
    Running = Connect,
    Run = Connect,
    Connected = Connect,
    AlarmCleaning = ReadEvent,
    UpdateCurrentCalibration = ReadText,
    GetDeviceNames = ReadText,
    RuntimeCalibration = ReadType,
    GetDeviceTypes = ReadType,
    /// <summary>
    /// Before the first Initialize; no poller session exists.
    /// </summary>
    UnInit = 0,
}
