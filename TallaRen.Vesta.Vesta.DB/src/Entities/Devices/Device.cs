using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities.Devices;

/// <summary>
/// Device of the system tree: root devices (panels, keyboards, POO, interface converters) with their
/// modules, loops and detectors under them (<see cref="Parent"/>/<see cref="Children"/>).
/// </summary>
public partial class Device : Entity, IAddress, ISortPriority
{
    [ObservableProperty] private bool active = true;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(DeviceType))] private EDeviceType type;
    [ObservableProperty] private int? address;
    [ObservableProperty] private string addressString = string.Empty;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(SystemState))] private bool state = true;
    [ObservableProperty] private string? textForLoading;
    [ObservableProperty] private bool isUniqTextForLoading;
    [ObservableProperty] private int countNoAddressDevice;
    [ObservableProperty] private string? floor;
    [ObservableProperty] private string? nameRoom;
    [ObservableProperty] private string? numberRoom;
    [ObservableProperty] private string? notation;
    [ObservableProperty] private ETypeEntry? typeEntry;
    [ObservableProperty] private EEntryTypeSignal? typeSignal;
    [ObservableProperty] private int failureDelay;
    [ObservableProperty] private int failureOffDelay;
    [ObservableProperty] private int noAnswerDelay;
    [ObservableProperty] private bool noBadToZone;

    private string serialNumber = string.Empty;

    /// <summary>Serial number; a copy that is to get a new one (a paste) has it cleared: null is kept as empty.</summary>
    public string SerialNumber { get => serialNumber; set => SetProperty(ref serialNumber, value ?? string.Empty); }

    public int? ParentId { get; set; }
    public Device? Parent { get; set; }
    public List<Device> Children { get; set; } = [];

    public int? ParentPanelId { get; set; }
    public Panel? ParentPanel { get; set; }

    public int? DescriptionId { get; set; }
    public Description? Description { get; set; }

    public int? SettingId { get; set; }
    public GeneralSetting? Setting { get; set; }

    public Keyboard? Keyboard { get; set; }

    public List<LogicalElement> LogicalElements { get; set; } = [];
    public List<Ray> ExitsRays { get; set; } = [];
    public List<Section> DoorSections { get; set; } = [];
    public List<Section> LeakageSections { get; set; } = [];
    public List<Section> DoneOkSections { get; set; } = [];

    /// <summary>Catalogue data of the device model.</summary>
    [NotMapped] public IDeviceInfo DeviceType => Type is { } value && DeviceInfoHelper.DeviceInfos.TryGetValue(value, out var info) ? info : null!;

    [NotMapped] public bool IsCut { get; set; }

    [NotMapped] public Guid? ParentGuid => Parent?.ElementGuid;
    /// <summary>The parent the device trees of the zone pages hang a device under.</summary>
    [NotMapped] public Guid? ParentViewGuid => Parent?.ElementGuid;
    [NotMapped] public Guid? ParentPanelGuid => ParentPanel?.ElementGuid;
    [NotMapped] public virtual bool HasChildren => Children.Count > 0;
    [NotMapped] public int? AddressPriority => Address;
    [NotMapped] public int Priority => DeviceHelper.GetDevicePriority(Type);

    /// <summary>Addresses taken by this device: itself plus its unaddressed companions.</summary>
    [NotMapped] public int BusyAddressCount => (Address.HasValue ? 1 : 0) + CountNoAddressDevice;
    [NotMapped] public virtual int? ChildrenBusyAddressCount => Children.Sum(item => item.BusyAddressCount);
    [NotMapped] public virtual int ChildrenCount => Children.Count;
    [NotMapped] public int? ChildrenDetectorBusyAddressCount => Children.Where(item => DeviceTypeHelper.IsVestaDetectorChild(item.Type)).Sum(item => item.BusyAddressCount);
    [NotMapped] public int DetectorChildrenCount => Children.Count(item => DeviceTypeHelper.IsVestaDetectorChild(item.Type));
    [NotMapped] public int MaxDetectorChildrenCount => DeviceType?.MaxChildrenDevice ?? 0;
    [NotMapped] public int MaxPanelChildrenCount => ParentPanel?.DeviceType?.MaxChildrenDevice ?? 0;

    /// <summary>Zones, fire zones, tactics and scripts that refer to this device.</summary>
    [NotMapped] public int CountLink => LinkZoneCount + ExitsRays.Count;
    /// <summary>The device's rows in zones: those under zone folders (its own row, under its parent device's, is none).</summary>
    [NotMapped] public IEnumerable<LogicalElement> ZoneLogicalElements => LogicalElements.Where(item => item.Parent is { Device: null });
    /// <summary>Zones the device is placed in.</summary>
    [NotMapped] public int LinkZoneCount => ZoneLogicalElements.Count();
    /// <summary>How many zones one device may be placed in.</summary>
    [NotMapped] public virtual int MaxLogicalElement => DeviceTypeHelper.IsFakeDevice(Type) ? 0 : 8;
    /// <summary>The zone pages' «Кол. устройств» bar (range 0-100): <see cref="LinkZoneCount"/> as a percentage of <see cref="MaxLogicalElement"/>.</summary>
    [NotMapped] public int FullLinkZoneCount => MaxLogicalElement > 0 ? LinkZoneCount * 100 / MaxLogicalElement : 0;
    /// <summary>Whether the device may be placed in zones (the zone pages show its count bar).</summary>
    [NotMapped] public bool DoesParticipateInZones => !Type.IsNoDragDeviceInZone();

    [NotMapped] public bool IsNoFakeAndNoPanelDevice => this is not Panel && !DeviceTypeHelper.IsFakeDevice(Type);
    /// <summary>An output: the exits page and property grid show its algorithm, stage and delays.</summary>
    [NotMapped] public bool IsExitDevice => this is ExitDevice;
    /// <summary>An input: the entries page and property grid show its delays, signal and alarm.</summary>
    [NotMapped] public bool IsEntryDevice => this is EntryDevice;
    /// <summary>The alarm responses an entry's alarm drop-down offers: its model's.</summary>
    [NotMapped] public List<EAlarm> Alarms => DeviceType?.AlarmResponseModes ?? [];
    /// <summary>The connection types an entry's drop-down offers (the edit window's rule: normally closed/open under an IR sabotage entry or a Pcron).</summary>
    [NotMapped] public List<ETypeEntry> TypeEntries => Parent?.Type is EDeviceType.IrSabotageEntry or EDeviceType.Pcron ? [ETypeEntry.nC, ETypeEntry.nO] : [.. Enum.GetValues<ETypeEntry>()];
    /// <summary>The signal types an entry's drop-down offers.</summary>
    [NotMapped] public List<EEntryTypeSignal> Signals => [.. Enum.GetValues<EEntryTypeSignal>()];
    /// <summary>Whether an entry's alarm may be changed: its model's rule.</summary>
    [NotMapped] public bool EditDeviceAlarm => DeviceType?.EditDeviceAlarm ?? false;
    /// <summary>Whether an entry shows its auto-rearm flag: its model's rule.</summary>
    [NotMapped] public bool VisibleAutoRearm => DeviceType?.VisibleAutoRearm ?? false;
    /// <summary>
    /// Whether an exit shows its failure settings (no failure to the zone, off on failure, no failure on a zone alarm): exits
    /// that answer zones do, control, power, indication and service outputs don't (as the exit property grid shows them).
    /// </summary>
    [NotMapped]
    public bool VisibleExitDisableSettings =>
        this is ExitDevice { Signal: not (EExitTypeSignal.Control or EExitTypeSignal.Power or EExitTypeSignal.Indication or EExitTypeSignal.Service) };
    /// <summary>
    /// Background of the device's name cell: a device that goes into no configuration written to the panel (no serial
    /// number, <see cref="State"/> false) is greyed; the others keep the theme's.
    /// </summary>
    [NotMapped] public object SystemState => State ? Avalonia.AvaloniaProperty.UnsetValue : Avalonia.Media.Brushes.LightGray;

    /// <summary>Group of a device model, from its catalogue attribute.</summary>
    public static EDeviceGroup GetGroup(EDeviceType? type) =>
        type is { } value ? typeof(EDeviceType).GetField(value.ToString())?.GetCustomAttribute<DeviceGroupAttribute>()?.Group ?? default : default;

    /// <summary>Rebuilds the dotted address ("panel.parent.device") of this device and those under it.</summary>
    public void ChangeAddressString()
    {
        AddressString = Parent == null || Parent.AddressString == string.Empty
            ? Address?.ToString() ?? string.Empty
            : Address.HasValue ? $"{Parent.AddressString}.{Address}" : Parent.AddressString;
        LogicalElements.ForEach(item => item.AddressString = AddressString);
        Children.ForEach(item => item.ChangeAddressString());
    }

    /// <summary>A new address (a module's channel switched on or off) gives the device and those under it their dotted address.</summary>
    partial void OnAddressChanged(int? value) => ChangeAddressString();

    /// <summary>An address picked in its dotted form under the parent (the edit window's and the grid's address box) becomes the device's address.</summary>
    partial void OnAddressStringChanged(string value)
    {
        if (Parent != null && value.StartsWith(Parent.AddressString + ".") && int.TryParse(value[(Parent.AddressString.Length + 1)..], out var number) && number != Address)
            Address = number; // OnAddressChanged rebuilds the dotted address
    }

    /// <summary>Free addresses for this device among its siblings (its own address counts as free).</summary>
    public IEnumerable<string> GetFreeAddress() => DeviceHelper.GetFreeAddress(this);

    /// <summary>The aspiration unit above this device, if any.</summary>
    public Device? GetParentAspiration()
    {
        for (var item = Parent; item != null; item = item.Parent)
            if (item.DeviceType?.Mode == EDeviceMode.Aspiration)
                return item;
        return null;
    }

    /// <summary>The device's alarm state is shown per fire zone: tells bound views it changed after a move into <paramref name="ray"/>.</summary>
    public void UpdateAlarmStateDevice(Ray? ray)
    {
        OnPropertyChanged(nameof(ExitsRays));
        if (this is EntryDevice)
            OnPropertyChanged(nameof(EntryDevice.EAlarm));
    }

    /// <summary>A copy of the device alone (a paste copies the children it takes itself), not yet stored, without zone links or validation results.</summary>
    public Device CreateDeepCopy()
    {
        var copy = (Device)MemberwiseClone();
        copy.Id = 0;
        copy.ElementGuid = Guid.NewGuid();
        copy.ParentId = null;
        copy.Keyboard = null;
        copy.LogicalElements = [];
        copy.ExitsRays = [];
        copy.DoorSections = [];
        copy.LeakageSections = [];
        copy.DoneOkSections = [];
        copy.IsCut = false;
        copy.Errors = new();
        copy.ResetCopy();
        copy.Children = [];
        return copy;
    }

    /// <summary>Lets derived devices give their own lists to a copy.</summary>
    protected virtual void ResetCopy() { }

    /// <summary>Serial number must be set and unique among devices of the same model; address must be set (a part out of use has none).</summary>
    public virtual void Validate()
    {
        if (string.IsNullOrEmpty(Name)) SetError(nameof(Name), ResManager.Empty, ErrorType.Critical);
        else ClearError(nameof(Name));

        if (Active && !DeviceTypeHelper.IsFakeDevice(Type) && !Address.HasValue && DeviceType?.IsRootDevice != true && Parent != null)
            SetError(nameof(AddressString), ResManager.NotSet, ErrorType.Critical);
        else
            ClearError(nameof(AddressString));

        if (!DeviceTypeHelper.IsFakeDevice(Type) && DeviceType is { } info)
            DeviceHelper.ValidateSerialNumber(Errors[nameof(SerialNumber)], SerialNumber, [], Setting?.Devices ?? [], info, Type, Parent?.DeviceType, this, []);
    }

    /// <summary>Message listing what differs from the device read back; empty when equal.</summary>
    public string GetNoCompareMessage(Device? other)
    {
        if (other == null) return ResManager.NotSet;
        var diff = new List<string>();
        if (Type != other.Type) diff.Add(nameof(Type));
        if (Address != other.Address) diff.Add(nameof(Address));
        if (SerialNumber != other.SerialNumber) diff.Add(nameof(SerialNumber));
        if (Active != other.Active) diff.Add(nameof(Active));
        if (TextForLoading != other.TextForLoading) diff.Add(nameof(TextForLoading));
        return string.Join(", ", diff);
    }
}
