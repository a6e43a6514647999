/*
 * Describes a change on one device of one panel, holding both the old and new state and flag so a
 * consumer can compare them, together with type, serial and analog readings.
 */
using TallaRen.Vesta.VestaSdk.Elements.State;

namespace TallaRen.Vesta.VestaSdk.Event;

public sealed class DeviceEvent : Event
{
    public byte PanelAddress { get; set; }

    public byte DeviceAddress { get; set; }

    /// <summary>
    /// Old and new states and flags are nullable, so either side may carry no value.
    /// </summary>
    public EDeviceState? OldState { get; set; }

    public EDeviceState? NewState { get; set; }

    public EDeviceFlag? OldFlag { get; set; }

    public EDeviceFlag? NewFlag { get; set; }

    public EPollerDeviceType DeviceType { get; set; }

    public uint? Serial { get; set; }

    public Dictionary<EAnalogType, byte> AnalogSignals { get; set; } = new();

    public string TextForLoaded { get; set; } = string.Empty;

    #region Constructors

    public DeviceEvent() { }

    #endregion
}
