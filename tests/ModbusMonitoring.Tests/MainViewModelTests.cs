/*
 * Headless tests of the monitoring app's main view model and of register decoding. TestApp starts
 * the app's own App type on Avalonia's headless platform. MainViewModelTests shares a StandIn
 * fixture whose PtyPath reaches the view model through the MODBUS_PORTS environment variable.
 * Connected picks that port, connects, and waits for the first poll; Until pumps the UI dispatcher
 * while waiting so jobs posted by polling can run. RegisterTests checks how a register splits its
 * write value into type, panel and address, and how it turns its read value into state text.
 */
using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Newtonsoft.Json;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.ModbusMonitoring.Models;
using TallaRen.Vesta.ModbusMonitoring.ViewModels;
using TallaRen.Vesta.ModbusMonitoring.Views;
using TallaRen.Vesta.Monitoring.Views;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(ModbusMonitoring.Tests.TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace ModbusMonitoring.Tests;

public static class TestApp
{
    /// <summary>
    /// The assembly attribute names this class, and the headless test runner builds the application
    /// from this method.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TallaRen.Vesta.ModbusMonitoring.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

/// <summary>The jobs of the main window's view model against the stand-in, on the headless UI thread.</summary>
public sealed class MainViewModelTests : IClassFixture<StandIn>
{
    private readonly StandIn standIn;

    public MainViewModelTests(StandIn standIn) => this.standIn = standIn;

    /// <summary>
    /// Checks the condition every 20 ms, running pending UI jobs between checks, and fails with
    /// "timed out" once the deadline passes (15 seconds by default).
    /// </summary>
    private static void Until(Func<bool> condition, int milliseconds = 15000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(20);
        }
    }

    /// <summary>A view model connected to the stand-in's port, picked from the port list, after one poll.</summary>
    private MainViewModel Connected()
    {
        // Set before the port list is refreshed; ComPorts must then hold exactly this path, or
        // Single fails.
        Environment.SetEnvironmentVariable("MODBUS_PORTS", standIn.PtyPath);
        var vm = new MainViewModel(new Option());
        vm.UpdateComportsCommand.Execute(null);
        vm.ComPort = vm.ComPorts.Single(port => port == standIn.PtyPath);
        vm.ConnectCommand.Execute(null);
        // Register 0 reading 0x8000 marks the first completed poll; RegisterTests shows that value
        // decodes as OK for a panel.
        Until(() => vm.Registers[0].ReadValue == 0x8000);
        return vm;
    }

    [AvaloniaFact]
    public void Connect_FillsTheGrid_DisconnectClearsIt()
    {
        var vm = Connected();

        Assert.Equal(ERegisterType.ControlPanel, vm.Registers[0].Type);
        Assert.Equal(ResManager.OkState, vm.Registers[0].State);
        // Indices here are zero-based, one less than the slave register numbers in ModbusSdkTests:
        // index 1 is zone 1 of panel 1 and index 5 is Pi address 3 of panel 1.
        Assert.Equal((ERegisterType.Zone, 1, 1), (vm.Registers[1].Type, vm.Registers[1].PanelAddress.Value, vm.Registers[1].Address.Value));
        Assert.Equal(ResManager.OkZoneState, vm.Registers[1].State);
        Assert.Equal((ERegisterType.Pi, 1, 3), (vm.Registers[5].Type, vm.Registers[5].PanelAddress.Value, vm.Registers[5].Address.Value));
        Assert.Equal(ResManager.OkState, vm.Registers[5].State);
        Until(() => vm.MonitoringStatus.Color == Color.FromRgb(0, 255, 0));

        vm.DisconnectCommand.Execute(null);
        Assert.False(vm.IsConnect);
        // Disconnect resets both values of every register to zero.
        Assert.All(vm.Registers, register => Assert.Equal((0, 0), (register.WriteValue, register.ReadValue)));
    }

    [AvaloniaFact]
    public void EditedRegister_IsWrittenAndPolledBack()
    {
        var vm = Connected();
        // The last register is changed to watch zone 2 of panel 2.
        vm.SelectedRegister = vm.Registers[^1];
        vm.SelectedRegister.Type = ERegisterType.Zone;
        vm.SelectedRegister.PanelAddress = 2;
        vm.SelectedRegister.Address = 2;
        // The edited register encodes as 0x8000 | 2 << 8 | 2 = 0x8202, the WriteValue asserted
        // below, and the next poll reads it back.
        vm.RefreshCommand.Execute(null);

        // 32 is the value a zone reads at rest, as after ResetAll in ModbusSdkTests.
        Until(() => vm.Registers[^1].ReadValue == 32);
        Assert.Equal(0x8202, vm.Registers[^1].WriteValue);
        Assert.Equal(ResManager.OkZoneState, vm.Registers[^1].State);
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public void BlockAndUnblock_ReachTheSlave()
    {
        var vm = Connected();
        // Index 2 is slave register 3, a zone of panel 1.
        var zone = vm.Registers[2];
        vm.SelectedRegister = zone;
        // Unblock is disabled while the zone is not blocked.
        Assert.False(vm.UnblockCommand.CanExecute(null));
        var unblockChanged = false;
        vm.UnblockCommand.CanExecuteChanged += (_, _) => unblockChanged = true;
        vm.BlockCommand.Execute(null);

        // 10 is the blocked-zone state code, the same code the slave gives after BlockZone in
        // ModbusSdkTests.
        Until(() => zone.ReadValue == 10);
        Assert.True(zone.IsBlocked);
        Assert.Equal(ResManager.BlockZoneState, zone.State);
        // The Unblock button re-evaluates when a poll changes the selected register's state.
        Assert.True(unblockChanged && vm.UnblockCommand.CanExecute(null));
        vm.UnblockCommand.Execute(null);
        Until(() => zone.ReadValue == 32);
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public void AutoOff_ReachesTheSlave()
    {
        var vm = Connected();
        var zone = vm.Registers[2];
        vm.SelectedRegister = zone;
        // AutoOn is disabled until the zone is in auto-off.
        Assert.False(vm.AutoOnCommand.CanExecute(null));
        vm.AutoOffCommand.Execute(null);

        // 1 is the auto-off state code.
        Until(() => zone.ReadValue == 1);
        Assert.True(zone.IsAutoOff);
        Assert.Equal(ResManager.AutoOffState, zone.State);
        Assert.True(vm.AutoOnCommand.CanExecute(null));
        // Reset, not AutoOn, is what brings the zone back to 32 here.
        vm.ResetCommand.Execute(null);
        Until(() => zone.ReadValue == 32);
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public void About_OpensThroughTheMainWindowsDialog()
    {
        // No connection is needed; only the command and the window's dialog are exercised.
        var vm = new MainViewModel(new Option());
        var window = new MainWindow { DataContext = vm };
        window.Show();

        vm.AboutCommand.Execute(null);
        // The about dialog shows up among the main window's owned windows; the wait is limited to
        // 3 seconds.
        Until(() => window.OwnedWindows.OfType<AboutWindow>().Any(), 3000);
        window.OwnedWindows.Single().Close();
        window.Close();
    }

    [AvaloniaFact]
    public void Theme_IsAppliedAndSavedOnClose()
    {
        var vm = new MainViewModel(new Option());
        // Setting the view model's theme changes the application's requested theme immediately.
        vm.SelectedThemeVariant = ThemeVariant.Dark;
        Assert.Equal(ThemeVariant.Dark, Application.Current!.RequestedThemeVariant);

        // The closing command writes the options to appsettings.json in the test binaries' folder,
        // which is read back below.
        vm.WindowClosingCommand.Execute(null);
        var saved = JsonConvert.DeserializeObject<Option>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "appsettings.json")))!;
        Assert.Equal("Dark", saved.Theme);
        // A new view model built from the saved options restores the Dark theme.
        Assert.Equal(ThemeVariant.Dark, new MainViewModel(saved).SelectedThemeVariant);
    }
}

/// <summary>How a register reads its element from the write value and its state from the read value.</summary>
public sealed class RegisterTests
{
    /// <summary>
    /// Panel is the high byte and address the low byte: 257 = 0x0101 is Pi 1/1, 16383 = 0x3FFF is
    /// Pi 63/255, and 33025 = 0x8101 is zone 1/1. Values 1 to 63 are control panels. A zero address
    /// (256 = 0x0100, 33024 = 0x8100), 64, 0x4000 and 0xC000 all decode as Undefined.
    /// </summary>
    [AvaloniaTheory]
    [InlineData(0, ERegisterType.Undefined, null, null)]
    [InlineData(1, ERegisterType.ControlPanel, 1, null)]
    [InlineData(63, ERegisterType.ControlPanel, 63, null)]
    [InlineData(64, ERegisterType.Undefined, null, null)]
    [InlineData(256, ERegisterType.Undefined, null, null)]
    [InlineData(257, ERegisterType.Pi, 1, 1)]
    [InlineData(16383, ERegisterType.Pi, 63, 255)]
    [InlineData(16384, ERegisterType.Undefined, null, null)]
    [InlineData(33024, ERegisterType.Undefined, null, null)]
    [InlineData(33025, ERegisterType.Zone, 1, 1)]
    [InlineData(46079, ERegisterType.Zone, 51, 255)]
    [InlineData(49152, ERegisterType.Undefined, null, null)]
    public void CalcType_OnTheRangeEdges(int value, ERegisterType type, int? panel, int? address)
    {
        var register = new Register(1) { WriteValue = (ushort)value };
        Assert.Equal((type, panel, address), (register.Type, register.PanelAddress, register.Address));
    }

    [AvaloniaFact]
    public void CalcValue_BuildsTheWriteValueBack()
    {
        var register = new Register(7) { Type = ERegisterType.Zone, PanelAddress = 63, Address = 255 };
        register.CalcValue();
        // Zone 63/255 encodes as 0x8000 | 63 << 8 | 255 = 0xBFFF.
        Assert.Equal(0xBFFF, register.WriteValue);
        Assert.Equal((ERegisterType.Zone, (int?)63, (int?)255), (register.Type, register.PanelAddress, register.Address));

        register = new Register(7) { Type = ERegisterType.Pi, PanelAddress = 2, Address = 5 };
        register.CalcValue();
        // Pi 2/5 encodes as 2 * 256 + 5 = 517.
        Assert.Equal((517, ERegisterType.Pi, 2, 5), (register.WriteValue, register.Type, register.PanelAddress.Value, register.Address.Value));
        // Register 7's write and read numbers are 40000 + 7 and 50000 + 7.
        Assert.Equal((40007, 50007), (register.WriteNumber, register.ReadNumber));
    }

    [AvaloniaFact]
    public void ReadValue_DecodesStatesAndFlags()
    {
        // Read value 0x81 on a zone: the low bits give the auto-off text and bit 0x80 adds the
        // defect text, joined with ", ".
        var zone = new Register(1) { WriteValue = 33025, ReadValue = 0x80 | 1 };
        Assert.Equal(ResManager.AutoOffState + ", " + ResManager.DefectStateZone, zone.State);
        Assert.False(zone.IsAutoOff);
        zone.ReadValue = 0;
        Assert.Equal(ResManager.NoInformationState, zone.State);

        var device = new Register(2) { WriteValue = 257, ReadValue = 0xC0 | 12 };
        Assert.Equal(ResManager.BlockState, device.State);

        // A panel reading 1 without bit 0x8000 has no link; 0x8000 alone is OK, and bits 0x0001
        // and 0x4000 add fire and block.
        var panel = new Register(3) { WriteValue = 1, ReadValue = 1 };
        Assert.Equal(ResManager.NoLinkPanel, panel.State);
        panel.ReadValue = 0x8000;
        Assert.Equal(ResManager.OkState, panel.State);
        panel.ReadValue = 0x8000 | 0x0001 | 0x4000;
        Assert.Equal(ResManager.FireState + ", " + ResManager.BlockState, panel.State);
    }
}
