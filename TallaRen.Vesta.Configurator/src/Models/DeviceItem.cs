/*
 * Models one device found during a device search as a node in a parent–child tree. Callers fill in
 * the Children and Parent links; the constructors do not. The constructors derive the shown
 * serial, the Id and, for some types, a ParentId string in the same "Device..." form from the
 * serial number. Setting DeviceType runs the generated change hook, which looks up DeviceInfo, and
 * Svg then reads DeviceInfo. IsAdded and ToDelete are tri-state flags kept consistent across the
 * tree: a change on a parent flows down to its children, and a change on a leaf recalculates its
 * parent and, from there, every level above.
 */
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.UI.Icons;
using TallaRen.Vesta.Common.UI.Interfaces;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.Models;

public sealed partial class DeviceItem : ObservableObject, ISvgImage
{
    /// <summary>
    /// An empty list marks a leaf, and a leaf's IsAdded and ToDelete changes recalculate the parent
    /// instead of being pushed down.
    /// </summary>
    public List<DeviceItem> Children { get; set; } = [];

    public DeviceItem()
    {

    }

    /// <summary>
    /// With useExDevices set, the resolved type is replaced by the ExDeviceType of its info entry.
    /// </summary>
    public DeviceItem(uint serialNumber, byte deviceType, bool useExDevices)
    {
        // Pads the serial to eight digits, so 1234 gives "00001234"; the GSM branch below
        // overrides this value.
        Serial = serialNumber.ToString("00000000");
        SerialNumber = serialNumber;
        DeviceSearchState = EDeviceSearchState.NewDevice;

        var pureType = DeviceTypeHelper.GetDeviceType(serialNumber, deviceType);
        DeviceType = useExDevices ? DeviceInfoHelper.DeviceInfos[pureType].ExDeviceType : pureType;

        if (DeviceType is EDeviceType.Gsm)
        {
            // For GSM the shown serial is the last two digits and the parent key drops them:
            // 12345678 gives Serial "78", ParentId "Device12345600" and an unpadded Id
            // "Device12345678".
            Serial = (serialNumber % 100).ToString();
            ParentId = $"Device{serialNumber / 100 * 100}";
            Id = $"Device{serialNumber}";
        }
        else if (DeviceTypeHelper.IsMultiInputModule(DeviceType))
        {
            // The parent key is the serial without its last digit plus "X", so 12345678 gives
            // "Device1234567X".
            ParentId = $"Device{serialNumber / 10}X";
            Id = $"Device{Serial}";
        }
        else
        {
            Id = $"Device{Serial}";
        }

        Address = 255;
    }

    public DeviceItem(string serialNumber, uint serial, byte deviceType)
    {
        Serial = serialNumber;
        SerialNumber = serial;
        DeviceSearchState = EDeviceSearchState.NewDevice;

        // Takes the first info entry whose serial range contains serial; First throws
        // InvalidOperationException when no range matches.
        DeviceType = DeviceInfoHelper.DeviceInfos.First(item =>
            serial >= item.Value.MinSerialNumber && serial <= item.Value.MaxSerialNumber).Key;

        if (DeviceType is EDeviceType.ConfigurableRelayOutputModule)
        {
            // Serials in the configurable relay output module range are split further by the type
            // byte, and any other byte keeps the module type.
            DeviceType = deviceType switch
            {
                27 => EDeviceType.ConfigurableRelayOutput,
                28 => EDeviceType.OutputModule810,
                _ => EDeviceType.ConfigurableRelayOutputModule
            };
        }

        Id = $"Device{Serial}";
    }

    public uint SerialNumber { get; set; }

    public string Id { get; set; }

    public string ParentId { get; set; }

    public IDeviceInfo DeviceInfo { get; set; } = null!;

    public DeviceItem Parent { get; set; } = null!;

    public bool IsEnabledAdding => DeviceSearchState == EDeviceSearchState.NewDevice;

    /// <summary>
    /// Only duplicate-address and lost devices can be deleted, while only new devices can be added.
    /// </summary>
    public bool IsEnabledDeleting => DeviceSearchState is
        EDeviceSearchState.DuplicateAddresses or
        EDeviceSearchState.LostDevices;

    /// <summary>
    /// DeviceInfo is assigned only through the DeviceType change hook, so Svg needs DeviceType to
    /// have been set.
    /// </summary>
    public IImage Svg => Element.GetImage(DeviceInfo.SvgSourse);

    public int DeviceSearchStatePriority => DeviceSearchState == EDeviceSearchState.NewDevice ? 1 : 0;

    [ObservableProperty] private EDeviceType deviceType;

    partial void OnDeviceTypeChanged(EDeviceType value)
    {
        DeviceInfo = DeviceInfoHelper.DeviceInfos[value];
    }

    [ObservableProperty]
    private string serial;

    [ObservableProperty]
    private int? address;

    [ObservableProperty]
    private EDeviceSearchState deviceSearchState;

    [ObservableProperty]
    private bool? isAdded = true;

    /// <summary>
    /// Runs after the new value is stored. A node with children and a non-null value copies that
    /// value to each differing child. Each child's own hook then finds Parent.IsAdded already equal
    /// and returns, which ends the recursion.
    /// </summary>
    partial void OnIsAddedChanged(bool? value)
    {
        if (Children.Any() && value is not null)
        {
            foreach (var child in Children.Where(child => child.IsAdded != value))
            {
                child.IsAdded = value;
            }
        }
        else
        {
            // This branch is reached by leaves and by a null value. It stops at the root or when
            // the parent already matches.
            if (Parent is null || Parent.IsAdded == value)
            {
                return;
            }

            var childrenList = Parent.Children.ToList();
            var states = childrenList.Select(ch => ch.IsAdded).ToList();

            bool? newState;

            // The parent becomes true or false only when all its children agree, and null
            // otherwise: children true, true, false give null.
            if (states.All(s => s == true))
            {
                newState = true;
            }
            else if (states.All(s => s == false))
            {
                newState = false;
            }
            else if (Parent.DeviceType is EDeviceType.RadioBleRepeater or EDeviceType.Pioneer)
            {
                newState = false;
                childrenList.ForEach(ch => ch.IsAdded = newState);
            }
            else
            {
                newState = null;
            }

            // Setting the parent to null runs the parent's hook in this else branch too, so the
            // recalculation climbs on to the grandparent.
            if (Parent.IsAdded != newState)
            {
                Parent.IsAdded = newState;
            }
        }
    }

    [ObservableProperty]
    private bool? toDelete = false;

    /// <summary>
    /// Applies the same down-and-up propagation as IsAdded to the delete mark, which starts false
    /// while IsAdded starts true.
    /// </summary>
    partial void OnToDeleteChanged(bool? value)
    {
        if (Children.Any() && value is not null)
        {
            foreach (var child in Children.Where(child => child.ToDelete != value))
            {
                child.ToDelete = value;
            }
        }
        else
        {
            if (Parent is null || Parent.ToDelete == value)
            {
                return;
            }

            var childrenList = Parent.Children.ToList();
            var states = childrenList.Select(ch => ch.ToDelete).ToList();

            bool? newState;

            if (states.All(s => s == true))
            {
                newState = true;
            }
            else if (states.All(s => s == false))
            {
                newState = false;
            }
            else if (Parent.DeviceType is EDeviceType.RadioBleRepeater or EDeviceType.Pioneer)
            {
                newState = false;
                childrenList.ForEach(ch => ch.ToDelete = newState);
            }
            else
            {
                newState = null;
            }

            if (Parent.ToDelete != newState)
            {
                Parent.ToDelete = newState;
            }
        }

    }
}
