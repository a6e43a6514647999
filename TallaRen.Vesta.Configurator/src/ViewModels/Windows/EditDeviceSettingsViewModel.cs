/*
 * Backs a dialog that edits one device's settings and writes them back to that device on Apply.
 * Assigning SelectedDevice copies the device's fields into observable properties, fills the lookup
 * lists and snapshots the other repository devices, then sets SerialNumber last so its validation
 * sees those snapshots. Most field edits run a generated change hook that rebuilds TextForLoading
 * from the device's Setting templates. Serial validation results go into Errors and reach the view
 * through INotifyDataErrorInfo, and critical entries disable Apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Models;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DevExpress.XtraEditors.DXErrorProvider;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class EditDeviceSettingsViewModel : ViewModelBase, INotifyDataErrorInfo
{
    private readonly IRepositoryManager manager;

    /// <summary>
    /// Repository devices minus the one being edited, rebuilt on every SelectedDevice assignment
    /// and passed to serial validation.
    /// </summary>
    private List<Device> allDevices;
    /// <summary>
    /// Subset of allDevices whose DeviceType.IsRootDevice is true, also passed to serial
    /// validation.
    /// </summary>
    private List<Device> panels;
    [ObservableProperty] private EEditFormShow editFormShow;
    [ObservableProperty] private Device? selectedDevice;

    [ObservableProperty] private EDeviceType type;
    [ObservableProperty] private bool state;
    [ObservableProperty] private string floor;
    [ObservableProperty] private string notation;
    [ObservableProperty] private Description? description;
    /// <summary>
    /// Changes to SerialNumber and TextForLoading re-query CanApply, so the Apply button follows
    /// both validation and the loading text.
    /// </summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(ApplyCommand))] private string serialNumber;
    [ObservableProperty] private string numberRoom;
    [ObservableProperty] private bool isUniqTextForLoading;
    [ObservableProperty] private string addressString;
    [ObservableProperty] private string nameRoom;
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(ApplyCommand))] private string textForLoading;
    [ObservableProperty] private ObservableCollection<string> freeAddress;
    [ObservableProperty] private ObservableCollection<string> floors;
    [ObservableProperty] private ObservableCollection<Description> descriptions;

    /// <summary>
    /// Keyed by property name; in this class only the SerialNumber entry is ever written.
    /// </summary>
    public readonly Dictionary<string, CustomErrorInfo> Errors = new();

    /// <summary>
    /// Backing fields are set directly, so none of the generated change hooks run before a device
    /// is selected.
    /// </summary>
    public EditDeviceSettingsViewModel(IRepositoryManager manager)
    {
        this.manager = manager;
        allDevices = new List<Device>();
        panels = new List<Device>();
        floor = string.Empty;
        notation = string.Empty;
        serialNumber = string.Empty;
        numberRoom = string.Empty;
        addressString = string.Empty;
        nameRoom = string.Empty;
        textForLoading = string.Empty;
        freeAddress = new ObservableCollection<string>();
        floors = new ObservableCollection<string>();
        descriptions = new ObservableCollection<Description>();
    }

    /// <summary>
    /// Exposes the repository's collection itself; Descriptions holds only the entries that have a
    /// Parent.
    /// </summary>
    public ObservableCollection<Description> FullDescriptions => manager.AllDescriptions;

    /// <summary>
    /// Copies every edited property onto SelectedDevice in place and closes the dialog with true;
    /// with no device selected it does nothing and the window stays open.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanApply))]
    private void Apply(Window window)
    {
        if (SelectedDevice is not null)
        {
            SelectedDevice.Type = Type;
            SelectedDevice.Floor = Floor;
            SelectedDevice.Description = Description;
            SelectedDevice.Notation = Notation;
            SelectedDevice.SerialNumber = SerialNumber;
            SelectedDevice.NumberRoom = NumberRoom;
            SelectedDevice.AddressString = AddressString;
            SelectedDevice.IsUniqTextForLoading = IsUniqTextForLoading;
            SelectedDevice.NameRoom = NameRoom;
            SelectedDevice.TextForLoading = TextForLoading;
            SelectedDevice.State = State;
            window.Close(true);
        }
    }


    /// <summary>
    /// In any mode other than Serial, an empty TextForLoading blocks Apply; Serial mode ignores the
    /// text. A critical error blocks Apply in every mode.
    /// </summary>
    private bool CanApply()
    {
        return (EditFormShow != EEditFormShow.Serial && !string.IsNullOrEmpty(TextForLoading) ||
                EditFormShow == EEditFormShow.Serial) && !HasErrors;
    }

    [RelayCommand]
    private void Cancel(Window window)
    {
        window.Close(false);
    }

    /// <summary>
    /// Chooses a list of ETextForLoading tokens from the device's Setting by device kind, maps each
    /// token to text, joins the non-empty parts and truncates the result. When IsUniqTextForLoading
    /// is set, the user's own text is returned unchanged.
    /// </summary>
    private string BuildTextForLoading()
    {
        if (IsUniqTextForLoading)
            return TextForLoading!;
        // With no Setting, no serial number or a fake type the result is empty, so generated text
        // waits until a serial is entered; OnSerialNumberChanged fills it in then.
        if (SelectedDevice?.Setting is null || string.IsNullOrEmpty(SerialNumber) ||
            DeviceTypeHelper.IsFakeDevice(Type))
            return string.Empty;
        var textString = new List<string>();
        if (SelectedDevice is ExitDevice)
        {
            // Siren, U1AOExit and NAMIExit groups use the siren template; other exit devices use
            // the exit template.
            var group = Device.GetGroup(Type);
            if (group is EDeviceGroup.Siren or EDeviceGroup.U1AOExit or EDeviceGroup.NAMIExit)
                SelectedDevice.Setting.TextSettingSiren.ForEach(item => { textString.Add(BuildTextFoEnum(item)); });
            else
                SelectedDevice.Setting.TextSettingExit.ForEach(item => { textString.Add(BuildTextFoEnum(item)); });
        }
        else
        {
            // Root devices choose by mode: IC entry, POO entry, or the panel template for any
            // other mode.
            if (SelectedDevice.DeviceType.IsRootDevice)
                switch (SelectedDevice.DeviceType.Mode)
                {
                    case EDeviceMode.ICEntry:
                        SelectedDevice.Setting.TextSettingIC.ForEach(item => { textString.Add(BuildTextFoEnum(item)); });
                        break;
                    case EDeviceMode.POOEntry:
                        SelectedDevice.Setting.TextSettingPoo.ForEach(item => { textString.Add(BuildTextFoEnum(item)); });
                        break;
                    default:
                        SelectedDevice.Setting.TextSettingPanel.ForEach(item =>
                        {
                            textString.Add(BuildTextFoEnum(item));
                        });
                        break;
                }
            else
            {
                var group = Device.GetGroup(Type);
                // Module and IpModule groups take the start-module template before the mode is
                // looked at.
                if (group is EDeviceGroup.Module or EDeviceGroup.IpModule)
                    SelectedDevice.Setting.TextSettingStartModule.ForEach(item =>
                    {
                        textString.Add(BuildTextFoEnum(item));
                    });
                else
                    switch (SelectedDevice.DeviceType.Mode)
                    {
                        // The power-supply and zone-access templates apply only when a parent
                        // exists and its type passes IsDragDeviceAndChildren; otherwise these
                        // modes fall through to the detector template.
                        case EDeviceMode.PowerSupplyControlModule when
                            SelectedDevice.Parent != null &&
                            DeviceTypeHelper.IsDragDeviceAndChildren(SelectedDevice.Parent.Type):
                        case EDeviceMode.PowerSupplyModule when
                            SelectedDevice.Parent != null &&
                            DeviceTypeHelper.IsDragDeviceAndChildren(SelectedDevice.Parent.Type):
                            SelectedDevice.Setting.TextSettingPowerSupply.ForEach(item =>
                            {
                                textString.Add(BuildTextFoEnum(item));
                            });
                            break;
                        case EDeviceMode.ZoneAccsess when
                            SelectedDevice.Parent != null &&
                            DeviceTypeHelper.IsDragDeviceAndChildren(SelectedDevice.Parent.Type):
                            SelectedDevice.Setting.TextSettingEntry.ForEach(item =>
                            {
                                textString.Add(BuildTextFoEnum(item));
                            });
                            break;
                        default:
                            SelectedDevice.Setting.TextSettingDetector.ForEach(item =>
                            {
                                textString.Add(BuildTextFoEnum(item));
                            });
                            break;
                    }
            }
        }

        // Empty parts are dropped before joining, so missing fields leave no double spaces: parts
        // "12", "", "эт. 3" give "12 эт. 3".
        var text = string.Join(
            ' ',
            textString.Where(item => !string.IsNullOrEmpty(item)));
        // Text of 22 or more characters is cut to its first 21, and a 21-character text is kept
        // whole, so the result never exceeds 21 characters.
        return text.Length >= 22 ? text.Substring(0, 21) : text;
    }

    /// <summary>
    /// Maps one template token to the current property value. An unknown token throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string BuildTextFoEnum(ETextForLoading eText)
    {
        switch (eText)
        {
            case ETextForLoading.Address:
                return AddressString!;
            case ETextForLoading.LoopName:
                // Prefers the name returned by GetParentAspiration, falling back to the device's
                // own name, then to empty.
                var parentAspiration = SelectedDevice?.GetParentAspiration();
                if (parentAspiration is not null)
                    return parentAspiration.Name;
                return SelectedDevice?.Name ?? string.Empty;
            // Floor and room get their fixed prefixes only when non-empty, so an empty field adds
            // nothing to the joined text.
            case ETextForLoading.Floor:
                if (string.IsNullOrEmpty(Floor))
                    return string.Empty;
                return "эт. " + Floor;
            case ETextForLoading.Room:
                if (string.IsNullOrEmpty(NumberRoom))
                    return string.Empty;
                return "п. " + NumberRoom;
            case ETextForLoading.RoomName:
                return NameRoom!;
            case ETextForLoading.Description:
                return Description?.Abbreviation ?? string.Empty;
            case ETextForLoading.Note:
                return Notation!;
            case ETextForLoading.EmptyField:
                return string.Empty;
            default:
                throw new ArgumentOutOfRangeException(nameof(eText), eText, null);
        }
    }

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    /// <summary>
    /// Raises ErrorsChanged so bindings fetch the new errors, then PropertyChanged so the property
    /// is read again.
    /// </summary>
    private void UpdateErrorInfo(string propertyName, CustomErrorInfo info)
    {
        Errors[propertyName] = info;
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Only Critical entries count; entries of other types are shown but do not block Apply.
    /// </summary>
    public bool HasErrors => Errors.Any(item => item.Value.ErrorType == ErrorType.Critical);

    /// <summary>
    /// Returns a one-element array for entries whose type is not Default, otherwise null, which the
    /// interface accepts as "no errors".
    /// </summary>
    public IEnumerable GetErrors(string? propertyName)
    {
        if (!string.IsNullOrEmpty(propertyName) &&
            Errors.TryGetValue(propertyName, out var error) &&
            error.ErrorType != ErrorType.Default)
            return new[] { error };
        return null!;
    }

    /// <summary>
    /// Looks up device info by the device's stored type, passes the edited Type separately, and
    /// passes a new empty list as the last argument; the filled info is stored under SerialNumber.
    /// </summary>
    private void ValidateSerialNumber(CustomErrorInfo info, string serialValue)
    {
        IDeviceInfo? parentInfo = SelectedDevice!.Parent != null
            ? DeviceInfoHelper.DeviceInfos[SelectedDevice.Parent.Type]
            : null;
        DeviceHelper.ValidateSerialNumber(info, serialValue, panels, allDevices,
            DeviceInfoHelper.DeviceInfos[SelectedDevice.Type],
            Type,
            parentInfo, SelectedDevice.Parent, new List<string>());
        UpdateErrorInfo(nameof(SerialNumber), info);
    }

    /// <summary>
    /// Each assignment below fires its own hook, so TextForLoading is rebuilt several times before
    /// the stored text is restored at the TextForLoading line.
    /// </summary>
    partial void OnSelectedDeviceChanged(Device? value)
    {
        if (value is null)
            return;
        Type = value.Type;
        Floor = value.Floor;
        Description = value.Description;
        Notation = value.Notation;
        NumberRoom = value.NumberRoom;
        AddressString = value.AddressString;
        IsUniqTextForLoading = value.IsUniqTextForLoading;
        NameRoom = value.NameRoom;
        TextForLoading = value.TextForLoading;
        State = value.State;
        FreeAddress!.AddRange(DeviceHelper.GetFreeAddress(value));
        Floors!.AddRange(DeviceHelper.GetFloors(value.Setting));
        Descriptions!.AddRange(FullDescriptions.Where(item => item.Parent != null));
        // The snapshots must exist before SerialNumber is set, because its hook validates against
        // them.
        allDevices = manager.AllDevices.ToList();
        allDevices.Remove(value);
        panels = allDevices.Where(item => item.DeviceType.IsRootDevice).ToList();
        SerialNumber = value.SerialNumber;
    }

    /// <summary>
    /// Each of these hooks regenerates TextForLoading; with IsUniqTextForLoading on, the rebuild
    /// returns the current text, so custom text survives.
    /// </summary>
    partial void OnTypeChanged(EDeviceType value)
    {
        TextForLoading = BuildTextForLoading();
    }

    partial void OnFloorChanged(string value)
    {
        TextForLoading = BuildTextForLoading();
    }

    partial void OnNotationChanged(string value)
    {
        TextForLoading = BuildTextForLoading();
    }

    partial void OnDescriptionChanged(Description? value)
    {
        TextForLoading = BuildTextForLoading();
    }

    partial void OnSerialNumberChanged(string value)
    {
        // Validate is called through the null-conditional operator, before the null check.
        SelectedDevice?.Validate();
        if (SelectedDevice is null)
            return;
        // Assigning the trimmed value runs this hook again, so leading zeros go one per pass:
        // "00123" becomes "0123", then "123". A lone "0" is kept because its length is 1.
        if (DeviceTypeHelper.IsVestaDetector(SelectedDevice.Type) && SelectedDevice.Type != EDeviceType.RFSirenGate &&
            value.StartsWith("0", StringComparison.Ordinal) && value.Length > 1)
        {
            var serial = value;
            SerialNumber = serial.Substring(1, serial.Length - 1);
        }

        ValidateSerialNumber(new CustomErrorInfo(), value);
        // Text is generated only when it is not custom and still empty, so serial edits never
        // overwrite existing loading text.
        if (IsUniqTextForLoading == false && string.IsNullOrEmpty(TextForLoading)) TextForLoading = BuildTextForLoading();
    }

    partial void OnNumberRoomChanged(string value)
    {
        TextForLoading = BuildTextForLoading();
    }

    /// <summary>
    /// Turning the flag on keeps the current text; turning it off replaces it with generated text.
    /// </summary>
    partial void OnIsUniqTextForLoadingChanged(bool value)
    {
        TextForLoading = BuildTextForLoading();
    }

    partial void OnAddressStringChanged(string value)
    {
        TextForLoading = BuildTextForLoading();
    }

    partial void OnNameRoomChanged(string value)
    {
        TextForLoading = BuildTextForLoading();
    }
}
