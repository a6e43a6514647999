namespace TallaRen.Vesta.Common.Enums;

/// <summary>
/// Implicit values: None = 0, Entry = 1, Exit = 2.
/// </summary>
public enum EGroupDevice
{
    None,
    Entry,
    Exit,

    // Names the Configurator uses, appended so earlier members keep their numbers.
    ControlInverted,
    Level,
    Main,
    OutputA,
    OutputB,
    ResetInverted,
    EntryDevices = Entry,
    ExitDevices = Exit,
    // A zone's entry and exit folders, as the zones page's drag and drop names them and the XML exporter reads them.
    SIRS = Entry,
    UOO = Exit,
    FireZone = Entry,
    FireZoneExit = Exit,
    Input = Entry,
    Output = Exit,
    AlarmCmd = Entry,
    Guard = Exit,
    ВходУстройства = Entry,
    ВыходУстройства = Exit,
    // Names the Configurator uses, appended with their own numbers so earlier members keep theirs.
    StartDone = 15
}
