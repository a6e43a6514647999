/*
 * POO device entity: its network settings are generated observable properties, and its client list
 * must be non-empty to pass Validate; ResetCopy replaces that list with a fresh one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices;

/// <summary>POO (object transmission) device with its network clients.</summary>
public partial class PooDevice : RootDevice
{
    [ObservableProperty] private string? gate;
    [ObservableProperty] private string? ipPoo;
    [ObservableProperty] private string? mask;
    [ObservableProperty] private bool isDhcp;
    [ObservableProperty] private bool checkPower;
    [ObservableProperty] private EPooNetMode? netMode;
    [ObservableProperty] private int timeoutMainLine;
    [ObservableProperty] private int timeoutReserveLine;

    public List<PooClient> PooClients { get; set; } = [];

    /// <summary>
    /// Assigns a new list rather than clearing it, so a list shared with another object is left
    /// intact.
    /// </summary>
    protected override void ResetCopy() => PooClients = [];

    /// <summary>A POO device needs at least one client.</summary>
    public override void Validate()
    {
        base.Validate();
        if (PooClients.Count == 0)
            SetError(nameof(Name), ResManager.PooEmptyClients, ErrorType.Warning);
    }
}
