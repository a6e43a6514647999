/*
 * Carries a panel address, a device address on it, and that device's analog readings keyed by
 * analog type.
 */
using TallaRen.Vesta.VestaSdk.Elements.State;

namespace TallaRen.Vesta.VestaSdk.Event;

public sealed class AnalogSignalEvent : Event
{
    public byte PanelAddress { get; set; }

    public byte DeviceAddress { get; set; }

    public Dictionary<EAnalogType, byte> AnalogSignals { get; set; } = new();

    #region Constructors

    public AnalogSignalEvent() { }

    #endregion
}
