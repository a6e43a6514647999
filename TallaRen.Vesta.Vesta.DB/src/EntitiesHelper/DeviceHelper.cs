using System.Collections.ObjectModel;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Models;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

public static class DeviceHelper
{
    private const int MaxAddress = 255;

    /// <summary>First of the two aux data bytes of the device at <paramref name="address"/> (1-based): its sub-type, then its count of devices without address.</summary>
    public static int CalcAuxDataIndex(int address) => 2 * (address - 1);

    /// <summary>Sort priority of a model: its place in the catalogue's group order.</summary>
    public static int GetDevicePriority(EDeviceType type) => (int)Device.GetGroup(type);

    /// <summary>Floors offered for a device: basement, ground, MinFloor..MaxFloor and the two extra names.</summary>
    public static ObservableCollection<string> GetFloors(GeneralSetting? setting)
    {
        var floors = new ObservableCollection<string>();
        if (setting == null) return floors;
        if (setting.IsBasement) floors.Add("-1");
        if (setting.IsZeroFloor) floors.Add("0");
        for (var i = Math.Max(1, setting.MinFloor); i <= setting.MaxFloor; i++) floors.Add(i.ToString());
        foreach (var extra in new[] { setting.AdditionalFloor1, setting.AdditionalFloor2 })
            if (!string.IsNullOrEmpty(extra)) floors.Add(extra);
        return floors;
    }

    /// <summary>The line a device under <paramref name="parent"/> stands on, as paste takes it: a bus's own, else its panel's.</summary>
    private static Device Line(Device parent) => parent.DeviceType?.Mode == EDeviceMode.Bus ? parent : parent.ParentPanel ?? parent;

    /// <summary>
    /// Addresses held on the line of a device under <paramref name="parent"/>, as paste counts them: every device on it but
    /// the buses (a module's channels too), <paramref name="except"/> left out.
    /// </summary>
    internal static HashSet<int> LineAddresses(Device parent, Device? except = null) => Line(parent).Children.Expand(item => item.Children)
        .Where(item => item != except && item.DeviceType?.Mode != EDeviceMode.Bus && item.Address > 0).Select(item => item.Address!.Value).ToHashSet();

    /// <summary>
    /// Addresses 1..255 its line leaves free (see <see cref="LineAddresses"/>), its own counting as free, in the dotted form
    /// of its address (<see cref="Device.AddressString"/>: "1.6" under panel 1).
    /// </summary>
    public static IEnumerable<string> GetFreeAddress(Device device)
    {
        var used = device.Parent == null ? [] : LineAddresses(device.Parent, device);
        var prefix = string.IsNullOrEmpty(device.Parent?.AddressString) ? string.Empty : device.Parent.AddressString + ".";
        return Enumerable.Range(1, MaxAddress).Where(item => !used.Contains(item)).Select(item => prefix + item);
    }

    /// <summary>Lowest address on the line under <paramref name="parent"/> (or among root devices) that nothing uses.</summary>
    public static int? GetAddress(Device? parent, ObservableCollection<Device> rootDevices, IDeviceInfo deviceInfo)
    {
        var used = parent == null ? rootDevices.Where(item => item.Address.HasValue).Select(item => item.Address!.Value).ToHashSet() : LineAddresses(parent);
        var max = parent == null ? MaxAddress : Line(parent).DeviceType?.MaxChildrenDevice is > 0 and var m ? m : MaxAddress;
        var free = Enumerable.Range(1, max).FirstOrDefault(item => !used.Contains(item));
        return free == 0 ? null : free;
    }

    /// <summary>
    /// Parts of a multi-input module: its Entry/Exit models, and the catalogue's parts of a power supply or AM_PC
    /// (PS_220…PS_Vzlom): same shown serial range as the module, their serial an offset within it. The search's
    /// power-supply pass asks <paramref name="withRoot"/> and takes the list as the parts alone (5 for PS, 3 for AM_PC).
    /// </summary>
    public static List<EDeviceType> GetMultiModulesList(EDeviceType type, bool withRoot = false)
    {
        var name = type.ToString();
        DeviceInfoHelper.DeviceInfos.TryGetValue(type, out var module);
        return Enum.GetValues<EDeviceType>()
            .Where(item => item != type && item.ToString().StartsWith(name) && (DeviceTypeHelper.ParentModuleOf(item) == type
                || module != null && DeviceInfoHelper.DeviceInfos.TryGetValue(item, out var part)
                    && part.ViewMinSerialNumber == module.ViewMinSerialNumber && part.MaxSerialNumber < module.MinSerialNumber))
            .ToList();
    }

    /// <summary>
    /// Serial of a module standing for no device of its own (a power supply, a multi-input module), once its parts are in:
    /// its parts' shared prefix and "X" (parts 11412340… give "1141234X"), as the device search names a group, so the module
    /// never takes the serial of its part at offset 0.
    /// </summary>
    public static string GetSerialFakeDevice(Device device) =>
        device.Children.Select(part => part.SerialNumber).FirstOrDefault(serial => serial != "") is { } serial ? $"{int.Parse(serial) / 10}X" : device.SerialNumber;

    private static Device Create(DeviceSetting setting, EDeviceType type, Device? parent)
    {
        var device = DeviceTypeHelper.CreateDevice(setting.DeviceType ?? type);
        device.SerialNumber = setting.Serial;
        // A row left without a serial adds its device out of the system (as a pasted copy), so no search or write takes it.
        device.State = !string.IsNullOrEmpty(device.SerialNumber);
        device.TextForLoading = setting.TextForLoading;
        device.Active = setting.Active ?? true;
        // A module's or power supply's part out of use holds no address (as a pasted part).
        device.Address = setting.Parent != null && !device.Active ? null : setting.Address;
        device.Parent = parent;
        device.ParentPanel = parent as Panel ?? parent?.ParentPanel;
        device.Setting = setting.GeneralSetting;
        if (device is EntryDevice entry)
        {
            entry.TypeEntry = setting.TypeEntry ?? device.DeviceType?.DefaultTypeEntry;
            entry.TypeSignal = setting.TypeEntrySignal ?? device.DeviceType?.DefaultEntryTypeSignal;
        }
        if (device is ExitDevice exit)
        {
            exit.Signal = setting.TypeExitSignal ?? device.DeviceType?.DefaultExitTypeSignal ?? default;
            // A new output is off in each mode (as an imported line without them reads), unless the dialog picks its power-off.
            exit.PowerOff = setting.PowerOff ?? EPower.Off;
            exit.PowerOn = EPower.Off;
            exit.PassiveMode = exit.ActiveMode = EExitMode.Off;
            // A new output has no line checks on, so its failure flags are decided (as a panel read gives them): the
            // type's defaults, and no "no failure on zone alarm".
            exit.NoFailureIfOff = device.DeviceType?.DefaultNoFailureIfOff ?? false;
            exit.NoFailureIfOn = device.DeviceType?.DefaultNoFailureIfOn ?? false;
            exit.NoFailureIfZoneAlarm = false;
        }
        device.ChangeAddressString();
        return device;
    }

    /// <summary>New root device (panel, keyboard, POO, converter) from its settings.</summary>
    public static Device AddRootDevice(DeviceSetting setting, EDeviceType type) => Create(setting, type, null);

    /// <summary>New device under <paramref name="parent"/> from its settings.</summary>
    public static Device AddModuleDevice(DeviceSetting setting, Device parent, EDeviceType type) => Create(setting, type, parent);

    /// <summary>New module with one child per part setting; the module first, with its parts' serial (see GetSerialFakeDevice).</summary>
    public static IEnumerable<Device> AddModuleAndChildren(Device parent, EDeviceType type, DeviceSetting setting)
    {
        var module = Create(setting, type, parent);
        var result = new List<Device> { module };
        foreach (var child in setting.Children)
        {
            var device = Create(child, child.DeviceType ?? type, module);
            module.Children.Add(device);
            result.Add(device);
        }
        module.SerialNumber = GetSerialFakeDevice(module);
        module.State = !string.IsNullOrEmpty(module.SerialNumber);
        return result;
    }

    /// <summary>New power supply with its part devices, added to <paramref name="devices"/> and to the parent.</summary>
    public static List<Device> AddPowerSupply(string serial, Device parent, EDeviceType type, List<Device> rootDevices, DeviceSetting setting, List<Device> devices)
    {
        var added = AddModuleAndChildren(parent, type, setting).ToList();
        var given = !string.IsNullOrEmpty(serial);
        // Each part's serial is the one given plus its catalogue offset (as the panel numbers them), the supply's theirs with "X";
        // given none, the supply and its parts have none and are out of the system.
        added.Skip(1).ToList().ForEach(item => (item.SerialNumber, item.State) = (given ? $"{int.Parse(serial) + item.DeviceType!.MinSerialNumber}" : serial, given));
        (added[0].SerialNumber, added[0].State) = (given ? GetSerialFakeDevice(added[0]) : serial, given);
        parent.Children.Add(added[0]);
        (parent as Panel ?? parent.ParentPanel)?.ChildrenDevices.AddRange(added);
        return devices.Concat(added).ToList();
    }

    /// <summary>Applies an edited power-supply setting to the supply's part devices.</summary>
    public static void UpdatePowerSupply(Device powerSupply, List<Device> rootDevices, DeviceSetting setting)
    {
        powerSupply.Active = setting.Active ?? powerSupply.Active;
        // Each part keeps its own serial: the one given plus its catalogue offset, and the supply theirs with "X", as AddPowerSupply gives them.
        powerSupply.Children.ForEach(item => item.SerialNumber = $"{int.Parse(setting.Serial) + item.DeviceType!.MinSerialNumber}");
        powerSupply.SerialNumber = GetSerialFakeDevice(powerSupply);
    }

    /// <summary>
    /// Serial checks: set, numeric within the model's range, and not used by another device of the same model.
    /// The result goes into <paramref name="info"/>.
    /// </summary>
    public static void ValidateSerialNumber(CustomErrorInfo info, string serial, List<Device> rootDevices, List<Device> allDevices,
        IDeviceInfo deviceInfo, EDeviceType type, IDeviceInfo? parentInfo, Device? device, List<string> otherSerials)
    {
        info.ErrorType = ErrorType.None;
        info.ErrorText = string.Empty;
        // A part of a module or power supply (its catalogue range the offset within the module's) carries a serial in its module's range.
        var range = parentInfo is { } module && deviceInfo.ViewMinSerialNumber == module.ViewMinSerialNumber && deviceInfo.MaxSerialNumber < module.MinSerialNumber
            ? module : deviceInfo;
        if (!int.TryParse(serial, out var value) || value < range.MinSerialNumber || value > range.MaxSerialNumber)
        {
            info.ErrorType = ErrorType.Critical;
            info.ErrorText = $"{range.ViewMinSerialNumber} - {range.ViewMaxSerialNumber}";
            return;
        }
        // A power supply or module holds its parts' prefix and "X" (see GetSerialFakeDevice).
        var taken = allDevices.Concat(rootDevices).Any(item => item != device && item.Type == type && (item.SerialNumber == serial || item.SerialNumber == $"{value / 10}X"))
                    || otherSerials.Count(item => item == serial) > 0;
        if (taken)
        {
            info.ErrorType = ErrorType.Critical;
            info.ErrorText = ResManager.DeviceSerialExists;
        }
    }
}
