/*
 * Starts the application. On a desktop it shows a splash window while a hardware key check runs in
 * the background. The check decides which devices to initialize and fills the list of allowed
 * methods. If it passes, the view model's managers are configured, a generator event is wired to
 * drive the selected DAC output, and the main window replaces the splash. Otherwise the
 * application shuts down. The check reads mainViewModel, so that field must be set before the
 * check is posted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using SolriTra;
using SyvaRa;
using SyvaRa.MessageBox;
using ObdeTra;
using SOLBELIA.Views;
using SOLBELIA.ViewModels;

namespace SOLBELIA;

public class App : Application
{
    /// <summary>
    /// Allowed methods. CheckKeyEnableRunAsync fills this list and
    /// OnFrameworkInitializationCompleted passes it to the view model only after the check
    /// succeeds.
    /// </summary>
    List<TypeMethodLF> typesMethods = [];

    /// <summary>
    /// Assigned before the key check is posted; CheckKeyEnableRunAsync returns false while it is
    /// null.
    /// </summary>
    private MainViewModel mainViewModel;
    private SplashScreenWindow splashScreenWindow;

    public override void Initialize()
        => AvaloniaXamlLoader.Load(this);


    /// <summary>
    /// Returns true only when the application may start. Devices are initialized and typesMethods
    /// is set as a side effect.
    /// </summary>
    public async Task<bool> CheckKeyEnableRunAsync()
    {
        if (mainViewModel == null)
            return false;

        ControlKeySolbeLia keySolbeLia = new();
        if (!keySolbeLia.IsFindKey)
        {
            await MessageBoxWindow.ShowError("Ключ апаратной защиты не найден");
            mainViewModel.ManagerAdcDac.DeviceInit<SimulatorAdc>(true);
            // If even the simulator yields no device, the check fails without asking about demo
            // mode.
            if (mainViewModel.ManagerAdcDac.All.Count == 0)
                return false;
            if (await MessageBoxWindow.ShowQuestion("Запустить демо режим?", "Демо"))
            {
                // The suffix shows in the main window title, which is read from ProgrammName.
                mainViewModel.ProgrammName += " (Демо)";
                typesMethods = [];
                // Demo mode allows every value of TypeMethodLF.
                foreach (var item in Enum.GetValues(typeof(TypeMethodLF)))
                    if (item is TypeMethodLF)
                    {
                        TypeMethodLF method = (TypeMethodLF)item;
                        typesMethods.Add(method);
                    }

                return true;
            }

            return false;
        }

        // A key was found but does not validate against the hardware, so the application does not
        // start.
        if (!keySolbeLia.IsValidate())
        {
            await MessageBoxWindow.ShowError("Прибор не соответсвует ключу апаратной защиты");
            return false;
        }

        if (!keySolbeLia.IsKTSP)
        {
            // Both device types are initialized; at least one device of either kind is enough to
            // continue.
            mainViewModel.ManagerAdcDac.DeviceInit<Adlink9527l>(false);
            mainViewModel.ManagerAdcDac.DeviceInit<Ni4461>(false);
            if (mainViewModel.ManagerAdcDac.All.Count == 0)
            {
                await MessageBoxWindow.ShowError("Прибор не найден!");
                return false;
            }

            // Outside demo and IsKTSP mode, the key supplies the method list.
            typesMethods = keySolbeLia.GetMethods();
        }
        else
        {
            // In IsKTSP mode only Ni4461 devices are searched. The first device whose serial
            // number matches the key gets a fixed three-method list. If none matches, typesMethods
            // is left unchanged and false is returned.
            mainViewModel.ManagerAdcDac.DeviceInit<Ni4461>(false);
            foreach (var VARIABLE in mainViewModel.ManagerAdcDac.All)
            {
                if (VARIABLE.SerialNumber == keySolbeLia.SerialNumberKTSP)
                {
                    typesMethods = [];
                    typesMethods.Add(TypeMethodLF.AEP_Find);
                    typesMethods.Add(TypeMethodLF.AEP_Research);
                    typesMethods.Add(TypeMethodLF.PDU_Find);
                    return true;
                }
            }

            await MessageBoxWindow.ShowError($"ПАРНАС-КЦП с серийным номером {keySolbeLia.SerialNumberKTSP} не найден!");
            return false;
        }

        return true;
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var viewModel = new MainViewModel()
            {
            };
            mainViewModel = viewModel;
            // The splash becomes MainWindow first so the desktop lifetime has a window while the
            // asynchronous check runs.
            splashScreenWindow = new()
            {
                NameComplex = "ПАРНАС-НЧ",
                ShowInTaskbar = false,
            };
            desktop.MainWindow = splashScreenWindow;
            // Posting at background priority lets the splash render before the key check and its
            // message boxes run.
            Dispatcher.UIThread.Post(async () =>
            {
                if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                {
                    var mayRun = await CheckKeyEnableRunAsync();
                    if (mayRun)
                    {
                        viewModel.ManagerSwitches.AllowAutoModeControl = false;
                        viewModel.ManagerSwitches.AllowOutput = false;
                        viewModel.ManagerSwitches.InputName = "Вход";
                        viewModel.ManagerPeripheralDevice.RegisterDeviceTypeMonitoring<SG384>();
                        viewModel.ManagerPeripheralDevice.RegisterDeviceTypeMonitoring<SolbeLia>();
                        viewModel.ManagerPeripheralDevice.RegisterDeviceTypeMonitoring<PelvizaCom2x4>();
                        viewModel.ManagerGenerators.RegisterDeviceTypeMonitoring<GSG384>();
                        viewModel.ManagerSwitches.RegisterDeviceTypeMonitoring<SSolbeLia>();
                        viewModel.ManagerSwitches.RegisterDeviceTypeMonitoring<SPelvizaCom2x4A>();

                        // This must come after the check, which is what fills typesMethods.
                        viewModel.SetMethodsInLicense(typesMethods.ToArray());

                        viewModel.ManagerPeripheralDevice.EnableMonitoringNet = false;
                        viewModel.ManagerPeripheralDevice.TryConnect();
                        viewModel.ManagerPeripheralDevice.StartMonitoring(500);
                        viewModel.ManagerGenerators.AllowSynchronizationFrequency = false;

                        // Maps a request to the selected DAC. Disabling stops writing and returns
                        // before any parameter changes. Otherwise the output settings are copied,
                        // and the output range is the smallest Maximum that still covers the peak.
                        // Example: offset 1 and amplitude 2 give -1 and 3, so the peak is 3. With
                        // ranges 1, 5 and 10, range 5 is chosen. If no range covers the peak, the
                        // current range is kept.
                        GSG384.UpdateDac += async (object s, UpdateDacArgs a) =>
                        {
                            if (viewModel.ManagerAdcDac.Selected != null)
                            {
                                if (!a.Enable)
                                {
                                    await viewModel.ManagerAdcDac.Selected.StopWriteAsync();
                                    viewModel.ManagerAdcDac.Selected.EnableWrite = a.Enable;
                                    return;
                                }

                                viewModel.ManagerAdcDac.Selected.OutputOffset = a.Offset;
                                viewModel.ManagerAdcDac.Selected.OutputAmplitude = a.Amplitude;
                                viewModel.ManagerAdcDac.Selected.OutputFrequency = a.Frequency;

                                var min = a.Offset - a.Amplitude;
                                var max = a.Offset + a.Amplitude;
                                var valueMax = double.Max(Math.Abs(min), Math.Abs(max));
                                LimitRange range = null;
                                foreach (var limitRange in viewModel.ManagerAdcDac.Selected.OutputLimitRangeList)
                                    if (valueMax <= limitRange.Maximum)
                                    {
                                        if (range == null)
                                            range = limitRange;
                                        else if (limitRange.Maximum < range.Maximum)
                                            range = limitRange;
                                    }

                                if (range != null)
                                    viewModel.ManagerAdcDac.Selected.OutputLimitRange = range;

                                // Channel 0 selects AO0; any other value selects AO1.
                                viewModel.ManagerAdcDac.Selected.OutputChannel =
                                    a.Channel == 0 ? ChannelOutput.AO0 : ChannelOutput.AO1;
                                viewModel.ManagerAdcDac.Selected.EnableWrite = a.Enable;
                                viewModel.ManagerAdcDac.Selected.OutputSignal =
                                    a.IsSin ? TypeSignal.Sin : TypeSignal.Square;
                                // IsTurn is set only when a selected device exists to take the
                                // request.
                                a.IsTurn = true;
                            }
                        };
                        var tmp = new CustomMainWindow()
                        {
                            DataContext = viewModel
                        };
                        // The new window becomes MainWindow and is shown before the splash closes.
                        desktop.MainWindow = tmp;
                        tmp.Title = mainViewModel.ProgrammName;
                        tmp.WindowState = WindowState.Maximized;
                        // On Linux, full screen replaces the maximized state set just above.
                        if (OperatingSystem.IsLinux())
                            tmp.WindowState = WindowState.FullScreen;

                        tmp.Show();
                        splashScreenWindow.Close();
                        // Closing the main window disables generators, unlocks switches and saves
                        // the dock layout.
                        tmp.Closed += (s, a) =>
                        {
                            mainViewModel.ManagerGenerators.DisableAll();
                            mainViewModel.ManagerSwitches.UnlockAll();
                            mainViewModel.SaveTabsLayoutDockManager();
                        };
                        viewModel.TabSpectrumAnalyserOpen();
                    }
                    else
                        desktop.Shutdown();

                    // This is attached whether or not the check passed. It also releases the
                    // ADC/DAC devices, which the Closed handler does not.
                    desktop.Exit += (object s, ControlledApplicationLifetimeExitEventArgs a) =>
                    {
                        mainViewModel.ManagerAdcDac.Release();
                        mainViewModel.ManagerGenerators.DisableAll();
                        mainViewModel.ManagerSwitches.UnlockAll();
                    };
                }
            }, DispatcherPriority.Background);
        }
        else if (ApplicationLifetime is ISingleViewApplicationLifetime singleView)
        {
            // Single-view platforms skip the key check and device setup and get a fresh view
            // model.
            singleView.MainView = new MainView
            {
                DataContext = new MainViewModel()
            };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
