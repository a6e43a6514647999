using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Models;

/// <summary>Settings of one device being added or edited (not stored): type, serial, address and the entry/exit choices.</summary>
public partial class DeviceSetting : ObservableObject, IDataErrorInfo
{
    private readonly Func<SilentObservableCollection<DeviceSetting>> getAll;
    private readonly List<Device> rootDevices;
    private readonly List<Device> allDevices;
    private readonly Device? parentDevice;

    [ObservableProperty] private bool? active = true;
    [ObservableProperty] private int? address;
    [ObservableProperty] private string serial = string.Empty;
    [ObservableProperty] private EPowerSupplyMode powerSupplyMode;
    [ObservableProperty] private bool psCaseOpening;
    [ObservableProperty] private EPower? powerOff;
    [ObservableProperty] private ETypeEntry? typeEntry;
    [ObservableProperty] private EEntryTypeSignal? typeEntrySignal;
    [ObservableProperty] private EExitTypeSignal? typeExitSignal;
    [ObservableProperty] private string? textForLoading;

    public string Id { get; } = Guid.NewGuid().ToString();
    public string? ParentId { get; set; }
    public DeviceSetting? Parent { get; set; }
    public List<DeviceSetting> Children { get; } = [];
    public EDeviceType? DeviceType { get; }
    public int Number { get; }
    public GeneralSetting GeneralSetting { get; }
    public IDeviceInfo? DeviceInfo => DeviceType is { } type && DeviceInfoHelper.DeviceInfos.TryGetValue(type, out var info) ? info : null;
    /// <summary>The signal types an entry's drop-down offers.</summary>
    public List<EEntryTypeSignal> Signals => [.. Enum.GetValues<EEntryTypeSignal>()];
    /// <summary>The algorithm picker's tree (as an exit device's).</summary>
    public List<TallaRen.Vesta.Common.UI.Models.ModeElementNode> ExitAlgorithmModeTypes => ExitDevice.AlgorithmModeTypes;
    /// <summary>The last serial check (<see cref="ValidateSerialNumber"/>): the row's serial cell shows it, a critical one keeps the dialog from saving.</summary>
    public CustomErrorInfo SerialError { get; private set; } = new();
    public string Error => string.Empty;
    public string this[string columnName] => columnName == nameof(Serial) ? SerialError.ErrorText : string.Empty;

    /// <summary>Setting for a new device number <paramref name="num"/> of <paramref name="type"/> under <paramref name="parent"/>.</summary>
    public DeviceSetting(EDeviceType type, int num, GeneralSetting gs, Device? parent, Func<SilentObservableCollection<DeviceSetting>> getAll,
        List<Device> rootDevices, List<Device> allDevices)
    {
        DeviceType = type;
        Number = num;
        GeneralSetting = gs;
        parentDevice = parent;
        this.getAll = getAll;
        this.rootDevices = rootDevices;
        this.allDevices = allDevices;
        active = DeviceInfo?.DefaultDeviceActive ?? true;
        typeEntry = DeviceInfo?.DefaultTypeEntry;
        typeEntrySignal = DeviceInfo?.DefaultEntryTypeSignal;
        typeExitSignal = DeviceInfo?.DefaultExitTypeSignal;
        UpdateAddress();
    }

    /// <summary>
    /// Setting of an existing device being edited: it and its part settings join the edited list. A power supply's
    /// parts have no rows of their own: its one row's mode and case opening stand for them.
    /// </summary>
    public DeviceSetting(EDeviceType? type, int num, string serial, GeneralSetting gs, Func<SilentObservableCollection<DeviceSetting>> getAll,
        Device? parent, List<Device> rootDevices, List<Device> allDevices)
        : this(type ?? default, num, gs, parent?.Parent, getAll, rootDevices, allDevices)
    {
        this.serial = serial;
        var all = getAll();
        all.Add(this);
        if (type is { } value)
        {
            foreach (var part in value.IsPowerSupply() ? [] : DeviceHelper.GetMultiModulesList(value, false))
            {
                var child = new DeviceSetting(part, num, gs, parent, getAll, rootDevices, allDevices) { Serial = serial, ParentId = Id, Parent = this };
                Children.Add(child);
                all.Add(child);
            }
        }
    }

    /// <summary>A copy for the next device, with <paramref name="serial"/>.</summary>
    public DeviceSetting Clone(string serial)
    {
        var copy = new DeviceSetting(DeviceType ?? default, Number + 1, GeneralSetting, parentDevice, getAll, rootDevices, allDevices)
        {
            Serial = serial, Active = Active, PowerSupplyMode = PowerSupplyMode, PsCaseOpening = PsCaseOpening, PowerOff = PowerOff,
            TypeEntry = TypeEntry, TypeEntrySignal = TypeEntrySignal, TypeExitSignal = TypeExitSignal
        };
        foreach (var child in Children)
        {
            var childCopy = child.Clone(serial);
            childCopy.ParentId = copy.Id;
            childCopy.Parent = copy;
            copy.Children.Add(childCopy);
        }
        return copy;
    }

    /// <summary>Takes the lowest address on the parent's line not used by its devices (see <see cref="DeviceHelper.LineAddresses"/>) or by the other settings in the list.</summary>
    public void UpdateAddress()
    {
        if (DeviceInfo?.IsRootDevice == true || parentDevice == null)
        {
            var usedRoots = rootDevices.Where(item => item.Address.HasValue).Select(item => item.Address!.Value)
                .Concat(OtherSettings().Where(item => item.Address.HasValue).Select(item => item.Address!.Value)).ToHashSet();
            Address = Enumerable.Range(1, 128).Cast<int?>().FirstOrDefault(item => !usedRoots.Contains(item!.Value));
            return;
        }
        var used = DeviceHelper.LineAddresses(parentDevice)
            .Concat(OtherSettings().Where(item => item.Address.HasValue).Select(item => item.Address!.Value)).ToHashSet();
        Address = Enumerable.Range(1, 255).Cast<int?>().FirstOrDefault(item => !used.Contains(item!.Value));
    }

    private IEnumerable<DeviceSetting> OtherSettings() => (getAll() ?? []).Where(item => item != this);

    /// <summary>A part taken into use gets its own free address (its first one was taken before the other parts joined the list).</summary>
    partial void OnActiveChanged(bool? value)
    {
        if (Parent != null && value == true) UpdateAddress();
    }

    partial void OnSerialChanged(string value) => ValidateSerialNumber(new CustomErrorInfo());

    /// <summary>
    /// Checks the serial (see <see cref="DeviceHelper.ValidateSerialNumber"/>) against devices and the other settings; the
    /// result becomes <see cref="SerialError"/>. A row left without a serial adds its device out of the system, as a pasted copy.
    /// </summary>
    public void ValidateSerialNumber(CustomErrorInfo info)
    {
        if (DeviceInfo is not { } deviceInfo || DeviceType is not { } type) return;
        var otherSerials = OtherSettings().Where(item => item.DeviceType == DeviceType && item.Parent == null).Select(item => item.Serial).ToList();
        if (!string.IsNullOrEmpty(Serial))
            DeviceHelper.ValidateSerialNumber(info, Serial, rootDevices, allDevices, deviceInfo, type, parentDevice?.DeviceType, null, otherSerials);
        SerialError = info;
        OnPropertyChanged(nameof(SerialError));
    }
}
