/*
 * Reads version data from the selected devices over a serial port and writes it back onto their
 * device entities. Loaded fills the tree with top-level devices from the repository, and the view
 * binds the port and the selection. GetVersions opens one PanelSdk session, queries the selected
 * devices one at a time, shows a summary and closes the window. CanGetVersions gates that command
 * and is rechecked whenever ComPort or the SelectedElements collection itself is replaced.
 */
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Monitoring.Service;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.VestaSdk;
using Avalonia.Collections;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class GetVersionViewModel : ViewModelBase
{
    private readonly IRepositoryManager repositoryManager;
    public SplashScreenService SplashScreenService { get; }
    [ObservableProperty] 
    [NotifyCanExecuteChangedFor(nameof(GetVersionsCommand))]
    private string comPort;
    [ObservableProperty] 
    private ObservableCollection<string> comPorts;
    [ObservableProperty] 
    private ObservableCollection<Device> rootDevices;
    [ObservableProperty] 
    [NotifyCanExecuteChangedFor(nameof(GetVersionsCommand))]
    private ObservableCollection<Device> selectedElements;

    public GetVersionViewModel(IRepositoryManager manager)
    {
        repositoryManager = manager;
        comPort = string.Empty;
        SplashScreenService = new SplashScreenService();
        comPorts = [];
        rootDevices = [];
        selectedElements = [];
    }
    
    #region Commands

    [RelayCommand]
    private void Loaded()
    {
        // Clearing first keeps a repeated load from adding the roots twice; only devices with no
        // parent are added, because children are reached through the tree.
        RootDevices.Clear();
        repositoryManager.AllDevices.Where(item => item.Parent == null).ForEach(RootDevices.Add);
    }

    [RelayCommand(CanExecute = nameof(CanGetVersions))]
    private async Task GetVersions(Window window)
    {
        SplashScreenService.ShowSplashScreen();
        // The session is disposed when the method returns, on the failure path as well as after
        // the loop.
        using var sdk = new PanelSdk();
        // A false result means the port could not be opened; the splash is hidden before the
        // message so it does not cover it, and the window still closes.
        var state = sdk.Initialize(ComPort, 0, new NLogLogger(App.Logger), 120, false);
        
        if (!state)
        {
            SplashScreenService.HideSplashScreen();
            await Ask.FailedAsync(ResManager.ComPortNoConnect);
            window.Close(true);
            return;
        }
        
        try
        {
            var messages = new List<(string name, uint state, uint version)>();

            foreach (var device in SelectedElements)
            {
                // The blocking SDK call runs off the UI thread, one device per call. The serial
                // number is parsed as Int32 and then cast, so "123" becomes 123u; a non-numeric
                // serial throws and ends in the catch below.
                var sdkResult = await Task.Run(() => sdk.GetVersions([(uint)Convert.ToInt32(device.SerialNumber)]));
                var deviceVersion = sdkResult.ToList();
                // Item1 is kept as the state and Item2 as the version for the summary; Item3 is
                // used only as the format.
                messages.Add((device.Name, deviceVersion.First().Item1, deviceVersion.First().Item2));

                // A mode not handled here reaches the default branch and keeps its old version;
                // the remaining devices are still queried.
                switch (device.DeviceType.Mode)
                {
                    // The type pattern matters: a device whose mode is Panel but whose entity is
                    // not a Panel falls to the default branch unchanged.
                    case EDeviceMode.Panel when device is Panel panel:
                        panel.Format = deviceVersion.First().Item3;
                        panel.Version = deviceVersion.First().Item2;
                        break;

                    case EDeviceMode.RemoteKeyboard:
                    case EDeviceMode.LocalKeyboard:
                        // Keyboards keep their version on the Keyboard sub-object, not on the
                        // device.
                        device.Keyboard.Format = deviceVersion.First().Item3;
                        device.Keyboard.Version = deviceVersion.First().Item2;
                        break;

                    case EDeviceMode.Modbus when device is Modbus modbus:
                        modbus.Version = deviceVersion.First().Item2;
                        break;

                    case EDeviceMode.PooDevice when device is PooDevice pooDevice:
                        pooDevice.Version = deviceVersion.First().Item2;
                        break;

                    case EDeviceMode.AccessPoint:
                    case EDeviceMode.NotSet:
                    case EDeviceMode.GuardZone:
                    case EDeviceMode.Registrator:
                    case EDeviceMode.SecurityZone:
                    case EDeviceMode.PooFlied:
                    case EDeviceMode.VirtualDevice:
                    case EDeviceMode.AccessZone:
                        break;

                    default:
                        break;
                }
            }

                SplashScreenService.HideSplashScreen();

                // A version of 0 counts as no answer, so that line omits the version, for example
                // "name, state" instead of "name, state, version".
                await Ask.InfoAsync(string.Join("\n", messages.Select(item => item.version != 0
                    ? string.Format(ResManager.DeviceVersion, item.name, item.state, item.version)
                    : string.Format(ResManager.DeviceNoConnect, item.name, item.state))));
        }
        catch
        {
            // An exception stops the loop. Devices already updated keep their new values, and no
            // summary is shown.
            SplashScreenService.HideSplashScreen();
            await Ask.FailedAsync(ResManager.ComPortNoConnect);
        }

        window.Close(true);
    }
    
    private bool CanGetVersions()
    {
        // An empty port or an empty selection disables the command. Adding items to the same
        // collection does not trigger a recheck.
        return !string.IsNullOrEmpty(ComPort) 
               && SelectedElements != null
               && SelectedElements.Any();
    }

    /// <summary>
    /// Sorting is delegated to the shared device-grid helper.
    /// </summary>
    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs? e)
        => CustomSortDeviceGrid.CustomSort(e);

    #endregion
}
