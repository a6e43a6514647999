/*
 * View model for a window that finds devices whose generated configuration differs from the stored
 * one and writes them through a COM port. Loaded builds an XML configuration for each root logical
 * element in parallel tasks, stores it as the device's NewConfig and preselects the elements where
 * CompareConfig returns false. WriteConfiguration holds a named mutex for the port and reads
 * format and version for devices with format 0 via UpdateFormat. It warns about changed devices
 * left unselected, lets ExportXML.IsNeedReturn filter the lists, builds write jobs with
 * buildXMLService and shows a progress dialog bound to the shared writeProgress. The tree-list
 * layout is saved into treeListSettings on hide and close, and restored on show.
 */
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;
using System.Collections.ObjectModel;
using System.Xml;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Models;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using TallaRen.Vesta.Configurator.BuilderXML;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Monitoring.Service;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.VestaSdk;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Device = TallaRen.Vesta.Vesta.DB.Entities.Devices.Device;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Configurator.Services;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows
{
    public sealed partial class WriteConfigurationDeviceViewModel : ViewModelBase
    {
        /// <summary>
        /// Layout string from GridUpdateService.SaveLayout; it stays null until the first hide or
        /// close, so TreeListShown has nothing to restore before then.
        /// </summary>
        private string treeListSettings;

        public WriteConfigurationDeviceViewModel(WriteProgressViewModel writeProgress, IRepositoryManager manager,
            IBuildXMLService buildXMLService, IDialogService dialogService)
        {
            this.writeProgress = writeProgress;
            this.manager = manager;
            this.buildXMLService = buildXMLService;
            this.dialogService = dialogService;
            GridUpdateService = new GridUpdateService();

            // An empty port keeps CanWriteConfiguration false until the user picks one.
            comPort = string.Empty;
            isFastWrite = true;

            SplashScreenService = new SplashScreenService();
            comPorts = new ObservableCollection<string>();
            rootElements = new ObservableCollection<LogicalElement>();
            selectedElements = new List<object>();
        }

        public GridUpdateService GridUpdateService { get; }

        public ISplashScreenService SplashScreenService { get; }


        [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(WriteConfigurationCommand))] private string comPort;

        [ObservableProperty] private bool isFastWrite;

        /// <summary>
        /// Guards SelectedElements.Add, because the tasks started in Loaded add to the same
        /// List&lt;object&gt; concurrently.
        /// </summary>
        private readonly object lockObject = new();
        /// <summary>
        /// Shared with the progress window; WriteConfiguration replaces its WriteElements and
        /// clears Output before each dialog.
        /// </summary>
        private WriteProgressViewModel writeProgress;

        [ObservableProperty] private ObservableCollection<string> comPorts;

        [ObservableProperty] private ObservableCollection<LogicalElement> rootElements;

        /// <summary>
        /// Holds LogicalElement instances typed as object, and WriteConfiguration casts each one
        /// back. Only assigning a new list goes through the generated setter; Add calls made in
        /// place do not.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(WriteConfigurationCommand))]
        private List<object> selectedElements;


        private IRepositoryManager manager;

        private IBuildXMLService buildXMLService;

        private IDialogService dialogService;

        [RelayCommand]
        private void TreeListShown()
        {
            // Skips the restore when no layout has been saved yet.
            if (!string.IsNullOrEmpty(treeListSettings))
                GridUpdateService.RestoreLayout(treeListSettings);
        }

        [RelayCommand]
        private void TreeListHidden()
        {
            treeListSettings = GridUpdateService.SaveLayout();
        }

        [RelayCommand]
        private void Loaded()
        {
            // Rebuilds everything on each load; the fresh SelectedElements list is assigned
            // through the setter, so the write command is re-evaluated.
            RootElements.Clear();
            SelectedElements = new() {};

            // Roots are parentless elements whose device has State true; keyboard-mode devices
            // qualify only when a Keyboard is attached.
            manager.AllLogicalElements.Where(item => item.Parent == null && item.Device is { State: true } &&
                                                     (item.Device.DeviceType.Mode != EDeviceMode.Keyboard ||
                                                      item.Device.Keyboard != null)).ForEach(RootElements.Add);

            var globalTactics = manager.GlobalTactics;
            // Parentless devices whose serial number parses as an int; the panel and keyboard
            // exporters receive this list.
            var rootDevices = manager.AllDevices.Where(item => item.Parent == null && int.TryParse(item.SerialNumber, out _)).ToList();

            List<Task> tasks = [];
            // One task per root element, each with its own XmlDocument; the only shared mutation
            // is SelectedElements, done under lockObject.
            RootElements.ForEach((item) =>
            {
                tasks.Add(Task.Run(() =>
                {
                    try
                    {
                        var config = new XmlDocument();
                        config.AppendChild(config.CreateXmlDeclaration("1.0", App.DefaultEncoding.WebName, null));

                        switch (item.Device.DeviceType.Mode)
                        {
                            case EDeviceMode.Panel:
                            {
                                if (item.Device is not Panel panel) throw new ArgumentOutOfRangeException();

                                var tuple = ExportXML.AddPanelConfig(config, item.Device, panel.Format, rootDevices,
                                    globalTactics,
                                    manager);
                                config.AppendChild(tuple.Node);
                                // NewConfig must be set before CompareConfig; false means the new
                                // XML differs, so the element is preselected for writing.
                                panel.NewConfig = config.InnerXml;
                                if (panel.CompareConfig() == false)
                                {
                                    lock (lockObject)
                                    {
                                        SelectedElements.Add(item);
                                    }
                                }

                                break;
                            }
                            case EDeviceMode.Keyboard:
                            {
                                // Returns without selecting; the filter above already excludes
                                // such elements.
                                if (item.Device.Keyboard == null) return;

                                var tuple = ExportXML.AddKeyboardConfig(config, item.Device.Keyboard,
                                    item.Device.Keyboard.Format, rootDevices, manager);
                                config.AppendChild(tuple.Node);
                                item.Device.Keyboard.NewConfig = config.InnerXml;
                                if (item.Device.Keyboard.CompareConfig() == false)
                                {
                                    lock (lockObject)
                                    {
                                        SelectedElements.Add(item);
                                    }
                                }

                                break;
                            }

                            case EDeviceMode.Modbus:
                            {
                                if (item.Device is not Modbus modbus) throw new ArgumentOutOfRangeException();

                                var node = ExportXML.AddModbusConfig(config, item.Device, false);
                                config.AppendChild(node);
                                modbus.NewConfig = config.InnerXml;
                                if (modbus.CompareConfig() == false)
                                {
                                    lock (lockObject)
                                    {
                                        SelectedElements.Add(item);
                                    }
                                }

                                break;
                            }

                            case EDeviceMode.Poo:
                            {
                                if (item.Device is not PooDevice pooDevice) throw new ArgumentOutOfRangeException();

                                var node = ExportXML.AddPooConfig(config, item.Device);
                                config.AppendChild(node);
                                pooDevice.NewConfig = config.InnerXml;
                                if (pooDevice.CompareConfig() == false)
                                {
                                    lock (lockObject)
                                    {
                                        SelectedElements.Add(item);
                                    }
                                }

                                break;
                            }

                            // These modes produce no configuration and are never preselected.
                            case EDeviceMode.Indication:
                            case EDeviceMode.Visitors:
                            case EDeviceMode.Door:
                            case EDeviceMode.Complex:
                            case EDeviceMode.GlobalComplex:
                            case EDeviceMode.Switch:
                            case EDeviceMode.Event:
                                return;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in one element is logged and leaves it unselected, while the
                        // other tasks carry on; a type mismatch thrown above ends up here too.
                        App.Logger.Error(ex);
                    }
                }));
            });
            // Blocks until every configuration is built; exceptions are caught inside each task,
            // so none surface here.
            Task.WaitAll(tasks.ToArray());
            // Raised by hand because the Add calls above bypass the property setter.
            OnPropertiesChanged(nameof(SelectedElements));
        }

        [RelayCommand]
        private void CustomSort(TreeListCustomColumnSortEventArgs e)
        {
            CustomSortDeviceGrid.CustomSort(e);
        }

        [RelayCommand]
        private void Close(Window window)
        {
            // Saves the layout before closing so the next TreeListShown can restore it.
            treeListSettings = GridUpdateService.SaveLayout();
            window.Close();
        }

        [RelayCommand(CanExecute = nameof(CanWriteConfiguration))]
        private async Task WriteConfiguration(Window window)
        {
            // One mutex name per port shared with other holders of that name; for example
            // "/dev/ttyUSB0" gives "LockComPort_dev_ttyUSB0".
            var sem = new Mutex(false, "LockComPort" + ComPort.Replace('/', '_'));
            try
            {
                sem.WaitOne();
                SplashScreenService.ShowSplashScreen();

                // Splits the selection by mode; Panel mode entries are cast to Panel for the
                // format and export steps.
                var writeDevice = SelectedElements.Select(item => ((LogicalElement)item).Device).ToList();
                var panels = writeDevice.Where(item => item.DeviceType.Mode == EDeviceMode.Panel)
                    .Cast<Panel>()
                    .ToList();
                var keyboards = writeDevice.Where(item => item.DeviceType.Mode == EDeviceMode.Keyboard).ToList();
                var modbuses = writeDevice.Where(item => item.DeviceType.Mode == EDeviceMode.Modbus).ToList();
                var pooDevices = writeDevice.Where(item => item.DeviceType.Mode == EDeviceMode.Poo).ToList();

                // Devices still at format 0 (panel Format or the keyboard's Format) are queried on
                // the hardware first; false aborts, and the finally block still closes the window.
                if (await UpdateFormat(panels.Where(item => item.Format == 0).Union(keyboards.Where(item => item.Keyboard.Format == 0)).ToList()) == false)
                    return;


                // Unselected roots whose panel or keyboard config still differs; the user is
                // warned that they also need writing, but the write continues.
                var writedDev = RootElements.Where(item => !writeDevice.Contains(item.Device) &&
                                                           ((item.Device as Panel)?.CompareConfig() == false
                                                            || item.Device.Keyboard?.CompareConfig() == false))
                    .ToList();
                if (writedDev.Any())
                {
                    await Ask.WarningAsync(string.Format(ResManager.NeedWriteConfig,
                        string.Join(", ", writedDev.Select(item => !string.IsNullOrEmpty(item.Device.TextForLoading)
                            ? item.Device.TextForLoading
                            : $"{item.AddressString} {item.Name}"))));
                }

                // May return changed panel and keyboard lists, which are the ones exported;
                // returnExport true stops here.
                var result = await ExportXML.IsNeedReturn(panels, keyboards, dialogService);
                if (result.returnExport) return;

                // Union drops duplicates, and config building runs off the calling thread.
                var wr = await Task.Run(() => buildXMLService.CreateConfigs(
                    result.panels.Union(result.keyboards).Union(modbuses).Union(pooDevices).ToList(),
                    ComPort, IsFastWrite));

                var write = wr.Select(item => item.write).ToList();

                // Each error is shown with OK/Cancel; Any stops at the first Cancel and aborts,
                // while OK moves to the next result.
                if (wr.Any(item => string.IsNullOrEmpty(item.error) == false && Ask.FailedOkCancel(item.error) == MessageBoxResult.Cancel))
                    return;

                if (write.Any() == false) return;

                writeProgress.WriteElements = new(write);
                writeProgress.Output = string.Empty;

                // Hidden before the modal progress window opens, so the two are not shown
                // together.
                SplashScreenService.HideSplashScreen();
                await dialogService.ShowDialog(new ProgressWindow
                {
                    Title = ResManager.WriteProgressDevice,
                    DataContext = writeProgress,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                });
            }
            finally
            {
                // Runs on every path, early returns included: hides the splash, releases the port
                // mutex and closes the window with true.
                SplashScreenService.HideSplashScreen();
                sem.ReleaseMutex();
                window.Close(true);
            }
        }

        /// <summary>
        /// Opens PanelSdk on ComPort, reads versions by serial number and copies nonzero format and
        /// version values onto the matching devices. It returns false after showing
        /// ComPortNoConnect when Initialize fails or anything below throws.
        /// </summary>
        private async Task<bool> UpdateFormat(IReadOnlyCollection<Device> devices)
        {
            // Nothing to query, so the port is never opened.
            if(devices.Count == 0) return true;

            using var sdk = new PanelSdk();
            if (sdk.Initialize(ComPort, 0, new NLogLogger(App.Logger), 120) == false)
            {
                await Ask.FailedAsync(ResManager.ComPortNoConnect);
                return false;
            }

            try
            {
                // Deferred until ToList inside Task.Run; a non-numeric serial throws there,
                // reaches the catch and yields false.
                var serials = devices.Select(it => (uint)Convert.ToInt32(it.SerialNumber));
                var versions = await Task.Run(() => sdk.GetVersions(serials.ToList()));

                versions.ToList().ForEach(item =>
                {
                    // Matches by the string form of the returned serial, so a stored "0123"
                    // becomes 123, compares against "123", finds no device and falls into the null
                    // case.
                    var device = devices.FirstOrDefault(it => it.SerialNumber == item.serial.ToString());
                    switch (device?.DeviceType.Mode)
                    {
                        case EDeviceMode.Panel when device is Panel panel:
                            // Zero from the hardware keeps the stored value; formatVersion 0 with
                            // stored Format 3 leaves 3, formatVersion 5 sets 5.
                            panel.Format = item.formatVersion != 0 ? item.formatVersion : panel.Format;
                            panel.Version = item.version != 0 ? item.version : panel.Version;
                            break;
                        case EDeviceMode.Keyboard:
                            device.Keyboard.Format = item.formatVersion != 0 ? item.formatVersion : device.Keyboard.Format;
                            device.Keyboard.Version = item.version != 0 ? item.version : device.Keyboard.Version;
                            break;
                        case EDeviceMode.Modbus when device is Modbus modbus:
                            modbus.Version = item.version != 0 ? item.version : modbus.Version;
                            break;
                        case EDeviceMode.Poo when device is PooDevice pooDevice:
                            pooDevice.Version = item.version != 0 ? item.version : pooDevice.Version;
                            break;
                        case null:
                        case EDeviceMode.Indication:
                        case EDeviceMode.Visitors:
                        case EDeviceMode.Door:
                        case EDeviceMode.Complex:
                        case EDeviceMode.GlobalComplex:
                        case EDeviceMode.Switch:
                        case EDeviceMode.Event:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                });

                return true;
            }
            catch
            {
                await Ask.FailedAsync(ResManager.ComPortNoConnect);
                return false;
            }
        }

        /// <summary>
        /// Enabled only with a chosen port and at least one selected element; a null list counts as
        /// none.
        /// </summary>
        private bool CanWriteConfiguration()
        {
            return string.IsNullOrEmpty(ComPort) == false && SelectedElements?.Count > 0;
        }
    }
}
