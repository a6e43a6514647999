/*
 * Monitors a device over Modbus through a serial port and lets the operator send commands for the
 * selected register. The constructor builds one Register per SDK register and restores the theme.
 * Connect opens a ModbusSDK and starts a background Loop that polls address and state values every
 * two seconds and posts them to the UI thread, where MonitoringStatus turns them into a colour and
 * a text. Each SDK command is gated by IsConnect, the selected register's Type and the low six
 * bits of its ReadValue. Disconnect cancels the loop and clears the registers, and WindowClosing
 * saves the theme to appsettings.json.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.ModbusMonitoring.Models;
using TallaRen.Vesta.ModbusMonitoring.Views;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.Monitoring.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Icons;
using ModbusProtocol;
using Newtonsoft.Json;
using CommandIcon = TallaRen.Vesta.Common.UI.Icons.Command;

namespace TallaRen.Vesta.ModbusMonitoring.ViewModels;

internal sealed partial class MainViewModel : ViewModelBase
{
    /// <summary>
    /// MonitoringStatus returns white when not connected, yellow while values are still missing,
    /// and green once every register with a non-zero WriteValue also reads non-zero.
    /// </summary>
    private static readonly SolidColorBrush NoConnectStatus = new(Color.FromRgb(255, 255, 255));
    private static readonly SolidColorBrush InitConnectStatus = new(Color.FromRgb(255, 255, 0));
    private static readonly SolidColorBrush ConnectStatus = new(Color.FromRgb(0, 255, 0));

    /// <summary>
    /// State codes compared against ReadValue masked to its low six bits (ReadValue &amp; 0b111111)
    /// in the CanExecute methods below.
    /// </summary>
    private const int ZoneAutoOff = 1;
    private const int ZoneLaunchAutoOff = 5;
    private const int ZoneDelayLaunch = 6;
    private const int ZoneBlocked = 10;
    private const int DeviceBlocked = 12;

    /// <summary>
    /// Belongs to the current polling loop; Connect replaces it, and both Connect and Disconnect
    /// cancel the previous one first.
    /// </summary>
    private CancellationTokenSource? cancelTokenSource;

    /// <summary>
    /// Null until the first Connect, and only disposed, not nulled, by Disconnect; the commands
    /// dereference it with ! and rely on their CanExecute, which requires IsConnect, to keep them
    /// from running before a connection.
    /// </summary>
    private ModbusSDK? modbusSdk;

    /// <summary>
    /// Changing the selection re-queries every command whose CanExecute reads the selected
    /// register.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(DisableSmokeCommand))]
    [NotifyCanExecuteChangedFor(nameof(DisablingAlertsCommand))]
    [NotifyCanExecuteChangedFor(nameof(ResetCommand))]
    [NotifyCanExecuteChangedFor(nameof(AutoOnCommand))]
    [NotifyCanExecuteChangedFor(nameof(AutoOffCommand))]
    [NotifyCanExecuteChangedFor(nameof(DelayedStartCommand))]
    [NotifyCanExecuteChangedFor(nameof(SuspendLaunchCommand))]
    [NotifyCanExecuteChangedFor(nameof(StartWithoutDelayCommand))]
    [NotifyCanExecuteChangedFor(nameof(BlockCommand))]
    [NotifyCanExecuteChangedFor(nameof(UnblockCommand))]
    private Register selectedRegister;

    /// <summary>
    /// Every command that calls the SDK is gated on this flag, directly or through IsPanel, IsZone
    /// and IsZoneOrDevice, so each one is re-queried when it flips.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RefreshCommand))]
    [NotifyCanExecuteChangedFor(nameof(ResetAllCommand))]
    [NotifyCanExecuteChangedFor(nameof(DisableSmokeCommand))]
    [NotifyCanExecuteChangedFor(nameof(DisablingAlertsCommand))]
    [NotifyCanExecuteChangedFor(nameof(ResetCommand))]
    [NotifyCanExecuteChangedFor(nameof(AutoOnCommand))]
    [NotifyCanExecuteChangedFor(nameof(AutoOffCommand))]
    [NotifyCanExecuteChangedFor(nameof(DelayedStartCommand))]
    [NotifyCanExecuteChangedFor(nameof(SuspendLaunchCommand))]
    [NotifyCanExecuteChangedFor(nameof(StartWithoutDelayCommand))]
    [NotifyCanExecuteChangedFor(nameof(BlockCommand))]
    [NotifyCanExecuteChangedFor(nameof(UnblockCommand))]
    private bool isConnect;

    /// <summary>
    /// CanConnect only requires a non-empty port name.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ConnectCommand))]
    private string comPort;

    /// <summary>
    /// Written only as a side effect of reading MonitoringStatus, so the text changes whenever the
    /// UI re-reads the brush.
    /// </summary>
    [ObservableProperty]
    private string monitoringStatusText;

    [ObservableProperty]
    private bool isShowRegisterValue;

    [ObservableProperty]
    private ThemeVariant selectedThemeVariant;

    [ObservableProperty]
    private List<ThemeVariantInfo> themeVariants;

    [ObservableProperty]
    private ObservableCollection<Register> registers;

    /// <summary>
    /// The backing fields are set first so the non-nullable state is valid before any generated
    /// setter runs its change hooks.
    /// </summary>
    public MainViewModel(Option option)
    {
        comPort = string.Empty;

        monitoringStatusText = string.Empty;

        selectedThemeVariant = ThemeVariant.Light;
        themeVariants = new List<ThemeVariantInfo>
        {
            new("Light", ThemeVariant.Light, ResManager.LightThemeToolTip, Basic.Day),
            new("Dark", ThemeVariant.Dark, ResManager.DarkThemeToolTip, Basic.Night),
        };
        // Registers are numbered from 1 to ModbusSDK.RegisterCount; Loop matches polled keys
        // against Number, so keys outside that range are dropped.
        registers = new ObservableCollection<Register>(Enumerable.Range(1, ModbusSDK.RegisterCount)
            .Select(item => new Register(item)));

        ConnectionSetting = new ConnectionSetting();
        ComPorts = new ObservableCollection<string>(ModbusSDK.GetPortNames().ToList());
        // Assigned through the property so OnSelectedRegisterChanged subscribes to the first
        // register; First throws if RegisterCount is zero.
        SelectedRegister = Registers.First();

        // The field already holds Light, so the setter's change hook, which applies the theme to
        // the application, fires only when the option names Dark.
        SelectedThemeVariant = option.Theme == "Dark" ? ThemeVariant.Dark : ThemeVariant.Light;
    }

    public ConnectionSetting ConnectionSetting { get; }

    public static string Title => $"{ResManager.PollerModbus} - {Assembly.GetExecutingAssembly().GetName().Version}";

    /// <summary>
    /// Every element property builds a new Command on each read, so this sequence is rebuilt on
    /// every access; it feeds both the CanExecute refresh and the commands description dialog.
    /// </summary>
    private IEnumerable<Command> Commands => [UnblockCommandElement,
        BlockCommandElement,
        AutoOnCommandElement,
        AutoOffCommandElement,
        ResetAllCommandElement,
        ResetCommandElement,
        DisableNotificationCommandElement,
        DisableSmokeCommandElement,
        DelayedStartCommandElement,
        StartWithoutDelayCommandElement,
        SuspendLaunchCommandElement];

    /// <summary>
    /// Evaluated only when PropertyChanged is raised for it, by Loop after each poll and by
    /// Disconnect. Example: when connected, registers written 0 are ignored, and one register
    /// written 5 that still reads 0 gives yellow and InitState. If every register is written 0, the
    /// result is also yellow.
    /// </summary>
    public SolidColorBrush MonitoringStatus
    {
        get
        {
            if (IsConnect)
            {
                if (Registers.All(item => item.WriteValue == 0))
                {
                    MonitoringStatusText = ResManager.InitState;
                    return InitConnectStatus;
                }

                if (Registers.Where(item => item.WriteValue != 0).Any(item => item.ReadValue == 0))
                {
                    MonitoringStatusText = ResManager.InitState;
                    return InitConnectStatus;
                }

                MonitoringStatusText = ResManager.OkZoneState;
                return ConnectStatus;
            }

            MonitoringStatusText = ResManager.NotConnectState;
            return NoConnectStatus;
        }
    }

    public ObservableCollection<string> ComPorts { get; }

    public Command ResetAllCommandElement => new(ResManager.ResetAllCommand,
        ResManager.ResetAllDescription,
        CommandIcon.ResetAll, ResetAllCommand,
        []);

    public Command DisableSmokeCommandElement => new(ResManager.DisableSmokeCommand,
        ResManager.DisableSmokeDescription,
        CommandIcon.DisableSmoke, DisableSmokeCommand,
        []);

    public Command DisableNotificationCommandElement => new(ResManager.DisableNotificationCommand,
        ResManager.DisableNotificationDescription,
        CommandIcon.DisableNotification, DisablingAlertsCommand,
        []);

    public Command ResetCommandElement => new(ResManager.ResetCommand,
        ResManager.ResetDescription,
        CommandIcon.Reset, ResetCommand,
        []);

    public Command AutoOffCommandElement => new(ResManager.AutoOffCommand,
            ResManager.AutoOffDescription,
            CommandIcon.AutoOff, AutoOffCommand,
            [ECommandType.IsZone]);

    public Command AutoOnCommandElement => new(ResManager.AutoOnCommand,
            ResManager.AutoOffDescription,
            CommandIcon.AutoOn, AutoOnCommand,
            [ECommandType.IsZone]);

    public Command DelayedStartCommandElement => new(ResManager.DelayedStartCommand,
            ResManager.DelayedStartDescription,
            CommandIcon.DelayedStart, DelayedStartCommand,
            [ECommandType.IsLaunchZone]);

    public Command SuspendLaunchCommandElement => new(ResManager.SuspendLaunchCommand,
            ResManager.DelayedStartDescription,
            CommandIcon.SuspendLaunch, SuspendLaunchCommand,
            [ECommandType.IsLaunchZone]);

    public Command StartWithoutDelayCommandElement => new(ResManager.StartWithoutDelayCommand,
        ResManager.StartWithoutDelayDescription,
        CommandIcon.StartWithoutDelay, StartWithoutDelayCommand,
        []);

    public Command BlockCommandElement => new(ResManager.BlockCommand,
            ResManager.BlockDescription,
            CommandIcon.Block, BlockCommand,
            [ECommandType.IsZoneOrDevice]);

    public Command UnblockCommandElement => new(ResManager.UnblockCommand,
            ResManager.BlockDescription,
            CommandIcon.Unblock, UnblockCommand,
            [ECommandType.IsZoneOrDevice]);

    /// <summary>
    /// The commands' CanExecute also read the selected register's type and state, which edits and
    /// each poll change, so the buttons re-evaluate on those changes too.
    /// </summary>
    partial void OnSelectedRegisterChanged(Register? oldValue, Register newValue)
    {
        // The old value is null on the first assignment from the constructor; unsubscribing stops
        // a previously selected register from triggering refreshes.
        if (oldValue != null)
        {
            oldValue.PropertyChanged -= OnSelectedRegisterPropertyChanged;
        }

        newValue.PropertyChanged += OnSelectedRegisterPropertyChanged;
    }

    private void OnSelectedRegisterPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Every property change of the selected register, including each polled ReadValue,
        // notifies all eleven commands in Commands; the cast requires each CommandExecute to be an
        // IRelayCommand.
        Commands.ForEachM(item => ((IRelayCommand)item.CommandExecute).NotifyCanExecuteChanged());
    }

    partial void OnSelectedThemeVariantChanged(ThemeVariant value)
    {
        // Applies the variant to the whole application, not just this window.
        Application.Current!.RequestedThemeVariant = value;
    }

    [RelayCommand(CanExecute = nameof(IsConnect))]
    private void ResetAll()
    {
        modbusSdk!.ResetAll();
    }

    [RelayCommand(CanExecute = nameof(IsZoneOrDevice))]
    private void Reset()
    {
        // GetValueOrDefault sends 0 when PanelAddress or Address is null; Panel and NotDefined do
        // nothing, and an enum value outside these cases throws.
        switch (SelectedRegister!.Type)
        {
            case ERegisterType.Zone:
                modbusSdk!.ResetAlarmZone(SelectedRegister.PanelAddress.GetValueOrDefault(),
                    SelectedRegister.Address.GetValueOrDefault());
                return;
            case ERegisterType.Device:
                modbusSdk!.ResetDevice(SelectedRegister.PanelAddress.GetValueOrDefault(),
                    SelectedRegister.Address.GetValueOrDefault());
                return;
            case ERegisterType.NotDefined:
            case ERegisterType.Panel:
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    [RelayCommand(CanExecute = nameof(CanAutoOn))]
    private void AutoOn()
    {
        modbusSdk!.AutoOnZone(SelectedRegister!.PanelAddress.GetValueOrDefault(), SelectedRegister.Address.GetValueOrDefault());
    }

    private bool CanAutoOn()
    {
        // Only the low six bits count. Example: ReadValue 65 & 0b111111 = 1 = ZoneAutoOff, so
        // AutoOn is enabled for that zone.
        return IsZone() && (SelectedRegister!.ReadValue & 0b111111) is ZoneAutoOff or ZoneLaunchAutoOff;
    }

    [RelayCommand(CanExecute = nameof(CanAutoOff))]
    private void AutoOff()
    {
        modbusSdk!.AutoOffZone(SelectedRegister!.PanelAddress.GetValueOrDefault(), SelectedRegister.Address.GetValueOrDefault());
    }

    private bool CanAutoOff()
    {
        // The exact complement of CanAutoOn for zones, so for a connected zone exactly one of
        // AutoOn and AutoOff is enabled.
        return IsZone() && (SelectedRegister!.ReadValue & 0b111111) is not (ZoneAutoOff or ZoneLaunchAutoOff);
    }

    [RelayCommand(CanExecute = nameof(IsZone))]
    private void DelayedStart()
    {
        modbusSdk!.DelayedStartZone(SelectedRegister!.PanelAddress.GetValueOrDefault(), SelectedRegister.Address.GetValueOrDefault());
    }

    [RelayCommand(CanExecute = nameof(IsZone))]
    private void StartWithoutDelay()
    {
        modbusSdk!.StartWithoutDelayZone(SelectedRegister!.PanelAddress.GetValueOrDefault(), SelectedRegister.Address.GetValueOrDefault());
    }

    [RelayCommand(CanExecute = nameof(CanSuspendLaunch))]
    private void SuspendLaunch()
    {
        modbusSdk!.SuspendLaunchZone(SelectedRegister!.PanelAddress.GetValueOrDefault(), SelectedRegister.Address.GetValueOrDefault());
    }

    private bool CanSuspendLaunch()
    {
        // Enabled only while the masked state equals ZoneDelayLaunch.
        return IsZone() && (SelectedRegister!.ReadValue & 0b111111) is ZoneDelayLaunch;
    }

    [RelayCommand(CanExecute = nameof(CanBlock))]
    private void Block()
    {
        switch (SelectedRegister!.Type)
        {
            case ERegisterType.Zone:
                modbusSdk!.BlockZone(SelectedRegister.PanelAddress.GetValueOrDefault(),
                    SelectedRegister.Address.GetValueOrDefault());
                return;
            case ERegisterType.Device:
                modbusSdk!.BlockDevice(SelectedRegister.PanelAddress.GetValueOrDefault(),
                    SelectedRegister.Address.GetValueOrDefault());
                return;
            case ERegisterType.NotDefined:
            case ERegisterType.Panel:
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Zones and devices use different blocked codes. Example: a device with ReadValue 76 masks to
    /// 12 = DeviceBlocked, so Block is disabled and Unblock is enabled.
    /// </summary>
    private bool CanBlock()
    {
        if (!IsZoneOrDevice())
        {
            return false;
        }

        if (SelectedRegister!.Type is ERegisterType.Zone)
        {
            return (SelectedRegister.ReadValue & 0b111111) != ZoneBlocked;
        }

        return (SelectedRegister.ReadValue & 0b111111) != DeviceBlocked;
    }

    [RelayCommand(CanExecute = nameof(CanUnblock))]
    private void Unblock()
    {
        switch (SelectedRegister!.Type)
        {
            case ERegisterType.Zone:
                modbusSdk!.UnblockZone(SelectedRegister.PanelAddress.GetValueOrDefault(),
                    SelectedRegister.Address.GetValueOrDefault());
                return;
            case ERegisterType.Device:
                modbusSdk!.UnblockDevice(SelectedRegister.PanelAddress.GetValueOrDefault(),
                    SelectedRegister.Address.GetValueOrDefault());
                return;
            case ERegisterType.NotDefined:
            case ERegisterType.Panel:
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Mirrors CanBlock, so for a connected zone or device exactly one of Block and Unblock is
    /// enabled.
    /// </summary>
    private bool CanUnblock()
    {
        if (!IsZoneOrDevice())
        {
            return false;
        }

        if (SelectedRegister!.Type is ERegisterType.Zone)
        {
            return (SelectedRegister.ReadValue & 0b111111) == ZoneBlocked;
        }

        return (SelectedRegister.ReadValue & 0b111111) == DeviceBlocked;
    }

    [RelayCommand(CanExecute = nameof(IsPanel))]
    private void DisablingAlerts()
    {
        modbusSdk!.DisableNotification();
    }

    [RelayCommand(CanExecute = nameof(IsPanel))]
    private static void DisableSmoke()
    {
    }

    private bool IsPanel()
    {
        // The null-conditional makes the type pattern fail when nothing is selected.
        return IsConnect && SelectedRegister?.Type is ERegisterType.Panel;
    }

    private bool IsZone()
    {
        return IsConnect && SelectedRegister?.Type is ERegisterType.Zone;
    }

    private bool IsZoneOrDevice()
    {
        // The or belongs to the pattern, so this is IsConnect and (Type is Zone or Device).
        return IsConnect && SelectedRegister?.Type is ERegisterType.Zone or ERegisterType.Device;
    }

    [RelayCommand]
    private void WindowClosing()
    {
        // Reads the existing file first so that only Theme is overwritten and the other settings
        // survive; a missing file, or JSON that deserializes to null, starts from a default
        // Option.
        var optionsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");

        var option = new Option();
        if (File.Exists(optionsPath))
        {
            option = JsonConvert.DeserializeObject<Option>(File.ReadAllText(optionsPath)) ?? new Option();
        }

        option.Theme = SelectedThemeVariant == ThemeVariant.Dark ? "Dark" : "Light";

        var json = JsonConvert.SerializeObject(option, Formatting.Indented);

        File.WriteAllText(optionsPath, json);
    }

    [RelayCommand]
    private async Task About()
    {
        var aboutViewModel = new AboutViewModel(ResManager.PollerModbus,
            Assembly.GetExecutingAssembly().GetName().Version!.ToString(),
            ResManager.Company,
            ResManager.CompanyEmail,
            ResManager.CompanyWeb,
            ResManager.CompanyPhone);

        // Awaits the dialog's result through ActionManager, showing it as a dialog.
        await ActionManager.ExecuteAndResult(EActionManager.ShowDialog,
            new AboutWindow { DataContext = aboutViewModel });
    }

    [RelayCommand]
    private void ShowRegister()
    {
        IsShowRegisterValue = true;
    }

    [RelayCommand]
    private void HideRegister()
    {
        IsShowRegisterValue = false;
    }

    [RelayCommand]
    private void Exit(Window window)
    {
        window.Close();
    }

    [RelayCommand]
    private async Task SystemsStates()
    {
        var systemsStatesViewModel = new SystemsStatesViewModel();

        await ActionManager.ExecuteAndResult(EActionManager.ShowDialog,
            new SystemsStatesWindow { DataContext = systemsStatesViewModel });
    }

    [RelayCommand]
    private async Task OnCommandsDescription()
    {
        CommandsDescriptionViewModel commandsDescriptionViewModel = new(Commands);

        await ActionManager.ExecuteAndResult(EActionManager.ShowDialog,
            new CommandsDescriptionWindow { DataContext = commandsDescriptionViewModel });
    }

    [RelayCommand]
    private void UpdateComports()
    {
        // Clears and refills the existing collection rather than replacing it, because ComPorts
        // has no setter and the view stays bound to this instance.
        ComPorts.Clear();
        ComPorts.AddRange(ModbusSDK.GetPortNames().ToList());
    }

    [RelayCommand(CanExecute = nameof(IsConnect))]
    private void Refresh()
    {
        // CalcValue runs first on the selected register; WriteNumber, WriteValue and Number are
        // read from it afterwards and passed to WriteAddress.
        SelectedRegister!.CalcValue();

        modbusSdk!.WriteAddress(SelectedRegister.WriteNumber, SelectedRegister.WriteValue, SelectedRegister.Number);
    }

    [RelayCommand]
    private void Disconnect()
    {
        // Cancelling makes both waits in Loop return true, so the loop exits at its next wait.
        cancelTokenSource?.Cancel();
        modbusSdk?.Dispose();

        Registers.ForEachM(item => { item.Clear(); });
        IsConnect = false;
        // MonitoringStatus is a computed property with no backing field, so the change must be
        // raised by hand to show the disconnected state.
        OnPropertyChanged(nameof(MonitoringStatus));
    }

    [RelayCommand(CanExecute = nameof(CanConnect))]
    private void Connect()
    {
        // Reconnecting tears down any previous loop and SDK before the new ones are created, so
        // only one loop polls at a time.
        cancelTokenSource?.Cancel();
        modbusSdk?.Dispose();
        modbusSdk = new ModbusSDK(ComPort,
            ConnectionSetting.BaudRateInt,
            ConnectionSetting.Parity,
            Convert.ToInt32(ConnectionSetting.SlaveAddress));

        cancelTokenSource = new CancellationTokenSource();
        var token = cancelTokenSource.Token;
        // Fire-and-forget: Loop catches its own exceptions and ends only through the token.
        _ = Task.Run(() => Loop(token));
        // The loop's first wait lasts one second and the inner wait two more, so the first values
        // arrive about three seconds after Connect.
        IsConnect = true;
    }

    private bool CanConnect()
    {
        return !string.IsNullOrEmpty(ComPort);
    }

    /// <summary>
    /// The outer loop waits one second per pass and the inner loop polls every two seconds; WaitOne
    /// returns true once the token is cancelled, which ends both loops.
    /// </summary>
    private void Loop(CancellationToken token)
    {
        while (!token.WaitHandle.WaitOne(1000))
        {
            // Any exception thrown by the SDK or the loop body is swallowed here. Control goes
            // back to the outer loop, which waits a second, clears all registers and resumes
            // polling, so a failed poll leaves the registers blank until the next successful one.
            try
            {
                // Posted rather than run directly because Registers and its items are bound to the
                // UI and must change on the UI thread.
                Dispatcher.UIThread.Post(() => { Registers.ForEachM(item => { item.Clear(); }); });

                while (!token.WaitHandle.WaitOne(2000))
                {
                    // The SDK read runs on this background thread; only the copy into Registers is
                    // posted to the UI thread.
                    var addressRegisters = modbusSdk!.GetAddressRegisters();
                    Dispatcher.UIThread.Post(() =>
                    {
                        addressRegisters.ForEachM(item =>
                        {
                            // Keys are matched to Register.Number; a key with no matching register
                            // is skipped.
                            var register = Registers.FirstOrDefault(it => it.Number == item.Key);
                            if (register == null)
                            {
                                return;
                            }

                            register.WriteValue = item.Value;
                        });
                    });

                    // State values are read after address values, and each batch is posted
                    // separately.
                    var stateRegisters = modbusSdk.GetStateRegisters();
                    Dispatcher.UIThread.Post(() =>
                    {
                        stateRegisters.ForEachM(item =>
                        {
                            var register = Registers.FirstOrDefault(it => it.Number == item.Key);
                            if (register == null)
                            {
                                return;
                            }

                            register.ReadValue = item.Value;
                        });
                    });

                    // Queued after both updates of this poll, so the status is computed from this
                    // poll's write and read values.
                    Dispatcher.UIThread.Post(() => { OnPropertyChanged(nameof(MonitoringStatus)); });
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
