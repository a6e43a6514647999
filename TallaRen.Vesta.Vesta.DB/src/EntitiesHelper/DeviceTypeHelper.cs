using System.Reflection;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Vesta.DB.EntitiesHelper;

/// <summary>Classes of device models, read off the device catalogue (<see cref="DeviceInfoHelper"/>) and the type names.</summary>
public static class DeviceTypeHelper
{
    private static IDeviceInfo? Info(EDeviceType? type) =>
        type is { } value && DeviceInfoHelper.DeviceInfos.TryGetValue(value, out var info) ? info : null;

    private static string Name(EDeviceType? type) => type?.ToString() ?? string.Empty;

    private static EDeviceGroup? Group(EDeviceType? type) =>
        type is { } value ? typeof(EDeviceType).GetField(value.ToString())?.GetCustomAttribute<DeviceGroupAttribute>()?.Group : null;

    /// <summary>New, empty device of the entity class that fits the model, named after the model.</summary>
    public static Device CreateDevice(EDeviceType type)
    {
        var name = type.ToString();
        Device device = Info(type)?.Mode switch
        {
            EDeviceMode.Panel => new Panel(),
            EDeviceMode.Poo => new PooDevice(),
            EDeviceMode.IC => new Modbus(),
            EDeviceMode.Entry or EDeviceMode.Detector => name switch
            {
                _ when name.StartsWith("IPDA") => new IPDADevice(),
                _ when name.StartsWith("IPDL") => new IPDLDevice(),
                _ when name.StartsWith("IPD") => new IPDDevice(),
                _ when name.StartsWith("IPT") || name.StartsWith("IP_Temp") => new IPTDevice(),
                _ when name.StartsWith("IPF") || name.StartsWith("IP_Fire") => new IPFDevice(),
                _ when name.Contains("SHA") => new UDPSHADevice(),
                _ when name.Contains("Ipr") => new DetectorIprDevice(),
                _ when name.Contains("Nita") => new NitaDetector(),
                _ => new EntryDevice()
            },
            EDeviceMode.Exit => name switch
            {
                _ when name.StartsWith("AMK") => new AMKDevice(),
                _ when name.Contains("Siren") => new SirenDevice(),
                _ => new ExitDevice()
            },
            _ => new Device()
        };
        device.Type = type;
        // A new device is named after its model (the name the devices page shows in its Type column).
        device.Name = type.GetDisplayValue();
        device.Active = Info(type)?.DefaultDeviceActive ?? true;
        return device;
    }

    /// <summary>
    /// The model of a found device: the catalogue type whose serial range holds its serial; where several share
    /// the range (PS/PS12, BC_07 kinds) the one whose sub-type is its mark, else the first. A serial of a multi-input
    /// module is one of its channels: the channel whose offset is the serial's last digit.
    /// </summary>
    public static EDeviceType GetDeviceType(uint serialNumber, byte mark)
    {
        var inRange = DeviceInfoHelper.DeviceInfos.Where(item => serialNumber >= item.Value.MinSerialNumber && serialNumber <= item.Value.MaxSerialNumber).ToList();
        var type = inRange.FirstOrDefault(item => item.Value.SubType == mark, inRange.FirstOrDefault()).Key;
        return DeviceHelper.GetMultiModulesList(type).FirstOrDefault(item => ParentModuleOf(item) == type && Info(item)?.MinSerialNumber == serialNumber % 10, type);
    }

    /// <summary>Module models the given model can be a part of (the aux data byte of an imported device picks one); the model itself otherwise.</summary>
    public static List<EDeviceType> GetParentModule(EDeviceType type) => [ParentModuleOf(type)];

    /// <summary>Module whose part the given model is (e.g. an input of a multi-input module); the model itself otherwise.</summary>
    internal static EDeviceType ParentModuleOf(EDeviceType type)
    {
        var name = type.ToString();
        foreach (var part in new[] { "Entry", "Exit" })
        {
            var index = name.LastIndexOf(part, StringComparison.Ordinal);
            if (index > 0 && Enum.TryParse<EDeviceType>(name[..index], out var parent))
                return parent;
        }
        return type;
    }

    /// <summary>Next channel of a numbered chain (…Entry1 → …Entry2); null at the end of the chain or for unnumbered models.</summary>
    public static EDeviceType? GetNextDevice(this EDeviceType type) => Neighbour(type, 1);

    /// <summary>Previous channel of a numbered chain (…Entry2 → …Entry1); null at its start or for unnumbered models.</summary>
    public static EDeviceType? GetPreviousDevice(this EDeviceType type) => Neighbour(type, -1);

    private static EDeviceType? Neighbour(EDeviceType type, int step)
    {
        var name = type.ToString();
        var digits = name.Length - name.TrimEnd("0123456789".ToCharArray()).Length;
        if (digits == 0 || ParentModuleOf(type) == type) return null;
        var number = int.Parse(name[^digits..]) + step;
        return number > 0 && Enum.TryParse<EDeviceType>(name[..^digits] + number, out var result) ? result : null;
    }

    /// <summary>Models whose make-up (their channels) is set in the add-device dialog, not in the settings form.</summary>
    public static bool IsEditDeviceConfig(this EDeviceType type) => DeviceHelper.GetMultiModulesList(type, false).Count > 0;

    public static bool IsAMPC(this EDeviceType type) => type == EDeviceType.AM_PC || type.ToString().StartsWith("AM_PC");
    public static bool IsAMPC(this EDeviceType? type) => type is { } value && value.IsAMPC();

    /// <summary>Channels (inputs/outputs) of a multi-input module, each a device of its own in the tree under the module.</summary>
    public static bool IsMultiInputModule(this EDeviceType type) => ParentModuleOf(type) != type;
    public static bool IsMultiInputModule(this EDeviceType? type) => type is { } value && value.IsMultiInputModule();

    /// <summary>Devices that stand for no real device (power-supply and module parts shown as rows).</summary>
    public static bool IsFakeDevice(this EDeviceType type) => Info(type)?.Mode is EDeviceMode.None or EDeviceMode.PowerSupply || type.IsAMPC();
    public static bool IsFakeDevice(this EDeviceType? type) => type is { } value && value.IsFakeDevice();

    public static bool IsPowerSupply(this EDeviceType type) => Info(type)?.Mode == EDeviceMode.PowerSupply || Group(type) == EDeviceGroup.PowerSupply;
    public static bool IsPowerSupply(this EDeviceType? type) => type is { } value && value.IsPowerSupply();

    /// <summary>Devices dragged into zones together with their children (multi-input modules, detectors with bases).</summary>
    public static bool IsDragDeviceAndChildren(this EDeviceType type) => type.IsEditDeviceConfig() || type.IsVestaDetector();
    public static bool IsDragDeviceAndChildren(this EDeviceType? type) => type is { } value && value.IsDragDeviceAndChildren();

    /// <summary>Devices that cannot be placed in a zone: root devices, power supplies and fake devices.</summary>
    public static bool IsNoDragDeviceInZone(this EDeviceType type) =>
        Info(type) is { } info && (info.IsRootDevice || info.Mode is EDeviceMode.Keyboard or EDeviceMode.Poo or EDeviceMode.IC) || type.IsPowerSupply() || type.IsFakeDevice();
    public static bool IsNoDragDeviceInZone(this EDeviceType? type) => type is { } value && value.IsNoDragDeviceInZone();

    /// <summary>Detectors of the Vesta line that carry sub-devices.</summary>
    public static bool IsVestaDetector(this EDeviceType type) => type.ToString().StartsWith("Vesta") && (Info(type)?.HasChildrenDevice ?? false);
    public static bool IsVestaDetector(this EDeviceType? type) => type is { } value && value.IsVestaDetector();

    /// <summary>Detectors under a detector base (Vesta_T, Vesta_FDM, Vesta_ST, Vesta_S, serials 1-60 under a CM_1): each stores its serial as an offset to its parent's.</summary>
    public static bool IsVestaDetectorChild(this EDeviceType type) => Info(type)?.Mode == EDeviceMode.Detector && Name(type).StartsWith("Vesta") && !type.IsVestaDetector();
    public static bool IsVestaDetectorChild(this EDeviceType? type) => type is { } value && value.IsVestaDetectorChild();
}
