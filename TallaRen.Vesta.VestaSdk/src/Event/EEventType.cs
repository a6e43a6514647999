namespace TallaRen.Vesta.VestaSdk.Event;

/// <summary>
/// Tags which kind of Event a parsed result carries.
/// </summary>
public enum EEventType
{
    NoConnect,
    Panel,
    Device,
    Zone,
    AnalogSignal,
    Flags,
    // Names Monitoring uses for the same values.
    State = NoConnect,
}
