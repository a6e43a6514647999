namespace TallaRen.Vesta.VestaSdk.Messages;

/// <summary>
/// Category of a message; keep the order, as values are implicit.
/// </summary>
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
}
