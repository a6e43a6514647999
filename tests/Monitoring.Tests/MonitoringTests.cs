/*
 * Drives the Monitoring main window's view model through its commands against the StandIn fixture,
 * on the headless Avalonia platform. Most tests call Connect, which runs ConnectCommand over
 * Ethernet to the fixture's port and waits for the full tree. Before running a command they select
 * elements by setting both SelectedElement and SelectedElements, then poll the view model with
 * WaitFor until the next poll shows the change. Dialogs are answered through the handler
 * AnswerDialogs registers in ActionManager, and file pickers through Picker.Path. Each test ends
 * with DisconnectCommand, and the last two check priorities, colours and event text with no
 * connection at all.
 */
using System.Globalization;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using Avalonia.Headless;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Service;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Messages;
using Xunit;
using Event = TallaRen.Vesta.Monitoring.Models.Event;
using SdkMessageType = TallaRen.Vesta.VestaSdk.Messages.EMessageType;
using EMessageType = TallaRen.Vesta.Monitoring.Models.EMessageType;

namespace Monitoring.Tests;

/// <summary>
/// The jobs of the main window's view model against the panel stand-in (one panel, address 1,
/// with 4 devices and 2 zones), on the headless platform.
/// </summary>
public sealed class MonitoringTests : IClassFixture<StandIn>
{
    private readonly StandIn standIn;

    /// <summary>
    /// Registers the MessageBox action in ActionManager. When a dialog's DataContext is a
    /// CollectEventViewModel, it switches that dialog to loading by count with a count of 3. Every
    /// dialog, of any kind, gets true back as its result. The registration lives in ActionManager
    /// and not in any view model, so it stays in force for the tests that run afterwards.
    /// </summary>
    internal static void AnswerDialogs()
    {
        // The collect-events dialog, answered as the user would: by count, 3 records.
        ActionManager.Register(EActionManager.MessageBox, new Func<Window, Type, Task<object?>>((window, _) =>
        {
            if (window.DataContext is CollectEventViewModel collect)
            {
                collect.IsCollectCount = true;
                collect.Count = 3;
            }

            return Task.FromResult<object?>(true);
        }));
    }

    /// <summary>
    /// xUnit shares one fixture instance across the whole class, so every test talks to the same
    /// panel line.
    /// </summary>
    public MonitoringTests(StandIn standIn) => this.standIn = standIn;

    /// <summary>
    /// Returns a view model that is already connected. The wait ends only once the tree holds 4
    /// devices and 2 zones and the state is Connect, so tests can look elements up by address
    /// straight away. If that has not happened within WaitFor's 30 seconds, the test fails here.
    /// </summary>
    private async Task<MainWindowViewModel> Connect()
    {
        var vm = new MainWindowViewModel(new Option())
        {
            EConnect = EConnect.Ethernet,
            Ip = "127.0.0.1",
            Port = standIn.Port
        };
        vm.ConnectCommand.Execute(null);
        Assert.True(await WaitFor(() => vm.Elements!.OfType<DeviceElement>().Count() == 4 && vm.Elements!.OfType<ZoneElement>().Count() == 2
                                        && vm.State == EMonitoringState.Connect));
        return vm;
    }

    /// <summary>
    /// Checks the condition every 100 ms until the deadline, then once more, so a condition that
    /// turns true during the last delay still passes. It awaits the delay rather than blocking,
    /// which yields the thread between checks so the view model's updates can land.
    /// </summary>
    private static async Task<bool> WaitFor(Func<bool> condition, int seconds = 30)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < until)
        {
            if (condition()) return true;
            await Task.Delay(100);
        }

        return condition();
    }

    [AvaloniaFact]
    public async Task Connect_PollFillsTreeAndStatus_DisconnectClears()
    {
        var vm = await Connect();

        var panel = Assert.Single(vm.Elements!.OfType<PanelElement>());
        Assert.Equal("10300101", panel.Serial);
        Assert.All(vm.Elements!.Where(item => item is not PanelElement), item => Assert.Equal(panel.Id, item.ParentId));
        // The status colour is pure green while the link is up; the second connect below waits for
        // that same colour.
        Assert.Equal(Color.FromRgb(0, 255, 0), vm.MonitoringStatus.Color);

        // Disconnect clears the tree and the connect flag at once, so both are asserted without
        // waiting.
        vm.DisconnectCommand.Execute(null);
        Assert.Empty(vm.Elements!);
        Assert.False(vm.IsConnect);

        // A second connect shows the link again.
        vm.ConnectCommand.Execute(null);
        Assert.True(await WaitFor(() => vm.MonitoringStatus.Color == Color.FromRgb(0, 255, 0)));
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public async Task BlockDevice_ShowsBlockedStateCounterAndEventInLog()
    {
        var vm = await Connect();
        var device = vm.Elements!.OfType<DeviceElement>().First(item => item.Address == 2);
        // The command works on the selection, so the device goes into both SelectedElement and the
        // SelectedElements list.
        vm.SelectedElement = device;
        vm.SelectedElements!.Add(device);

        vm.BlockCommand.Execute(null);
        // A block shows as BlockState, a light blue priority, one element in the disabled counter
        // and an enabled unblock. The log entry names the device as panel address, dot, device
        // address, for example "1.2" here.
        Assert.True(await WaitFor(() => device.State == EDeviceState.BlockState && vm.DisableCount == 1));
        Assert.Equal(EPriority.LightBlue, device.StatusPriority);
        Assert.True(vm.CanUnblock);
        Assert.True(await WaitFor(() => vm.Events.Any(item => item.Message.Contains($"{device.PanelAddress}.{device.Address}"))));

        vm.UnblockCommand.Execute(null);
        // Unblocking gives back FireState and a zero counter, as reported by the following poll.
        Assert.True(await WaitFor(() => device.State == EDeviceState.FireState && vm.DisableCount == 0));
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public async Task CollectDeviceType_OffersTheTestToggleForTheTestExitDevice()
    {
        var vm = await Connect();
        var panel = vm.Elements!.OfType<PanelElement>().Single();
        // Device types are collected for the selected panel, and device 4 is expected to come back
        // as TestExitR01_1_3000.
        vm.SelectedElement = panel;
        vm.SelectedElements!.Add(panel);
        var device = vm.Elements!.OfType<DeviceElement>().First(item => item.Address == 4);

        await vm.CollectDeviceTypeCommand.ExecuteAsync(null);
        Assert.True(await WaitFor(() => device.DeviceType == EPollerDeviceType.TestExitR01_1_3000));
        // Selecting a device of that type makes the turn button visible.
        vm.SelectedElement = device;
        Assert.True(vm.VisibleTurnButton);
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public async Task CollectEventsByCount_FillsArchive()
    {
        var vm = await Connect();
        // The dialog asking how many records to load is answered by the AnswerDialogs handler: by
        // count, 3.
        vm.SelectedElement = vm.Elements!.OfType<PanelElement>().Single();

        await vm.CollectEventsCommand.ExecuteAsync(null);
        Assert.True(await WaitFor(() => vm.ArchiveEvents.Count >= 3));
        // The extra wait gives any further records time to arrive, so the exact count that follows
        // proves the load stopped at 3 rather than merely reaching it.
        await Task.Delay(1500);
        Assert.Equal(3, vm.ArchiveEvents.Count);
        // The button leaves its stop form once the load is over, however short it was.
        Assert.True(await WaitFor(() => !vm.IsCollectEvent, 5));
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public async Task ExportArchiveEvents_WritesCsvOfTheArchive()
    {
        var vm = await Connect();
        vm.SelectedElement = vm.Elements!.OfType<PanelElement>().Single();
        await vm.CollectEventsCommand.ExecuteAsync(null);
        Assert.True(await WaitFor(() => vm.ArchiveEvents.Count >= 3));
        await Task.Delay(1500);

        // Picker.Path is the file the picker hands back; a unique temp name keeps parallel or
        // repeated runs apart.
        var path = Path.Combine(Path.GetTempPath(), $"archive-{Guid.NewGuid():N}.csv");
        Picker.Path = path;
        TestApp.UseDesktopLifetime();
        await vm.ExportArchiveEventsCommand.ExecuteAsync(null);

        // Expected layout: a header line holding the message column's caption, then one line per
        // archive record. The first word of the first record's message must appear in the first
        // data line.
        var lines = File.ReadAllLines(path);
        File.Delete(path);
        Assert.Contains(ResManager.Message, lines[0]);
        Assert.Equal(vm.ArchiveEvents.Count + 1, lines.Length);
        Assert.Contains(vm.ArchiveEvents[0].Message.Split(' ')[0], lines[1]);
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public async Task ImportFilter_BadFileLeavesMarksAsTheyWere()
    {
        var vm = await Connect();
        var zone = vm.Elements!.OfType<ZoneElement>().First();
        zone.Hide = true;

        // These contents can't be read as a filter, and the failed import must leave the hide
        // marks set before it untouched.
        var path = Path.Combine(Path.GetTempPath(), $"filter-{Guid.NewGuid():N}.pol");
        File.WriteAllText(path, "{ not a filter");
        Picker.Path = path;
        TestApp.UseDesktopLifetime();
        // The import command becomes available only after a short while, so its CanExecute is
        // polled first.
        Assert.True(await WaitFor(() => vm.ImportFilterCommand.CanExecute(null)));
        await vm.ImportFilterCommand.ExecuteAsync(null);
        File.Delete(path);

        // Only the zone marked before the import is still hidden; nothing was cleared and nothing
        // was added.
        Assert.True(zone.Hide);
        Assert.All(vm.Elements!.Where(item => item != zone), item => Assert.False(item.Hide));
        vm.DisconnectCommand.Execute(null);
    }

    // With the filter column shown, the tick boxes sit in it beside the tree's indent, and a click
    // on one marks its element for hide/show.
    [AvaloniaFact]
    public async Task FilterColumnTickBox_MarksTheElement()
    {
        var vm = await Connect();
        // Creating and showing the window puts the tree list's cells and their tick-box editors
        // into the visual tree.
        var window = new TallaRen.Vesta.Monitoring.Views.MainWindow { DataContext = vm };
        window.Show();
        // This shows the filter column, and expanding all nodes realises the device rows under the
        // panel. RunJobs then lays them out before the search.
        vm.HideVisibleCommand.Execute(null);
        vm.ExpandAllNodesCommand.Execute(null);
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();

        // A device's box, one level under its panel.
        var device = vm.Elements!.OfType<DeviceElement>().First();
        // The tick box is found through its cell data, whose Row is the device element itself, and
        // is clicked at its centre translated into window coordinates.
        var box = window.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Editors.CheckEditor>()
            .Single(item => (item.DataContext as Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.CellData)?.Row == device);
        var center = box.TranslatePoint(new Point(box.Bounds.Width / 2, box.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, Avalonia.Input.MouseButton.Left);
        window.MouseUp(center, Avalonia.Input.MouseButton.Left);
        // The tree list opens the cell's editor on the press and hands the press and release on to
        // it once the next frame is rendered, so the mark comes after that.
        Assert.True(await WaitFor(() => device.Hide, 5));

        vm.DisconnectCommand.Execute(null);
        window.Close();
        AnswerDialogs();
    }

    // The RS-485 port watch: while another program (the Configurator) holds the port's lock, named after the port,
    // the poller lets the port go, and connects again once it is free.
    [AvaloniaFact]
    public async Task PortWatch_WaitsForThePortAnotherProgramHolds()
    {
        // The mutex name below is this port path with its slashes turned into underscores.
        var vm = new MainWindowViewModel(new Option()) { EConnect = EConnect.RS485, ComPort = "/dev/pts/77" };
        var held = new SemaphoreSlim(0);
        var release = new SemaphoreSlim(0);
        // A Mutex has to be released by the thread that owns it, so it is taken and released on a
        // thread of its own. held signals once the mutex is owned, and release tells that thread
        // to let it go.
        new Thread(() =>
        {
            using var port = new Mutex(true, "LockComPort_dev_pts_77");
            held.Release();
            release.Wait();
            port.ReleaseMutex();
        }).Start();
        // Waiting here ensures the lock is held before CheckMutex starts looking at it.
        await held.WaitAsync();

        // CheckMutex is private, so it is invoked by reflection. It runs on a pool thread and is
        // not awaited, because the test expects it to still be running when the lock is freed.
        _ = Task.Run(() => typeof(MainWindowViewModel).GetMethod("CheckMutex", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(vm, null));
        await Task.Delay(500);
        // After half a second with the lock held, the view model must not have connected. Once the
        // lock is released, it must connect within 5 seconds.
        Assert.False(vm.IsConnect);
        release.Release();
        Assert.True(await WaitFor(() => vm.IsConnect, 5));
        vm.DisconnectCommand.Execute(null);
    }

    [AvaloniaFact]
    public async Task AutoOffZone_ShowsInTheNextPoll()
    {
        var vm = await Connect();
        var zone = vm.Elements!.OfType<ZoneElement>().Single(item => item.Address == 1);
        vm.SelectedElement = zone;
        vm.SelectedElements!.Add(zone);

        vm.AutoOffCommand.Execute(null);
        // Auto off on zone 1 shows as AutoOffZone with a counter of 1, and auto on brings back
        // AutoOnZone with a counter of 0.
        Assert.True(await WaitFor(() => zone.State == EZoneState.AutoOffZone && vm.AutoOffCount == 1));
        vm.AutoOnCommand.Execute(null);
        Assert.True(await WaitFor(() => zone.State == EZoneState.AutoOnZone && vm.AutoOffCount == 0));
        vm.DisconnectCommand.Execute(null);
    }

    /// <summary>The main window over the view model, as the lifetime's main window (its dialogs' owner).</summary>
    private static TallaRen.Vesta.Monitoring.Views.MainWindow Show(MainWindowViewModel vm)
    {
        // The desktop lifetime must be in place before its MainWindow can be set.
        TestApp.UseDesktopLifetime();
        var window = new TallaRen.Vesta.Monitoring.Views.MainWindow { DataContext = vm };
        ((IClassicDesktopStyleApplicationLifetime)Application.Current!.ApplicationLifetime!).MainWindow = window;
        window.Show();
        return window;
    }

    [AvaloniaFact]
    public async Task DeviceStatesReport_WritesTheTreeToXlsx()
    {
        var vm = await Connect();
        var window = Show(vm);
        // The report command is polled until it can run.
        Assert.True(await WaitFor(() => vm.SaveDeviceStatesReportCommand.CanExecute(null)));
        var path = Path.Combine(Path.GetTempPath(), $"report-{Guid.NewGuid():N}.xlsx");
        Picker.Path = path;

        await vm.SaveDeviceStatesReportCommand.ExecuteAsync(null);
        using var book = new NPOI.XSSF.UserModel.XSSFWorkbook(path);
        File.Delete(path);
        var sheet = book.GetSheetAt(0);
        // Each row becomes a list of its cells' text, so the last entry of every row is its state
        // column.
        var rows = Enumerable.Range(0, sheet.LastRowNum + 1).Select(i => sheet.GetRow(i).Cells.Select(cell => cell.ToString()).ToList()).ToList();

        // A header, then one row per element of the tree, its state last.
        Assert.Equal(ResManager.Status, rows[0][^1]);
        // Sorting both sides compares the states as a multiset, one row per tree element, whatever
        // order the rows are written in.
        Assert.Equal(vm.Elements!.Select(item => item.StateString).Order(), rows.Skip(1).Select(row => row[^1]).Order());
        Assert.Contains(rows, row => row.Contains("10300101"));
        vm.DisconnectCommand.Execute(null);
        window.Close();
    }

    [AvaloniaFact]
    public async Task FilterTemplate_ExportThenImport_MarksTheSameElements()
    {
        var vm = await Connect();
        var window = Show(vm);
        var zone = vm.Elements!.OfType<ZoneElement>().First();
        zone.Hide = true;
        var path = Path.Combine(Path.GetTempPath(), $"filter-{Guid.NewGuid():N}.pol");
        Picker.Path = path;

        // The export is started but not awaited, because it stops at a confirmation dialog.
        // RunJobs opens that dialog as a window owned by the main window. Its first
        // MessageBoxButton is then pressed through its command, and only after that is the export
        // awaited.
        var export = vm.ExportFilterCommand.ExecuteAsync(null);
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        var yes = window.OwnedWindows.Single().GetVisualDescendants().OfType<Button>().First(item => item.Classes.Contains("MessageBoxButton"));
        yes.Command!.Execute(yes.CommandParameter);
        await export;
        // The mark is cleared before the import, so a hidden zone afterwards can only come from
        // the saved file.
        zone.Hide = false;
        Assert.True(await WaitFor(() => vm.ImportFilterCommand.CanExecute(null)));
        await vm.ImportFilterCommand.ExecuteAsync(null);
        File.Delete(path);

        Assert.True(zone.Hide);
        Assert.All(vm.Elements!.Where(item => item != zone), item => Assert.False(item.Hide));
        vm.DisconnectCommand.Execute(null);
        window.Close();
    }

    [AvaloniaFact]
    public void StatePriorities_DecideColours()
    {
        // A zone on fire is red, a defect on an inactive zone is yellow, and a blocked zone is
        // light blue. A device can carry two priorities: an active exit with the alarm flag gives
        // dark violet, then red. Panel state flags combine, so Start with Fire gives violet.
        Assert.Equal(EPriority.Red, ZoneElement.GetPriority(EZoneState.StatusFire));
        Assert.Equal(EPriority.Yellow, ZoneElement.GetPriority(EZoneState.NotActive, isDefect: true));
        Assert.Equal(EPriority.LightBlue, ZoneElement.GetPriority(EZoneState.Blocked));
        Assert.Equal([EPriority.DarkViolet, EPriority.Red], DeviceElement.GetPriority(EDeviceState.ExitActiveState, EDeviceFlag.Alarm));
        Assert.Equal([EPriority.Orange], DeviceElement.GetPriority(EDeviceState.FireState, EDeviceFlag.Atten));
        Assert.Equal(EPriority.Violet, PanelElement.GetPriority(EPanelState.Start | EPanelState.Fire));
        Assert.Equal(EPriority.Yellow, PanelElement.GetPriority(EPanelState.BreakLine));
        // The converter turns Red into a solid brush of RGB 244, 58, 61.
        Assert.Equal(Color.FromRgb(244, 58, 61),
            ((SolidColorBrush)new StatusColorConverter().Convert(EPriority.Red, typeof(IBrush), null, CultureInfo.InvariantCulture)!).Color);
    }

    [AvaloniaFact]
    public void EventMessages_PlaceAddressAndKindByMessageType()
    {
        var time = new DateTime(2024, 5, 1, 10, 0, 0);

        // With an empty zone string, a reset becomes the reset-all command, typed Command. With
        // zone "1.2", the text names both the panel and the zone.
        var resetAll = new Event((SdkMessageType.SystemMessage, new SystemMessage(time, 1, ESystemMessageType.ResetCommand, string.Empty)), null);
        Assert.Equal($"{ResManager.ResetAllCommand} {ResManager.CentralUnit} 1", resetAll.Message);
        Assert.Equal(EMessageType.Command, resetAll.Type);

        var resetZone = new Event((SdkMessageType.SystemMessage, new SystemMessage(time, 1, ESystemMessageType.ResetCommand, "1.2")), null);
        Assert.Equal($"{ResManager.Reset} {ResManager.CentralUnit} 1, {ResManager.CentralUnit} 1 {ResManager.Zone} 1.2", resetZone.Message);

        // Power off is typed Defect, and its text names the panel and the power-off state.
        var powerOff = new Event((SdkMessageType.SystemMessage, new SystemMessage(time, 1, ESystemMessageType.PowerOff, string.Empty)), null);
        Assert.Equal($"{ResManager.CentralUnit} 1, {ResManager.PowerOffState}", powerOff.Message);
        Assert.Equal(EMessageType.Defect, powerOff.Type);

        // The device message is built from raw bytes, one of them set to the Block state, and the
        // text built from it must contain "1.3".
        var raw = new byte[11];
        raw[8] = 3;
        raw[10] = (byte)EDeviceState.Block;
        var blocked = new Event((SdkMessageType.DeviceState, new DeviceMessage(time, 1, raw)), null);
        Assert.Contains("1.3", blocked.Message);
    }
}
