/*
 * Holds the main view model's commands for acting on elements and for window-level work. Each
 * [RelayCommand] method has a CanExecute guard, and element actions also get a Command property
 * that bundles the matching ...Command with text, description, icon and extra flags for the UI.
 * Element actions test the selection against a capability interface and hand the shared SDK to it,
 * mostly inside ElementAction. Guards look only at SelectedElement, while many actions run over
 * every item in SelectedElements. Window commands cover CSV log collection, the duplicate-address
 * dialog, About, closing, event clearing, event filtering and sorting, and saving options to
 * appsettings.json.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Newtonsoft.Json;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.Monitoring.Service.Interfaces;
using TallaRen.Vesta.Monitoring.Views;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.VestaSdk.Elements.State;

namespace TallaRen.Vesta.Monitoring.ViewModels
{
    internal sealed partial class MainWindowViewModel : ViewModelBase
    {
        #region Relay command

        [RelayCommand(CanExecute = nameof(CanCollectLogs))]
        void CollectLogs()
        {
            // Each call flips IsCollectLogs, so the same command both starts and stops collection.
            IsCollectLogs = !IsCollectLogs;
            var csvPath =
                $"{Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "AnalogSignalLogs.csv")}";
            // Nothing is written when collection was just switched off, or when the file already
            // exists, so an existing log is never given a second header.
            if (!IsCollectLogs || File.Exists(csvPath))
            {
                return;
            }
            // The writer opens in append mode with UTF-8 and is disposed when the method returns;
            // it only ever writes the CSV header here.
            using var records = new StreamWriter(csvPath, true, Encoding.UTF8);
            records.WriteLineAsync($"{Common.ResManager.CsvHeader}");
        }

        /// <summary>
        /// Log collection is offered only while monitoring is in the Run state.
        /// </summary>
        public bool CanCollectLogs => State == EMonitoringState.Run;

        [RelayCommand(CanExecute = nameof(CanTurnOn))]
        void TurnOn()
        {
            // Unlike TurnOff, this call is not wrapped in ElementAction and also gets the splash
            // screen service.
            if (SelectedElement is ITurnToggle turnToggle)
            {
                turnToggle.TurnOn(SDK, SplashScreenService);
            }
        }

        /// <summary>
        /// Enabled only when the selected element supports turning on and reports that it can do so
        /// now. Any other selection, including null, gives false.
        /// </summary>
        private bool CanTurnOn()
        {
            if(SelectedElement is ITurnToggle turnToggle)
            {
                return turnToggle.CanTurnOn();
            }

            return false;
        }

        [RelayCommand(CanExecute = nameof(CanTurnOff))]
        void TurnOff()
        {
            ElementAction(() =>
            {
                if (SelectedElement is ITurnToggle turnToggle)
                {
                    turnToggle.TurnOff(SDK);
                }
            });
        }

        private bool CanTurnOff()
        {
            if (SelectedElement is ITurnToggle turnToggle)
            {
                return turnToggle.CanTurnOff();
            }

            return false;
        }

        /// <summary>
        /// The button shows when the selection supports toggling and at least one direction is
        /// currently possible. For example, it stays hidden when CanTurnOn and CanTurnOff are both
        /// false.
        /// </summary>
        public bool VisibleTurnButton => SelectedElement is ITurnToggle && (CanTurnOn() || CanTurnOff());

        /// <summary>
        /// The text and glyph come from the HantEntry device type, but the action is the shared
        /// TurnOnCommand. So what gets switched on depends on SelectedElement, not on this entry.
        /// Each read builds a new Command instance.
        /// </summary>
        private Command StartTestEntryCommandElement => new Command(
            DeviceElement.GetTurnOnText(EPollerDeviceType.HantEntry),
            Common.ResManager.StartTestEntryDescription,
            DeviceElement.GetTurnOnGlyph(EPollerDeviceType.HantEntry), 
            TurnOnCommand,                                   
            [ECommandType.EnableTestExit]);

        /// <summary>
        /// Same as the entry version, but uses the HantExit device type's text and glyph.
        /// </summary>
        private Command StartTestExitCommandElement => new Command(
            DeviceElement.GetTurnOnText(EPollerDeviceType.HantExit),
            Common.ResManager.StartTestExitDescription,
            DeviceElement.GetTurnOnGlyph(EPollerDeviceType.HantExit), 
            TurnOnCommand,                                   
            [ECommandType.EnableTestEntry]);

        /// <summary>
        /// One stop entry serves both test kinds and is tagged with both entry and exit flags. It
        /// has an empty description.
        /// </summary>
        public Command StopTestCommandElement => new Command(
            Common.ResManager.StopTest,
            string.Empty,
            Common.UI.Icons.Command.StopTest,
            TurnOffCommand,
            [ECommandType.EnableTestEntry, ECommandType.EnableTestExit]);


        /// <summary>
        /// The guard checks only SelectedElement. The action then resets every selected item that
        /// implements IReset and skips those that don't.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanReset))]
        void Reset()
        {
            ElementAction(() =>
            {
                SelectedElements.ForEach(item =>
                {
                    if (item is IReset reset)
                    {
                        reset.Reset(SDK);
                    }
                });
            });
        }

        /// <summary>
        /// A multi-selection whose primary item lacks IReset disables the command, even if other
        /// selected items support it.
        /// </summary>
        public bool CanReset => SelectedElement is IReset;
        
        public Command ResetCommandElement => new Command(
            Common.ResManager.ResetCommand,
            Common.ResManager.ResetDescription,
            Common.UI.Icons.Command.Reset, 
            ResetCommand);
        
        [RelayCommand(CanExecute = nameof(CanResetAll))]
        void ResetAll()
        {
            // Resets through the SDK as a whole, without looking at the selection.
            SDK.ResetAll();
        }

        /// <summary>
        /// Enabled as soon as the element list holds at least one item.
        /// </summary>
        private bool CanResetAll() => Elements.Any();

        public Command ResetAllCommandElement => new Command(
            Common.ResManager.ResetAllCommand,
            Common.ResManager.ResetAllDescription,
            Common.UI.Icons.Command.ResetAll,
            ResetAllCommand);
        
        /// <summary>
        /// Asks every selected IDelayedStartToggle item to start delayed, while only the primary
        /// selection's CanDelayedStart decides whether the command is enabled.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanDelayedStart))]
        void DelayedStart()
        {
            ElementAction(() =>
            {
                SelectedElements.ForEach(item =>
                {
                    if (item is IDelayedStartToggle delayedStartToggle)
                    {
                        delayedStartToggle.DelayedStart(SDK);
                    }
                });
            });
        }
        
        /// <summary>
        /// Enabled only when the primary selection implements IDelayedStartToggle and its own check
        /// allows a delayed start.
        /// </summary>
        private bool CanDelayedStart => SelectedElement is IDelayedStartToggle delayedStartToggle && delayedStartToggle.CanDelayedStart();
        
        /// <summary>
        /// Mirrors DelayedStart, but calls SuspendLaunch on each selected IDelayedStartToggle item.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanSuspendLaunch))]
        void SuspendLaunch()
        {
            ElementAction(() =>
            {
                SelectedElements.ForEach(item =>
                {
                    if (item is IDelayedStartToggle delayedStartToggle)
                    {
                        delayedStartToggle.SuspendLaunch(SDK);
                    }
                });
            });
        }
        
        private bool CanSuspendLaunch => SelectedElement is IDelayedStartToggle delayedStartToggle && delayedStartToggle.CanSuspendLaunch();

        /// <summary>
        /// Both the delayed-start and suspend entries carry the EnableSuspendLaunch flag.
        /// </summary>
        public Command DelayedStartCommandElement => new Command(
            Common.ResManager.DelayedStartCommand,
            Common.ResManager.DelayedStartDescription,
            Common.UI.Icons.Command.DelayedStart,
            DelayedStartCommand,
            [ECommandType.EnableSuspendLaunch]);
        
        public Command SuspendLaunchCommandElement => new Command(
            Common.ResManager.SuspendLaunchCommand,
            Common.ResManager.DelayedStartDescription,
            Common.UI.Icons.Command.SuspendLaunch,
            SuspendLaunchCommand,
            [ECommandType.EnableSuspendLaunch]);


        /// <summary>
        /// Starts every selected IStartWithoutDelay item, gated by the primary selection's
        /// CanStartWithoutDelay.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanStartWithoutDelay))]
        void StartWithoutDelay()
        {
            ElementAction(() =>
            {
                SelectedElements.ForEach(item =>
                {
                    if (item is IStartWithoutDelay startWithoutDelay)
                    {
                        startWithoutDelay.StartWithoutDelay(SDK);
                    }
                });
            });
        }
        
        private bool CanStartWithoutDelay => SelectedElement is IStartWithoutDelay startWithoutDelay && startWithoutDelay.CanStartWithoutDelay();

        public Command StartWithoutDelayCommandElement => new( 
            Common.ResManager.StartWithoutDelayCommand,
            Common.ResManager.StartWithoutDelayDescription,
            Common.UI.Icons.Command.StartWithoutDelay,
            StartWithoutDelayCommand);
        
        /// <summary>
        /// Shows the splash screen while the SameAddressViewModel is built on a background thread,
        /// then opens the result as a modal dialog.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanCheckDuplicate))]
        async Task CheckDuplicate()
        {
            SplashScreenService.ShowSplashScreen();
            // The view model receives only the PanelElement items from Elements, copied into a
            // list, along with the manyPanelsOneAddress field.
            var dataContext = await Task.Run(() => new SameAddressViewModel(SDK, Elements.OfType<PanelElement>().ToList(), manyPanelsOneAddress));
            await ActionManager.ExecuteAndResult<SameAddressWindow>(EActionManager.ShowDialog, new SameAddressWindow
            {
                DataContext = dataContext
            });
            // The splash screen is hidden only after the dialog has been awaited, which means
            // after it closes.
            SplashScreenService.HideSplashScreen();
        }
        
        /// <summary>
        /// The duplicate check is available only while connected.
        /// </summary>
        private bool CanCheckDuplicate() => IsConnect;

        /// <summary>
        /// Turns off notifications for every selected IDisableNotification item. Enablement looks
        /// only at whether the primary selection implements the interface.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanDisableNotification))]
        void DisableNotification()
        {
            ElementAction(() =>
            {
                SelectedElements.ForEach(item =>
                {
                    if (item is IDisableNotification disableNotification)
                    {
                        disableNotification.DisableNotification(SDK);
                    }
                });
            });
        }
        
        private bool CanDisableNotification => SelectedElement is IDisableNotification;

        public Command DisableNotificationCommandElement => new Command(
            Common.ResManager.DisableNotificationCommand,
            Common.ResManager.DisableNotificationDescription,
            Common.UI.Icons.Command.DisableNotification,
            DisableNotificationCommand);

        /// <summary>
        /// Sends SetTime through the SDK for each selected ISetTime item and skips any that don't
        /// implement it.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanSetTime))]
        void SetTime()
        {
            ElementAction(() =>
            {
                SelectedElements.ForEach(item =>
                {
                    if (item is ISetTime setTime)
                    {
                        setTime.SetTime(SDK);
                    }
                });
            });
        }

        public bool CanSetTime => SelectedElement is ISetTime;

        public Command SetTimeCommandElement => new Command(
            Common.ResManager.SetTimeCommand,
            Common.ResManager.SetTimeDescription,
            Common.UI.Icons.Command.SetTime,
            SetTimeCommand);

        /// <summary>
        /// Acts on the single SelectedElement only, not the whole multi-selection, and gives it the
        /// splash screen service.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanGetVersion))]
        void GetVersion()
        {
            ElementAction(() =>
            {
                if (SelectedElement is IGetVersion getVersion)
                {
                    getVersion.GetVersion(SDK, SplashScreenService);
                }
            });
        }

        public bool CanGetVersion => SelectedElement is IGetVersion;

        /// <summary>
        /// The empty flag list means no extra command types. ECommandKind.Warning marks the entry's
        /// kind.
        /// </summary>
        public Command GetVersionCommandElement => new Command(
            Common.ResManager.GetVersionCommand,
            Common.ResManager.GetVersionDescription,
            Common.UI.Icons.Command.GetVersion,
            GetVersionCommand,
            [],
            ECommandKind.Warning);

        /// <summary>
        /// Like GetVersion, this reads the analog signal of the primary selection only.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanGetAnalogSignal))]
        void GetAnalogSignal()
        {
            ElementAction(() =>
            {
                if (SelectedElement is IGetAnalogSignal getAnalogSignal)
                {
                    getAnalogSignal.GetAnalogSignal(SDK, SplashScreenService);
                }
            });
        }

        public bool CanGetAnalogSignal => SelectedElement is IGetAnalogSignal;


        public Command GetAnalogSignalCommandElement => new Command(
            Common.ResManager.GetAnalogSignal,
            Common.ResManager.GetAnalogSignalDescription,
            Common.UI.Icons.Command.GetAnalogSignal,
            GetAnalogSignalCommand,
            [],
            ECommandKind.Warning);

        /// <summary>
        /// Starts the fire zone on every selected IStartFireZone item. The primary selection's
        /// CanStartFireZone decides whether the command is enabled.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanStartFireZone))]
        void StartFireZone()
        {
            ElementAction(() =>
            {
                SelectedElements.ForEach(item =>
                {
                    if (item is IStartFireZone startFireZone)
                    {
                        startFireZone.StartFireZone(SDK);
                    }
                });
            });
        }
        
        public bool CanStartFireZone => SelectedElement is IStartFireZone startFireZone && startFireZone.CanStartFireZone();

        public Command StartFireZoneCommandElement => new Command(
            Common.ResManager.StartFireZoneCommand,
            Common.ResManager.StartFireZoneDescription,
            Common.UI.Icons.Command.StartFireZone,
            StartFireZoneCommand);
        
        /// <summary>
        /// Closes the main window only under a classic desktop lifetime. With any other lifetime
        /// the null-conditional chain makes this a no-op.
        /// </summary>
        [RelayCommand]
        private void Exit()
        {
            (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow?.Close();
        }

        /// <summary>
        /// Fills the About dialog with resource strings and the executing assembly's version, then
        /// awaits it as a modal dialog.
        /// </summary>
        [RelayCommand]
        private async Task About()
        {
            AboutViewModel dataContext = new(Common.ResManager.Poller, Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                Common.ResManager.Company, Common.ResManager.CompanyEmail, Common.ResManager.CompanyWeb, Common.ResManager.CompanyPhone);
            
            await ActionManager.ExecuteAndResult<AboutWindow>(EActionManager.ShowDialog, new AboutWindow
            {
                DataContext = dataContext
            });
        }

        /// <summary>
        /// Reads any existing settings first, so fields not set here keep their saved values. A
        /// missing file or a null deserialization result falls back to a new Option.
        /// </summary>
        [RelayCommand]
        private void WindowClosing()
        {
            string settingsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
            var options = new Option();

            if (File.Exists(settingsPath))
            {
                options = JsonConvert.DeserializeObject<Option>(File.ReadAllText(settingsPath)) ?? new Option();
            }

            // Any variant other than Dark, including Default, is stored as "Light".
            options.Theme = SelectedThemeVariant == ThemeVariant.Dark ? "Dark" : "Light";
            options.ShouldCollectDeviceTypesAutomatically = getElementsTypesOnConnection;
            options.ShouldCollectDeviceNamesAutomatically = getElementsNamesOnConnection;
            
            string jsonSerializeObj = JsonConvert.SerializeObject(options, Formatting.Indented);
            // Overwrites the whole file with the merged options as indented JSON.
            File.WriteAllText(settingsPath, jsonSerializeObj);
        }

        /// <summary>
        /// Clears both the live and archive event lists and drops both selections, so no selection
        /// keeps pointing at a removed event.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanClearEvents))]
        private void ClearEvents()
        {
            Events.Clear();
            ArchiveEvents.Clear();
            SelectedEvent = null;
            SelectedArchiveEvent = null;
        }
        /// <summary>
        /// Enabled while either list holds at least one event.
        /// </summary>
        private  bool CanClearEvents() => Events.Any() || ArchiveEvents.Any();

        [RelayCommand]
        private void OnCustomNodeFilter(TreeListCustomNodeFilterEventArgs e)
        {
            // Nodes that don't hold an Event keep whatever visibility the tree list already gave
            // them.
            if (e.Node.Content is not Event eventMessage) return;

            // Each message type is tied to its own Show flag. The result is ANDed with e.Visible,
            // so this filter can only hide nodes, never reveal ones another filter hid. For
            // example, an Alarm with ShowError false is hidden, and unknown types are always
            // hidden.
            e.Visible = eventMessage.Type switch
            {
                EMessageType.Info => ShowInfo,
                EMessageType.Alarm => ShowError,
                EMessageType.Defect => ShowWarning,
                EMessageType.Command => ShowCommand,
                _ => false
            } && e.Visible;
        }

        /// <summary>
        /// Static because it only reads the event arguments.
        /// </summary>
        [RelayCommand]
        private static void OnCustomColumnSort(TreeListCustomColumnSortEventArgs e)
        {
            // Only pairs where both nodes hold an Event are ordered. Otherwise e.Result is left as
            // it was.
            if (e?.Node1?.Content is Event event1 && e.Node2?.Content is Event event2)
            {
                // Orders by event Number and never returns 0. Numbers 5 and 3 give 1, 3 and 5 give
                // -1, and equal numbers give 1.
                e.Result = event1.Number >= event2.Number ? 1 : -1;
            }
        }
        #endregion
    }
}
