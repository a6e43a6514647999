/*
 * Edits a device's network-check and no-failure flags through local bound copies. Setting Device
 * copies its values into these properties. Close writes them back, adjusts the no-failure flags
 * according to the device's NetCheckMode items, and closes the window. Cancel closes it without
 * writing anything back, so the device keeps its old values.
 */
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Linq;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class EditAdditionalSettingsExitViewModel : ViewModelBase
{
    [ObservableProperty] 
    private bool noFailureIfOff;
    
    [ObservableProperty]
    private bool noFailureIfOn;
    
    [ObservableProperty]
    private bool noFailureIfZoneAlarm;
    
    [ObservableProperty]
    private bool netCheckModeOff;

    [ObservableProperty]
    private bool netCheckModeOn;
    
    [ObservableProperty]
    private bool netCheckModeButtonOff;
    
    [ObservableProperty]
    private bool netCheckModeButtonOn;
    
    [ObservableProperty]
    private bool netCheckMode1Off;
    
    [ObservableProperty]
    private bool netCheckMode2Off;
    
    [ObservableProperty]
    private bool netCheckMode1On;
    
    [ObservableProperty]
    private bool netCheckMode2On;

    [ObservableProperty] 
    private AMKDevice device;
    
    [RelayCommand]
    private void Close(Window window)
    {
        
        Device.NetCheckModeOff = NetCheckModeOff;
        Device.NetCheckModeOn = NetCheckModeOn;
        
        Device.NetCheckModeButtonOff = NetCheckModeButtonOff;
        Device.NetCheckModeButtonOn = NetCheckModeButtonOn;
        
        Device.NetCheckMode1Off = NetCheckMode1Off;
        Device.NetCheckMode2Off = NetCheckMode2Off;
        
        Device.NetCheckMode1On = NetCheckMode1On;
        Device.NetCheckMode2On = NetCheckMode2On;

        // These copies are the final values only when no NetCheckMode item is true. The branches
        // below overwrite them otherwise.
        Device.NoFailureIfOff = NoFailureIfOff;
        Device.NoFailureIfOn = NoFailureIfOn;
        Device.NoFailureIfZoneAlarm = NoFailureIfZoneAlarm;

        // When every item is true, all three no-failure flags are forced to true whatever was
        // checked. For example, an unchecked NoFailureIfOn still becomes true.
        if (Device.NetCheckMode.All(item => item == true))
        {
            Device.NoFailureIfOff = true;
            Device.NoFailureIfOn = true;
            Device.NoFailureIfZoneAlarm = true;
        } 
        else if (Device.NetCheckMode.Any(item => item == true))
        {
            // When only some items are true, an unchecked flag is stored as null rather than
            // false. If no item is true, the plain false copies from above stay.
            Device.NoFailureIfOff = NoFailureIfOff ? true : null;
            Device.NoFailureIfOn = NoFailureIfOn ? true : null;
            Device.NoFailureIfZoneAlarm = NoFailureIfZoneAlarm ? true : null;
        } 


        window.Close(true);
    }

    [RelayCommand]
    private void Cancel(Window window)
    {
        window.Close(true);
    }

    partial void OnDeviceChanged(AMKDevice value)
    {
        // A null device leaves the current checkbox values unchanged.
        if (value is null)
            return;

        // The device must be an ExitDevice here, or the cast throws. A null flag is shown as
        // unchecked.
        NoFailureIfOff = ((ExitDevice)value).NoFailureIfOff ?? default;
        NoFailureIfOn = ((ExitDevice)value).NoFailureIfOn ?? default;
        NoFailureIfZoneAlarm = ((ExitDevice)value).NoFailureIfZoneAlarm ?? default;

        NetCheckModeOff = value.NetCheckModeOff;
        NetCheckModeOn = value.NetCheckModeOn;

        NetCheckModeButtonOff = value.NetCheckModeButtonOff;
        NetCheckModeButtonOn = value.NetCheckModeButtonOn;

        NetCheckMode1Off = value.NetCheckMode1Off;
        NetCheckMode2Off = value.NetCheckMode2Off;

        NetCheckMode1On = value.NetCheckMode1On;
        NetCheckMode2On = value.NetCheckMode2On;
    }
}
