/*
 * Message categories: None is 0 and EvSystemChange through EvDevcfgChange are 1–10. Each alias
 * shares a value, so UnknownOrEmpty equals None, and ToString may show either name.
 */
namespace TallaRen.Vesta.VestaSdk.Messages;

public enum EMessageType
{
    None,
    EvSystemChange,
    EvDeviceChange,
    EvLineChange,
    EvPn3232Change,
    EvIbutton,
    EvZoneChange,
    EvDefenceChange,
    EvAnalogChange,
    EvPanelChange,
    EvDevcfgChange,
    // Names Monitoring uses for the same values.
    SystemMessage = EvSystemChange,
    DeviceState = EvDeviceChange,
    DefectlessController = EvLineChange,
    ProgrammLogicMessage = EvPn3232Change,
    DiagnosticMessage = EvIbutton,
    ZoneMessage = EvZoneChange,
    Access = EvDefenceChange,
    ManuallyOrKeyboard = EvAnalogChange,
    PanelMessage = EvPanelChange,
    GSMModuleMessage = EvDevcfgChange,
    UnknownOrEmpty = None,
}
