/*
 * Holds six yes/no choices for a Modbus edit dialog, five on and one off by default, and hands
 * them back to the caller when the window closes.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using TallaRen.Vesta.Monitoring.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class ModbusEditSettingsViewModel : TallaRen.Vesta.Monitoring.ViewModels.ViewModelBase
{
    [ObservableProperty]
    private bool _addCentralUnits = true;

    [ObservableProperty]
    private bool _addZonesPS = true;

    [ObservableProperty]
    private bool _addZonesProtection = true;

    [ObservableProperty]
    private bool _addDevicesInput = true;

    [ObservableProperty]
    private bool _addDevicesOutput = true;

    [ObservableProperty]
    private bool _addFromTheLast = false;


    [RelayCommand]
    private void Close(Window thisWindow)
    {
        // The result is a six-element tuple in field order, so the caller must read it in this
        // same order.
        thisWindow.Close((AddCentralUnits, AddZonesPS, AddZonesProtection, AddDevicesInput, AddDevicesOutput, AddFromTheLast));
    }
}
