using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>
/// Node of the zones trees: a zone (Group), a fire zone (Ray), the input/output folders under them, or a
/// device placed in them.
/// </summary>
public partial class LogicalElement : Entity, IAddress, ISortPriority
{
    [ObservableProperty] private EGroupDevice groupDevice;
    [ObservableProperty] private string addressString = string.Empty;

    public int? ParentId { get; set; }
    public LogicalElement? Parent { get; set; }
    public List<LogicalElement> Children { get; set; } = [];

    public int? DeviceId { get; set; }
    public Device? Device { get; set; }

    public int? GroupId { get; set; }
    public Group? Group { get; set; }

    public int? RayId { get; set; }
    public Ray? Ray { get; set; }

    public List<TacticElement> TacticElements { get; set; } = [];

    /// <summary>A zone's or fire zone's element is named by that zone: it shows its name, and an edit renames it.</summary>
    public override string Name
    {
        get => Group?.Name ?? Ray?.Name ?? base.Name;
        set
        {
            base.Name = value;
            if (Group != null) Group.Name = value;
            if (Ray != null) Ray.Name = value;
        }
    }

    /// <summary>
    /// An edit of a zone's or fire zone's address (the dotted address the edit windows offer, or a bare number) gives that
    /// zone the number, and the element and zone the dotted address under their panel.
    /// </summary>
    partial void OnAddressStringChanged(string value)
    {
        if (!int.TryParse(value.Split('.')[^1], out var number) || (Group?.ParentPanel ?? Ray?.ParentPanel) is not { } panel)
            return;
        var dotted = $"{panel.Address}.{number}";
        if (Group != null) (Group.Address, Group.AddressString) = (number, dotted);
        if (Ray != null) (Ray.Address, Ray.AddressString) = (number, dotted);
        AddressString = dotted;
        OnPropertyChanged(nameof(Address));
    }

    [NotMapped] public Guid? ParentGuid => Parent?.ElementGuid;
    [NotMapped] public Guid? ParentViewGuid => Parent?.ElementGuid;

    /// <summary>Address of the zone or device this element stands for.</summary>
    /// <summary>Dotted address ("panel.zone", "panel.loop.device"), the first part being the panel.</summary>
    [NotMapped] public string Address => Device?.AddressString ?? Group?.AddressString ?? Ray?.AddressString ?? AddressString;

    [NotMapped] public int? AddressPriority => Device?.AddressPriority ?? Group?.Address ?? Ray?.Address;
    [NotMapped] public int Priority => AddressPriority ?? int.MaxValue;

    [NotMapped] public bool IsZone => Group != null || Ray != null;
    /// <summary>Which grid the settings pane shows: a zone's, an on/off zone's (its own fields) or a fire zone's.</summary>
    [NotMapped] public bool IsEditGroupSettings => Group is { Type: not EZoneExitType.ON_OFF };
    [NotMapped] public bool IsEditOnGroupSettings => Group is { Type: EZoneExitType.ON_OFF };
    [NotMapped] public bool IsEditRaySettings => Ray != null;
    /// <summary>Background of the element's name cell: its device's (grey while the device is out of the system, see Device.SystemState).</summary>
    [NotMapped] public object StatusElement => Device?.SystemState ?? Avalonia.AvaloniaProperty.UnsetValue;
    /// <summary>The name the tactics pages show in their zones column.</summary>
    [NotMapped] public string LocalName => Name;
    [NotMapped] public string DisplayText => string.IsNullOrEmpty(Address) ? Name : $"{Address} {Name}";
    [NotMapped] public string? TextForLoading => Device?.TextForLoading;

    [NotMapped] public bool IsNoFakeAndNoPanelDevice => Device != null && Device is not Panel && !DeviceTypeHelper.IsFakeDevice(Device.Type);
    [NotMapped] public bool IsNoFakeAndNoPanelZone => IsZone && Group?.IsGeneralGroup != true;

    /// <summary>The top element of this element's tree (the zone or panel row).</summary>
    public LogicalElement GetMainLogicalElement()
    {
        var item = this;
        while (item.Parent != null)
            item = item.Parent;
        return item;
    }

    /// <summary>Addresses 1..255 not used by another ray or zone of the same panel.</summary>
    public List<string> BuildFreeAddressList() => LogicalElementHelper.BuildFreeAddressList(this);

    public void Validate()
    {
        ValidateName();
        if (Group is { IsGeneralGroup: not true } || Ray != null)
        {
            var address = Group?.Address ?? Ray?.Address;
            if (address == null)
                SetError(nameof(AddressString), ResManager.NotSet, ErrorType.Critical);
            else
                ClearError(nameof(AddressString));
        }
        Device?.Validate();
    }

    /// <summary>An empty name is a critical error.</summary>
    public void ValidateName()
    {
        if (string.IsNullOrWhiteSpace(Name))
            SetError(nameof(Name), ResManager.Empty, ErrorType.Critical);
        else
            ClearError(nameof(Name));
    }

    /// <summary>
    /// A "success start" entry only makes sense in a zone that waits for it: the zone's success time is
    /// cleared when its input folder holds no such entry any more.
    /// </summary>
    public static void CheckEntrySuccessStart(LogicalElement entryElement, Group group)
    {
        if (group == null)
            return;
        var hasSuccess = entryElement.Children.Any(item => item.Device is EntryDevice entry && entry.TypeEntry.Is("Pause"));
        if (!hasSuccess)
            group.StartSuccessTime = 0;
    }
}
