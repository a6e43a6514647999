using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices;

/// <summary>Fire-alarm panel: owns zones, fire zones and tactics, and every device under it (<see cref="ChildrenDevices"/>).</summary>
public partial class Panel : RootDevice, IAddress
{
    /// <summary>Most links (zone memberships of devices) a panel holds.</summary>
    public const int MaxLink = 256;

    [ObservableProperty] private uint format;
    [ObservableProperty] private DateTime dataVersion;
    [ObservableProperty] private bool checkLeakage;
    [ObservableProperty] private bool checkLoopDev;
    [ObservableProperty] private bool checkLoopRs;
    [ObservableProperty] private bool checkPower;
    [ObservableProperty] private bool noSound;
    [ObservableProperty] private EKeepMsg keepAttentionMsg;
    [ObservableProperty] private EKeepMsg keepBadMsg;
    [ObservableProperty] private ELedWorkMode ledAttentionMode;
    [ObservableProperty] private ELedWorkMode ledBadMode;
    [ObservableProperty] private ELedWorkMode ledFireMode;
    [ObservableProperty] private ELedWorkMode ledNormaMode;
    [ObservableProperty] private string? password2String;
    [ObservableProperty] private string? password3String;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(Link))] private int linkCount;

    public List<EPassword> Password2 { get; set; } = [];
    public List<EPassword> Password3 { get; set; } = [];

    public List<Device> ChildrenDevices { get; set; } = [];
    public List<Group> Groups { get; set; } = [];
    public List<Ray> Rays { get; set; } = [];
    public List<Tactic> Tactics { get; set; } = [];
    public List<Device> ShowMsgDevices { get; set; } = [];
    public List<AccessKey> AccessKeys { get; set; } = [];

    [NotMapped] public List<Device> ShowMsgDevicesList => ShowMsgDevices;

    /// <summary>Links in use (see <see cref="UpdateLinkCount"/>).</summary>
    [NotMapped] public int Link => LinkCount;

    /// <summary>Devices under the panel that draw current from its loops.</summary>
    [NotMapped] public int ConsumptionCount => ChildrenDevices.Where(item => item.Address.HasValue).Sum(item => item.BusyAddressCount);

    /// <summary>Addresses still free on the panel for its devices (what the add and edit windows may still take).</summary>
    [NotMapped] public override int? ChildrenBusyAddressCount => (DeviceType?.MaxChildrenDevice ?? 0) - ChildrenDevices.Where(item => item.Parent != null).Sum(item => item.BusyAddressCount);
    [NotMapped] public override int ChildrenCount => ChildrenDevices.Count;
    /// <summary>The Tactics page hangs a panel's tactics under it, so a panel with tactics and no devices still opens.</summary>
    [NotMapped] public override bool HasChildren => base.HasChildren || Tactics.Count > 0;
    /// <summary>Tells the Tactics page's tree that a tactic joined or left the panel, so the panel's row shows its tactics.</summary>
    public void OnTacticsChanged() => OnPropertyChanged(nameof(Tactics));
    [NotMapped] public override int MaxLogicalElement => MaxLink;

    /// <summary>A copy of the panel starts with none of its devices, zones, fire zones, tactics or keys.</summary>
    protected override void ResetCopy() => (ChildrenDevices, Groups, Rays, Tactics, ShowMsgDevices, AccessKeys) = ([], [], [], [], [], []);

    /// <summary>Counts the zone memberships of this panel's devices and of the panel's own zones.</summary>
    public void UpdateLinkCount() =>
        LinkCount = ChildrenDevices.Sum(item => item.LinkZoneCount) + Groups.Count + Rays.Count + Tactics.Sum(item => item.TacticElements.Count);

    /// <summary>True when the element's device (or the element's zone) belongs to this panel.</summary>
    public bool IsDeviceContains(LogicalElement element) =>
        element.Device is { } device ? device == this || device.ParentPanel == this : element.Group?.ParentPanel == this || element.Ray?.ParentPanel == this;

    /// <summary>The password as digits, or as asterisks when not shown.</summary>
    public string GetPasswordString(List<EPassword> password, bool view) =>
        string.Concat(password.Select(item => view ? ((int)item).ToString() : "*"));
}
