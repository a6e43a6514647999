/*
 * Represents one detected keyboard as a row, holding its type byte and serial and flagging whether
 * the repository already has a matching device. Adding a device reuses AddDeviceWindowViewModel:
 * it preselects the mapped type, stamps the serial into each settings entry, runs the save command
 * with the window, and then passes the resulting devices to the manager.
 */
using Avalonia.Controls;

using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Models;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class KeyboardListViewModel : ViewModelBase
{
    [ObservableProperty]
    private string keyboardSerial = string.Empty;
    [ObservableProperty]
    private bool isAdded = false;
    private readonly byte keyboardType;
    private readonly IRepositoryManager manager;

    public KeyboardListViewModel(byte keyboardType, string keyboardSerial, IRepositoryManager manager)
    {
        this.keyboardType = keyboardType;
        KeyboardSerial = keyboardSerial;
        this.manager = manager;

        // A match needs both the serial and the mapped type, so the same serial stored under
        // another type counts as not added.
        IsAdded = manager.AllDevices.Any(device => device.SerialNumber == KeyboardSerial && device.Type == KeyboardEDeviceType);
    }

    public EDeviceType KeyboardEDeviceType => GetKeyboardEDeviceType();

    /// <summary>
    /// The keyboards' type codes 17–20, in the order ImportXML.GetTypeConfig lists them with their names.
    /// Unknown type bytes fall back to DC3232, so an unrecognised keypad is registered as the basic model.
    /// </summary>
    private EDeviceType GetKeyboardEDeviceType() => keyboardType switch
    {
        0x11 => EDeviceType.D64,
        0x12 => EDeviceType.DCWF,
        0x13 => EDeviceType.DC3232,
        0x14 => EDeviceType.DCF,
        _ => EDeviceType.DC3232,
    };

    [RelayCommand]
    private void AddDevices(Window window)
    {
        // Only panels are checked here, and a serial already used by a panel makes the command
        // return silently.
        var duplicateCheck = manager.Panels.FirstOrDefault(item => item.SerialNumber == KeyboardSerial);

        if (duplicateCheck is not null) return;

        var addDeviceVM = new AddDeviceWindowViewModel(parent: null, manager);

        // First throws if no listed device type matches the mapped type.
        addDeviceVM.SelectedDeviceType = addDeviceVM.DeviceTypes.First(it => it.Type == KeyboardEDeviceType);
        addDeviceVM.DeviceSettings.ForEach(it => it.Serial = KeyboardSerial);

        // The save must run before Devices is read on the next line.
        addDeviceVM.SaveDevicesSettingsCommand.Execute(window);
        manager.AddNewDevices(addDeviceVM.Devices);
    }

    [RelayCommand]
    private void Cancel(Window window) => window.Close(false);
}
