/*
 * View model for a window that adds one or more devices, either at top level or under a given
 * parent device. The constructor derives MaxDeviceCount from the kind of parent and loads the tree
 * of selectable types. Picking a type rebuilds DeviceSettings through GetAddedDevices, and
 * changing DeviceCount clones or removes trailing root settings. Serial numbers are checked
 * through the IDataErrorInfo indexer, which is backed by the errors dictionary, and
 * GetFreeSerialNumber steps forward until that check passes. Saving turns the settings into
 * entities along a branch chosen by type, attaches them to the parent and its panel, and then
 * defers to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Models;
using Entity = TallaRen.Vesta.Vesta.DB.Entities.Base.Entity;
using DeviceEntity = TallaRen.Vesta.Vesta.DB.Entities.Devices.Device;
using PanelEntity = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class AddDeviceWindowViewModel : DeviceSettingsViewModel, IDataErrorInfo
{
    /// <summary>
    /// Error text keyed by property name; only "SerialNumber" is ever written, and an empty string
    /// means valid.
    /// </summary>
    private readonly Dictionary<string, string> errors = new();
    /// <summary>
    /// Snapshot of root devices taken once in the constructor. Used for the 127-device limit and
    /// handed to every DeviceSetting and to AddPowerSupply.
    /// </summary>
    private readonly List<DeviceEntity> rootDevices;
    private readonly GeneralSetting generalSetting;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(CanSaveDevicesSettings))] [NotifyCanExecuteChangedFor(nameof(SaveDevicesSettingsCommand))]
    private int deviceCount = 1;
    [ObservableProperty][NotifyPropertyChangedFor(nameof(RangeSerial))]
    private int? maxSerialNumber;
    [ObservableProperty][NotifyPropertyChangedFor(nameof(RangeSerial))]
    private int? minSerialNumber;
    [ObservableProperty]
    private bool needsDeviceType;
    [ObservableProperty][NotifyCanExecuteChangedFor(nameof(SaveDevicesSettingsCommand))]
    private DeviceEntity? parent;
    /// <summary>
    /// Changing the type refreshes every visibility flag, TypeEntries and the save state. Its
    /// handler swaps a group node for a leaf and rebuilds the settings.
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(SaveDevicesSettingsCommand))]
    [NotifyPropertyChangedFor(nameof(IsVisibleICSettings), nameof(IsVisibleIPDSettings), nameof(IsVisibleIPDLSettings), nameof(IsVisibleIPDASettings), nameof(IsVisiblePowerSupplySettings),nameof(IsVisibleTermSettings),
    nameof(IsVisibleAllFireSettings), nameof(IsVisibleFireSettings), nameof(IsVisibleAllBCSettings), nameof(IsVisibleBCSettings), nameof(TypeEntries), nameof(CanSaveDevicesSettings))]
    private DeviceTypeNode? selectedDeviceType;

    /// <summary>
    /// Validation treats an empty value as "1".
    /// </summary>
    [ObservableProperty] 
    private string serialNumber = string.Empty;
    [ObservableProperty]
    private List<DeviceEntity> devices = new();
    [ObservableProperty]
    private ObservableCollection<DeviceTypeNode> fullDeviceTypes = new();
    [ObservableProperty] 
    private ObservableCollection<DeviceTypeNode> deviceTypes = new();

    public AddDeviceWindowViewModel(DeviceEntity? parent, IRepositoryManager manager)
    {
        // Assigns the backing field directly, so no change handler or notification runs during
        // construction.
        this.parent = parent;
        rootDevices = manager.AllDevices.Where(item => item.DeviceType.IsRootDevice).ToList();
        generalSetting = manager.GeneralSetting;
        // With no parent, or with a panel or switchboard parent, the limit is global: with 5 root
        // devices it is 127 - 5 = 122.
        if (parent == null || parent.DeviceType.Mode is EDeviceMode.Panel or EDeviceMode.DischargeLineSwitchBoard)
        {
            MaxDeviceCount = 127 - rootDevices.Count;
        }
        else if (parent.DeviceType.Mode is EDeviceMode.Module)
        {
            var maxCount = parent.DeviceType.MaxChildrenDevice;
            // Counts addressed children other than the parent itself. If the parent is not a
            // PanelEntity the count is null, so the subtraction yields null and the limit falls to
            // 0.
            var childrenCount = (parent as PanelEntity)?.ChildrenDevices.Count(item =>
                item.ElementGuid != parent.ElementGuid && item.Address != null);
            MaxDeviceCount = maxCount - childrenCount ?? 0;
        }
        else if (parent.Type is EDeviceType.Sam or EDeviceType.KeySam)
        {
            var maxCount = parent.ParentPanel!.DeviceType.MaxChildrenDevice - parent.ParentPanel.ChildrenCount;
            // maxCount is the number of free slots on the panel. If that exceeds the Sam's own
            // capacity, the busy-address count is used; otherwise the larger of the busy count and
            // maxCount is used. Example: panel capacity 250 with 200 children gives 50, and with a
            // Sam capacity of 32 the busy count wins.
            MaxDeviceCount = maxCount > parent.DeviceType.MaxChildrenDevice
                ? parent.ChildrenDetectorBusyAddressCount!.Value
                : parent.ChildrenDetectorBusyAddressCount > maxCount
                    ? parent.ChildrenDetectorBusyAddressCount!.Value
                    : maxCount;
        }
        else if (parent.Type is EDeviceType.Xs2000)
        {
            var maxDevice = parent.ParentPanel!.DeviceType.MaxChildrenDevice - parent.ParentPanel.ChildrenCount;
            // The limit is whichever is smaller, the panel's free slots or the device's own
            // capacity: 50 free and 16 own gives 16.
            MaxDeviceCount = Math.Min(maxDevice, parent.DeviceType.MaxChildrenDevice);
        }
        else if (parent.DeviceType.Mode is EDeviceMode.PowerSupply)
        {
            // Walks the whole tree under the parent panel, the panel included, and counts every
            // node that has an address and is not the parent.
            MaxDeviceCount = parent.ParentPanel!.DeviceType.MaxChildrenDevice - EnumerableEx
                .Return<DeviceEntity>(parent.ParentPanel).Expand(item => item.Children).Where(item => item.ElementGuid != parent.ElementGuid && item.Address != null).ToList().Count;
        }
        else
        {
            MaxDeviceCount = parent.ParentPanel!.ChildrenBusyAddressCount!.Value;
        }
        var devicesSubgroup = ListConverterToKey.GetAddDeviceList(parent);
        FullDeviceTypes = new ObservableCollection<DeviceTypeNode>(devicesSubgroup!);
        // Only nodes with a ParentId are offered; group nodes remain reachable through
        // FullDeviceTypes.
        DeviceTypes = new ObservableCollection<DeviceTypeNode>(FullDeviceTypes.Where(item => !string.IsNullOrEmpty(item.ParentId)));
    }

    public string RangeSerial => string.Format(ResManager.RangeSerial, MinSerialNumber, MaxSerialNumber);

    /// <summary>
    /// Also shown when the current DeviceInfo is in power-supply mode, not only for the two listed
    /// types.
    /// </summary>
    public override bool IsVisiblePowerSupplySettings =>
        SelectedDeviceType?.Type is EDeviceType.PowerSupply or EDeviceType.LocalController ||
        DeviceInfo?.Mode == EDeviceMode.PowerSupply;

    public bool IsVisibleTermSettings => SelectedDeviceType?.Type is EDeviceType.Ekz or EDeviceType.IpTerminal;

    public bool IsVisibleAllFireSettings => SelectedDeviceType?.Type is EDeviceType.FireTerminal or EDeviceType.FireAlarm;

    public bool IsVisibleFireSettings => SelectedDeviceType?.Type is EDeviceType.FireAlarm;

    public bool IsVisibleAllBCSettings => SelectedDeviceType?.Type is EDeviceType.Audio or EDeviceType.Relay or EDeviceType.SoundSpeakerBc or EDeviceType.SoundSpeakerDac;

    public bool IsVisibleBCSettings => SelectedDeviceType?.Type is EDeviceType.SoundSpeakerBc or EDeviceType.SoundSpeakerDac;

    public bool IsVisibleICSettings => SelectedDeviceType?.Type is EDeviceType.IC;

    public bool IsVisibleIPDSettings => SelectedDeviceType?.Type is EDeviceType.IpdEzop;

    public bool IsVisibleIPDLSettings => SelectedDeviceType?.Type is EDeviceType.IpdLog;

    public bool IsVisibleIPDASettings => SelectedDeviceType?.Type is EDeviceType.IpdAdvanced;

    /// <summary>
    /// Macro and switching devices allow only two entry types; every other type gets every
    /// ETypeEntry value.
    /// </summary>
    public List<ETypeEntry> TypeEntries => SelectedDeviceType?.Type is EDeviceType.Macro or EDeviceType.SwitchingDevice
        ? new List<ETypeEntry> {ETypeEntry.Open, ETypeEntry.Opposite}
        : Enum.GetValues<ETypeEntry>().ToList();

    /// <summary>
    /// Also true while the dictionary is still empty.
    /// </summary>
    private bool IsValid => errors.Values.All(x => x == string.Empty);
    
    public string Error => string.Empty;

    /// <summary>
    /// Properties that were never validated report an empty string, meaning no error.
    /// </summary>
    public string this[string columnName] => (errors.ContainsKey(columnName) ? errors[columnName] : null) ?? string.Empty;

    /// <summary>
    /// Requires SelectedDeviceType to be set. Power-supply modules skip the check. Duplicate
    /// serials are only looked for among the children of a Sam or Xs2000 parent.
    /// </summary>
    private string ValidateSerialNumber()
    {
        if (SelectedDeviceType!.Type == EDeviceType.PowerSupplyModule)
        {
            return string.Empty;
        }
        var serial = !string.IsNullOrEmpty(SerialNumber) ? SerialNumber : "1";
        if (!int.TryParse(serial, out _))
            return ResManager.InvalidValue;
        if (Parent?.Type is EDeviceType.Sam or EDeviceType.Xs2000 &&
            Parent.Children.FirstOrDefault(item => item.SerialNumber == serial) != null)
        {
            return ResManager.SerialNumberIsAlreadyTaken;
        }

        return string.Empty;
    }

    /// <summary>
    /// Each assignment fires OnSerialNumberChanged, which revalidates before the loop condition is
    /// read. Example: start at 3 under a Sam whose children use 3 and 4; the loop sets 3, then 4,
    /// then 5 and stops at 5. If SerialNumber already holds the assigned text, the generated setter
    /// skips the handler and the earlier result stands.
    /// </summary>
    private void GetFreeSerialNumber(string serialNum)
    {
        var serial = int.Parse(serialNum);
        do
        { 
            SerialNumber = $"{serial}";
            serial++;
        } while (!IsValid);
    }

    /// <summary>
    /// Also blocks saving while any setting has a critical serial error.
    /// </summary>
    protected override bool CanSaveDevicesSettings => SelectedDeviceType != null && base.CanSaveDevicesSettings
        && DeviceSettings.All(item => item.SerialError.ErrorType != ErrorType.Critical);
    
    /// <summary>
    /// Builds one root setting plus one child setting per module that GetMultiModulesList returns
    /// for the type, then moves SerialNumber on so the next call gets a different serial.
    /// </summary>
    private IEnumerable<DeviceSetting> GetAddedDevices(int num)
    {
        var addedDevices = new List<DeviceSetting>();
        // The lambda lets each setting read the live DeviceSettings list rather than a copy taken
        // now.
        var root = new DeviceSetting(SelectedDeviceType!.Type, num, generalSetting, Parent, () => DeviceSettings, rootDevices, generalSetting.Devices.ToList());
        if (Parent?.Type is EDeviceType.Sam or EDeviceType.Xs2000)
        {
            // An explicit serial is only given to roots placed under a Sam or Xs2000.
            root.Serial = SerialNumber;
        }
        addedDevices.Add(root);
        DeviceHelper.GetMultiModulesList(SelectedDeviceType.Type, false).ForEach(item =>
        {
            var child = new DeviceSetting(item, num, generalSetting, Parent, () => DeviceSettings, rootDevices, generalSetting.Devices.ToList())
            {
                ParentId = root.Id, Parent = root
            };
            root.Children.Add(child);
            addedDevices.Add(child);
        });
        if (root.Children.Any())
        {
            // The root's tri-state Active takes the children's common value, or null when they
            // differ.
            root.Active = root.Children.All(item => item.Active == root.Children.First().Active)
                ? root.Children.First().Active
                : null;
        }
        // Serials of 100 or more are not advanced, so every setting built in the same loop shares
        // that value.
        if (int.TryParse(SerialNumber, out var serial))
        {
            if (serial < 100)
            {
                GetFreeSerialNumber($"{serial + 1}");
            }
        }
        return addedDevices;
    }
    
    protected override void SaveDeviceSettingsBody(Window window)
    {
        // With no type nothing is created and the base save step is skipped.
        if (SelectedDeviceType == null)
        {
            return;
        }
        // A missing parent or a root-capable type creates top-level devices, one per setting,
        // child settings included.
        if (Parent == null || DeviceInfoHelper.DeviceInfos[SelectedDeviceType.Type].IsRootDevice)
        {
            DeviceSettings.ForEach(deviceSetting =>
            {
                var device = DeviceHelper.AddRootDevice(deviceSetting, SelectedDeviceType.Type);
                // Panels and keyboards get a keyboard created for them; other devices keep the one
                // they have.
                device.Keyboard = device.DeviceType.Mode is EDeviceMode.Panel or EDeviceMode.Keyboard ? KeyboardHelper.AddKeyboard(device) : device.Keyboard;
                Devices.Add(device);
            });
        }
        else
        {
            switch (SelectedDeviceType.Type)
            {
                case EDeviceType.Tm1:
                case EDeviceType.Tm2:
                case EDeviceType.Tm3:
                case EDeviceType.Rm1:
                case EDeviceType.BaseModule:
                case EDeviceType.Rs485:
                case EDeviceType.Ethernet:
                case EDeviceType.WiFi:
                case EDeviceType.Options1:
                case EDeviceType.Options2:
                case EDeviceType.Canusb:
                // Cases are tried in order, so power-supply and AMPC types fail this guard and
                // reach the broader guard in the next group.
                case EDeviceType when SelectedDeviceType.Type.IsEditDeviceConfig() && !SelectedDeviceType.Type.IsPowerSupply() && !SelectedDeviceType.Type.IsAMPC():
                    // Only root settings are passed, because AddModuleAndChildren creates the
                    // children itself.
                    DeviceSettings.Where(item => string.IsNullOrEmpty(item.ParentId)).ForEach(deviceSetting =>
                    {
                        Devices.AddRange(DeviceHelper.AddModuleAndChildren(Parent, SelectedDeviceType.Type, deviceSetting));
                    });
                    // Only devices that have children are hung under the parent, but every created
                    // device goes into the panel's flat list.
                    Parent.Children.AddRange(Devices.Where(item => item.Children.Any()));
                    (Parent as PanelEntity ?? Parent.ParentPanel)!.ChildrenDevices.AddRange(Devices);
                    break;
                case EDeviceType.PowerSupply:
                case EDeviceType.LocalController:
                case EDeviceType when SelectedDeviceType.Type.IsEditDeviceConfig():
                    DeviceSettings.Where(item => string.IsNullOrEmpty(item.ParentId))
                        .ForEach(deviceSetting =>
                        {
                            // Devices is replaced by the list each call returns, so the results
                            // build up through that return value.
                            Devices = DeviceHelper.AddPowerSupply(deviceSetting.Serial, Parent, SelectedDeviceType.Type, rootDevices, deviceSetting, Devices);
                        });
                    break;
                default:
                    // Each setting becomes one device, which goes both under the parent and into
                    // the panel's flat list.
                    Devices.AddRange(DeviceSettings.Select(deviceSetting => DeviceHelper.AddModuleDevice(deviceSetting, Parent, SelectedDeviceType.Type)));
                    Parent.Children.AddRange(Devices);
                    (Parent as PanelEntity ?? Parent.ParentPanel)!.ChildrenDevices.AddRange(Devices);
                    break;
                }
        }
        base.SaveDeviceSettingsBody(window);
    }

    /// <summary>
    /// Compares the new value with the number of root settings. Growing clones the last root
    /// setting with the next free serial; shrinking drops trailing roots together with their
    /// descendants.
    /// </summary>
    partial void OnDeviceCountChanged(int value)
    {
        if (value == DeviceSettings.Count(item => string.IsNullOrEmpty(item.ParentId)))
        {
            return;
        }
        var devicesCount = DeviceSettings.Count(item => string.IsNullOrEmpty(item.ParentId));
        if (value > devicesCount) 
        {
            if (SelectedDeviceType == null)
            {
                return;
            }
            // Starts the free-serial search after the last setting. If the last serial is 7,
            // SerialNumber becomes "7" and the search begins at 8.
            if (int.TryParse(DeviceSettings.Last().Serial, out var temp))
            {
                if (temp < 100)
                {
                    SerialNumber = temp.ToString();
                }
            }
            Enumerable.Range(0, value - devicesCount).ForEach(_ =>
            {
                if (int.TryParse(SerialNumber, out temp))
                {
                    if (temp < 100)
                    {
                        GetFreeSerialNumber($"{temp + 1}");
                    }
                }
                var inserted = DeviceSettings.Last(item => string.IsNullOrEmpty(item.ParentId)).Clone(SerialNumber);
                DeviceSettings.Add(inserted);
                // Children are appended after their root, keeping each root ahead of its children
                // in the flat list.
                DeviceSettings.AddRange(inserted.Children);
                inserted.ValidateSerialNumber(new CustomErrorInfo());
                inserted.Children.ForEach(item =>
                {
                    // Only active, non-fake children get a fresh address; every child still has
                    // its serial revalidated.
                    if (item.Active == true && !DeviceTypeHelper.IsFakeDevice(item.DeviceType))
                    {
                        item.UpdateAddress();
                    }
                    item.ValidateSerialNumber(new CustomErrorInfo());
                });
            });
        }
        else
        {
            Enumerable.Range(0, devicesCount - value).ForEach(_ =>
            {
                // Collects the last root setting and all of its descendants so that they are
                // removed together.
                var iterated = EnumerableEx.Return(DeviceSettings.Last(item => string.IsNullOrEmpty(item.ParentId))).Expand(item => item.Children).ToList();
                DeviceSettings.RemoveRange(iterated);
            });
            // Points SerialNumber back at the last remaining serial so that a later increase
            // continues from there.
            if (int.TryParse(DeviceSettings.Last().Serial, out var temp))
            {
                if (temp < 100)
                {
                    SerialNumber = temp.ToString();
                }
            }
        }
    }
    
    partial void OnSelectedDeviceTypeChanged(DeviceTypeNode? value)
    {
        if (value == null)
        {
            return;
        }
        // A group node is replaced by its first child, and that assignment re-enters this handler
        // with the leaf.
        if (string.IsNullOrEmpty(value.ParentId))
        {
            SelectedDeviceType = DeviceTypes.First(item => item.ParentId == value.Id);
        }
        else
        {
            DeviceInfo = DeviceInfoHelper.DeviceInfos[value.Type];
            if (value.Group is EDeviceGroup.Sam or EDeviceGroup.Xs2000)
            {
                // Sam and Xs2000 groups switch to the global limit of 127 minus the root devices.
                MaxDeviceCount = 127 - rootDevices.Count;
            }
            MinSerialNumber = DeviceInfo.MinSerialNumber;
            MaxSerialNumber = DeviceInfo.MaxSerialNumber;
            NeedsDeviceType = DeviceInfo.NeedsDeviceType;

            // A type whose minimum serial is above 100 starts with an empty serial, unless the
            // parent is an external punch device.
            if (MinSerialNumber > 100 && Parent?.Type is not (EDeviceType.ExternalPunchDevice))
            {
                SerialNumber = string.Empty;
            }
            else if (MinSerialNumber != null)
            {
                GetFreeSerialNumber($"{MinSerialNumber}");
            }

            var temp = DeviceCount;
            DeviceSettings.Clear();
            foreach (var deviceSetting in Enumerable.Range(0, DeviceCount).SelectMany(GetAddedDevices))
            {
                DeviceSettings.Add(deviceSetting);
            }
            DeviceSettings.ForEach(item => item.Active = item.DeviceInfo.DefaultDeviceActive);
            // Forces two passes through OnDeviceCountChanged. With a count of 3, setting it to 1
            // drops two roots and restoring 3 clones the first root twice, so those copies also
            // get revalidated and readdressed. A count of 1 toggles to 2 and back.
            DeviceCount = DeviceCount != 1 ? 1 : 2;
            OnPropertiesChanged(nameof(TypeEntries));
            DeviceCount = temp;
        }
    }

    partial void OnSerialNumberChanged(string value)
    {
        // Any edit to the serial immediately updates the error that the indexer and IsValid read.
        errors["SerialNumber"] = ValidateSerialNumber();
    }
}
