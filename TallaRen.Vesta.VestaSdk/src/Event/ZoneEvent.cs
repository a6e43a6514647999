/*
 * Reports a change in one zone of a panel, with old and new zone state, old and current defect
 * flag, and an integer parameter.
 */
using TallaRen.Vesta.VestaSdk.Elements.State;

namespace TallaRen.Vesta.VestaSdk.Event;

public sealed class ZoneEvent : Event
{
    public byte PanelAddress { get; set; }

    public byte ZoneAddress { get; set; }

    public EZoneState? OldState { get; set; }

    public EZoneState? NewState { get; set; }

    /// <summary>
    /// The defect pair is non-nullable, unlike the state pair.
    /// </summary>
    public bool OldDefectState { get; set; }

    public bool IsDefect { get; set; }

    public int Parameter { get; set; }

    public string TextForLoaded { get; set; } = string.Empty;

    #region Constructors

    public ZoneEvent() { }

    #endregion
}
