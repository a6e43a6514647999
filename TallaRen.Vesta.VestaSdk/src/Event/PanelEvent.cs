/*
 * Reports a panel state change: address and serial identify the panel, and most conditions come as
 * an Old/New pair for comparison. Alarm, defect and blocked counts and the config-error flag carry
 * only one current value.
 */
using TallaRen.Vesta.VestaSdk.Elements.State;

namespace TallaRen.Vesta.VestaSdk.Event;

public sealed class PanelEvent : Event
{
    public byte Address { get; set; }

    public uint Serial { get; set; }

    public EPanelState OldStates { get; set; }

    public EPanelState NewStates { get; set; }

    public int AlarmCount { get; set; }

    public int DefectCount { get; set; }

    public int BlockedCount { get; set; }

    /// <summary>
    /// Every Old side of the boolean pairs is nullable, so an unknown previous value stays distinct
    /// from false, while the New side always holds true or false.
    /// </summary>
    public bool? IsLossMainPowerOld { get; set; }

    public bool IsLossMainPowerNew { get; set; }

    public bool? IsLossReservePowerOld { get; set; }

    public bool IsLossReservePowerNew { get; set; }

    public bool? IsAccessLevel2Old { get; set; }

    public bool IsAccessLevel2New { get; set; }

    public bool? IsWriteConfigOld { get; set; }

    public bool IsWriteConfigNew { get; set; }

    public bool IsConfigHasError { get; set; }

    public bool? IsLossConnectRS1Old { get; set; }

    public bool IsLossConnectRS1New { get; set; }

    public bool? IsLossConnectRS2Old { get; set; }

    public bool IsLossConnectRS2New { get; set; }

    public bool? PowerOnOld { get; set; }

    public bool PowerOnNew { get; set; }

    public string TextForLoaded { get; set; } = string.Empty;

    #region Constructors

    public PanelEvent() { }

    #endregion
}
