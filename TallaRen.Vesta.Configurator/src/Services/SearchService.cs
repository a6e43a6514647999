/*
 * Discovers devices on a serial port by reading an SDK event stream, and lets the user read
 * configuration from the devices it finds. OnSearchDevice first takes a named mutex for the port,
 * then starts a background search that adds a ReadPanel to Panels, on the UI thread, for each new
 * serial. The read and access-key methods cancel that search and wait for it to end before they
 * open their own PanelSdk session on the same port. The mutex is released by the list-based
 * OnReadConfiguration overload or by CloseMutex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Monitoring.Service;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.VestaSdk.Event;
using Avalonia.Controls;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls;

namespace TallaRen.Vesta.Configurator.Services;

public sealed class SearchService : ISearchService
{
    /// <summary>
    /// Full path of ReadDoc.xml beside the executable, wrapped in double quotes so that a path
    /// containing spaces stays one argument inside the WriteElement argument strings.
    /// </summary>
    private static readonly string FileName =
        $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReadDoc.xml")}\"";

    private IDialogService _dialogService;

    private Task? _searchPanels;

    /// <summary>
    /// Created and acquired in OnSearchDevice, so it stays null until a search has started.
    /// </summary>
    private Mutex sem;

    public string ComPort { get; set; }

    public ObservableCollection<ReadPanel> Panels { get; set; }

    /// <summary>
    /// Stops the device search, and also fires on its own after the 120-second limit set in
    /// OnSearchDevice.
    /// </summary>
    private CancellationTokenSource? _cancelTokenSource;
    /// <summary>
    /// Stops the per-device loop of the window-only OnReadConfiguration; Cancel triggers both
    /// sources.
    /// </summary>
    private CancellationTokenSource? _cancelTokenSourceConfig;

    /// <summary>
    /// Re-raised for every PropertyChanged of each ReadPanel added by the search.
    /// </summary>
    public event PropertyChangedEventHandler UpdateSearchPanels;

    public SearchService(IDialogService dialogService)
    {
        _dialogService = dialogService;
        Panels = new ObservableCollection<ReadPanel>();
    }

    /// <summary>
    /// Any exception from releasing is swallowed, for example when sem is held by another thread.
    /// </summary>
    public void CloseMutex()
    {
        try
        {
            Panels.Clear();
            sem?.ReleaseMutex();
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Waits for the cancelled search to finish so that the port is free, then works through a
    /// snapshot of the panels marked IsNeedRead. TakeWhile stops before the next item once Cancel
    /// has been requested.
    /// </summary>
    public async Task OnReadConfiguration(IRepositoryManager manager, Window window)
    {
        await (_cancelTokenSource?.CancelAsync() ?? Task.CompletedTask);
        _cancelTokenSourceConfig = new CancellationTokenSource();
        await (_searchPanels ?? Task.CompletedTask);
        using var sdk = new PanelSdk();
        sdk.Initialize(ComPort, logger: new NLogLogger(App.Logger));
        foreach (var item in Panels.Where(item => item.IsNeedRead).ToList().TakeWhile(_ =>
                     !_cancelTokenSourceConfig.IsCancellationRequested))
        {
            switch (item.Mode)
            {
                case EDeviceMode.KeyboardUi:
                    // The SDK call runs on the thread pool so the UI stays responsive. uint.Parse
                    // throws on a serial that is not numeric, including an empty one.
                    byte deviceType = await Task.Run(() =>
                        sdk.GetDeviceType(uint.Parse(item.SerialNumber), _cancelTokenSourceConfig.Token));
                    // Cancellation is checked again after the call returns, because Cancel may
                    // have arrived while the device was being queried; in that case no window
                    // opens.
                    if (!_cancelTokenSourceConfig.IsCancellationRequested)
                    {
                        var vm = new KeyboardListViewModel(deviceType, item.SerialNumber, manager);

                        var w = new KeyboardListWindow
                        {
                            DataContext = vm,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        await w.ShowDialog(window);
                    }

                    break;

                case EDeviceMode.Panel:
                    var serialModules = await Task.Run(() =>
                        sdk.GetDeviceSerials(uint.Parse(item.SerialNumber),
                            _cancelTokenSourceConfig.Token).ToList());
                    // An empty module list is reported with a warning that shows the item's type
                    // and serial, instead of an empty device window.
                    if (serialModules.Count > 0)
                    {
                        if (!_cancelTokenSourceConfig.IsCancellationRequested)
                        {
                            var vm = new DeviceListViewModel(serialModules, item.SerialNumber, manager,
                                item.UseExDevices);
                            var w = new DeviceListWindow
                            {
                                DataContext = vm,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            };
                            await w.ShowDialog(window);
                        }
                    }
                    else
                    {
                        await MxMessageBox.ShowAsync(null,
                            string.Format(ResManager.DevicesNotFound, item.Type, item.SerialNumber),
                            ResManager.DevicesNotFoundCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    break;

                // These modes, and any unknown mode, are skipped without reading.
                case EDeviceMode.Maintenance:
                case EDeviceMode.UpdaterNf:
                case EDeviceMode.UpdaterG33:
                case EDeviceMode.Updater40:
                case EDeviceMode.UpdaterG33Nf:
                case EDeviceMode.UpdaterNfD11:
                case EDeviceMode.Updater40Nf:
                case EDeviceMode.Bootloader:
                case EDeviceMode.BootloaderNf:
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one WriteElement per device for the progress dialog. If nothing is selected, a single
    /// element carries only the port and the file. Once the dialog closes, the mutex taken by
    /// OnSearchDevice is released.
    /// </summary>
    public async Task OnReadConfiguration(IRepositoryManager manager, List<ReadPanel> selectedPanels, Window window)
    {
        if (_cancelTokenSource != null)
        {
            await _cancelTokenSource.CancelAsync();
        }

        await (_searchPanels ?? Task.CompletedTask);
        var readProgress = new ReadProgressViewModel(manager, _dialogService);

        if (selectedPanels.Count == 0)
        {
            readProgress.WriteElements.Add(new WriteElement
            {
                Name = ResManager.Config,
                Arguments = $"/{ComPort} {FileName}",
                Mode = EDeviceMode.Panel
            });
        }
        else
        {
            // Sorted by the numeric order of EDeviceMode; OrderBy is stable, so panels with the
            // same mode keep their selection order. With ComPort COM3 and serial 12345 the
            // arguments are /COM3 /12345 /F followed by the quoted file path.
            selectedPanels.OrderBy(item => item.Mode).ForEach(item =>
            {
                readProgress.WriteElements.Add(new WriteElement
                {
                    Name = $"{ResManager.Config} {item.Type}",
                    Arguments = $"/{ComPort} /{item.SerialNumber} /F {FileName}",
                    Mode = item.Mode
                });
            });
        }

        await _dialogService.ShowDialog(new ProgressWindow
        {
            Title = ResManager.ReadProgressDevice,
            DataContext = readProgress,
            WindowStartupLocation = WindowStartupLocation.CenterScreen
        }, window); 

        sem.ReleaseMutex();
    }

    /// <summary>
    /// Blocks until no other thread or process holds the mutex for this port, because a named mutex
    /// is system-wide. The search stops by itself after 120000 ms, which is two minutes.
    /// </summary>
    public Task OnSearchDevice(bool onlyPanel)
    {
        // Slashes are replaced, so a port such as /dev/ttyUSB0 yields the name
        // LockComPort_dev_ttyUSB0.
        sem = new Mutex(false, "LockComPort" + ComPort.Replace('/', '_'));
        sem.WaitOne();
        _cancelTokenSource = new CancellationTokenSource();
        _cancelTokenSource.CancelAfter(120_000);
        _searchPanels = Task.Run(() => SearchPanelsAsync(onlyPanel));
        return _searchPanels;
    }

    public void Cancel()
    {
        _cancelTokenSource?.Cancel();
        _cancelTokenSourceConfig?.Cancel();
    }

    /// <summary>
    /// Waits synchronously for the cancelled search, then opens a fresh SDK session.
    /// Convert.ToInt32 followed by a cast to uint turns "-1" into 4294967295, and a value above
    /// int.MaxValue throws OverflowException.
    /// </summary>
    public async Task<string?> GetAccessKey(string serial)
    {
        if (_cancelTokenSource != null)
        {
            await _cancelTokenSource.CancelAsync();
        }

        _searchPanels?.Wait();
        var sdk = new PanelSdk();
        using (sdk)
        {
            sdk.Initialize(ComPort, logger: new NLogLogger(App.Logger));
            return await Task.Run(() => sdk.GetAccessKey((uint)Convert.ToInt32(serial)));
        }
    }

    /// <summary>
    /// Reads events until the search token is cancelled, either by the user or by the timeout. Only
    /// Panel events add devices. Any exception, including one from an undefined event type, ends
    /// the search silently.
    /// </summary>
    private async Task SearchPanelsAsync(bool onlyPanel)
    {
        using var sdk = new PanelSdk();
        sdk.Initialize(ComPort, logger: new NLogLogger(App.Logger));
        var panelInfo = DeviceInfoHelper.DeviceInfos[EDeviceType.FP_01];
        var keyboardInfo = DeviceInfoHelper.DeviceInfos[EDeviceType.DC3232]; // the keyboards (DC3232, D64, DCF, DCWF) share one serial range
        try
        {
            await foreach (var (type, ev) in sdk.GetEventStream(_cancelTokenSource.Token))
            {
                switch (type)
                {
                    case EEventType.Panel:
                        var ev1 = ev as PanelEvent;
                        // The duplicate check runs on the background thread, and the item is added
                        // later on the UI thread. An event that is not a PanelEvent leaves ev1
                        // null, so the lookup finds nothing.
                        if (Panels.FirstOrDefault(it => ev1 != null && it.SerialNumber == ev1.Serial.ToString()) ==
                            null)
                        {
                            Dispatcher.UIThread.Invoke(() =>
                            {
                                // In panel-only mode, serials below the panel range are dropped,
                                // and every added item is labelled Panel whatever the serial.
                                if (onlyPanel)
                                {
                                    if (ev1?.Serial >= panelInfo.MinSerialNumber)
                                    {
                                        var item = new ReadPanel
                                        {
                                            SerialNumber = ev1?.Serial.ToString() ?? string.Empty,
                                            Type = ResManager.Panel,
                                            Mode = EDeviceMode.Panel
                                        };
                                        item.PropertyChanged += (sender, e) => { UpdateSearchPanels(sender, e); };
                                        Panels.Add(item);
                                    }
                                }
                                else
                                {
                                    // Type and mode come from the same serial ranges, so the two
                                    // helpers below must be kept in step.
                                    var item = new ReadPanel
                                    {
                                        SerialNumber = ev1?.Serial.ToString() ?? string.Empty,
                                        Type = GetTypeBySerial(ev1?.Serial, panelInfo, keyboardInfo),
                                        Mode = GetModeBySerial(ev1?.Serial, panelInfo, keyboardInfo)
                                    };
                                    item.PropertyChanged += (sender, e) => UpdateSearchPanels(sender, e);
                                    Panels.Add(item);
                                }
                            });
                        }

                        break;

                    default:
                        // Defined event types other than Panel are ignored.
                        if (!Enum.IsDefined(type))
                        {
                            throw new ArgumentOutOfRangeException();
                        }

                        break;
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch
        {
        }   
    }
    
    /// <summary>
    /// Checks thresholds from highest to lowest: panel maximum and above, then panel minimum, then
    /// keyboard minimum, then anything else. A null serial makes every lifted comparison false, so
    /// it yields ICMBName.
    /// </summary>
    public static string GetTypeBySerial(uint? serial, IDeviceInfo panelInfo, IDeviceInfo keyboardInfo) =>
        serial >= panelInfo.MaxSerialNumber
            ? ResManager.POOSPIName
            : serial >= panelInfo.MinSerialNumber
                ? ResManager.Panel
                : serial >= keyboardInfo.MinSerialNumber
                    ? ResManager.Keyboard
                    : ResManager.ICMBName;

    /// <summary>
    /// Same ranges as GetTypeBySerial, mapped to modes. A null serial falls through to UpdaterNf.
    /// </summary>
    public static EDeviceMode GetModeBySerial(uint? serial, IDeviceInfo panelInfo, IDeviceInfo keyboardInfo) =>
        serial >= panelInfo.MaxSerialNumber
            ? EDeviceMode.UpdaterG33Nf
            : serial >= panelInfo.MinSerialNumber
                ? EDeviceMode.Panel
                : serial >= keyboardInfo.MinSerialNumber
                    ? EDeviceMode.KeyboardUi
                    : EDeviceMode.UpdaterNf;
}
