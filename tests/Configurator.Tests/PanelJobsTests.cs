using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Xunit;
using Zenlavo.AvaloniaUI.Controls;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace Configurator.Tests;

/// <summary>
/// Ribbon jobs through the view models and services as App joins them (App.ConfigureServices on a
/// .svc made here): XML export and import, the configuration check, and the panel jobs against the panel
/// stand-in on its pseudo-terminal (write through the D2_write stand-in, device search, read through D2_read, versions, access key). Message boxes are answered (closed) as they open; their texts are kept.
/// </summary>
public sealed partial class PanelJobsTests : IDisposable
{
    private const string Serial = "10300101";

    private readonly string dir = Directory.CreateTempSubdirectory("configurator-jobs").FullName;
    private readonly List<IHost> hosts = [];
    private readonly List<string> messages = [];
    private readonly Dialogs dialogs = new();
    private Process? standIn;
    private readonly IDisposable answering;

    public PanelJobsTests()
    {
        // A live window stands as the main window (message boxes take the active window as their owner).
        new Window().Show();
        answering = Control.LoadedEvent.AddClassHandler<Window>((window, _) =>
        {
            if (window.GetType().GetProperty("MessageBox", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(window) is MxMessageBox box)
            {
                messages.Add(box.Text);
                Dispatcher.UIThread.Post(window.Close);
            }
        });
    }

    public void Dispose()
    {
        answering.Dispose();
        hosts.ForEach(host => host.Dispose());
        if (standIn is { HasExited: false })
        {
            standIn.Kill();
        }

        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    /// <summary>A project file opened as App opens it: its host, the database made and seeded by DbInitializer.</summary>
    private async Task<IServiceProvider> Open(string name)
    {
        var host = Host.CreateDefaultBuilder()
            .UseContentRoot(AppContext.BaseDirectory)
            .ConfigureAppConfiguration(builder => builder.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Database:ConnectionStrings"] = "Data Source=" + Path.Combine(dir, name + ".svc")
            }))
            .ConfigureServices(App.ConfigureServices)
            .ConfigureServices(services => services.AddSingleton<IDialogService>(dialogs))
            .Build();
        hosts.Add(host);
        using (var scope = host.Services.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<DbInitializer>().InitializeAsync();
        }

        return host.Services;
    }

    private static EDeviceType TypeOf(EDeviceMode mode) => DeviceInfoHelper.DeviceInfos.First(item => item.Value.Mode == mode).Key;

    /// <summary>A panel with a detector and a siren, and a zone.</summary>
    private static Panel Seed(IRepositoryManager manager)
    {
        var panel = (Panel)DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Panel));
        panel.Name = "Panel";
        panel.SerialNumber = Serial;
        panel.Address = 1;
        panel.Setting = manager.GeneralSetting;
        var entry = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Entry));
        var exit = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Exit));
        ((EntryDevice)entry).TypeSignal = entry.DeviceType.DefaultEntryTypeSignal;
        ((ExitDevice)exit).PassiveMode = EExitMode.Off;
        ((ExitDevice)exit).ActiveMode = EExitMode.Off;
        ((ExitDevice)exit).PowerOn = EPower.Off;
        ((ExitDevice)exit).PowerOff = EPower.Off;
        foreach (var (device, address, name) in new[] { (entry, 1, "Smoke detector"), (exit, 2, "Siren") })
        {
            device.Address = address;
            device.SerialNumber = (1900100 + address).ToString("D8");
            device.Name = name;
            device.Parent = panel;
            device.ParentPanel = panel;
            panel.Children.Add(device);
            panel.ChildrenDevices.Add(device);
        }

        manager.AddNewDevices([panel]);
        panel.ChangeAddressString();
        var panelElement = new LogicalElement { Device = panel, Name = panel.Name };
        foreach (var device in new[] { entry, exit })
        {
            panelElement.Children.Add(new LogicalElement { Parent = panelElement, Device = device, Name = device.Name });
        }

        manager.AddLogicalElements([panelElement]);
        var ray = new Ray { Name = "Zone 1", Address = 1, AddressString = "1.1", ERayType = ERayType.X, ParentPanel = panel };
        var rayElement = new LogicalElement { Ray = ray, Name = ray.Name };
        panel.Rays.Add(ray);
        manager.AddRays([ray], [rayElement]);
        manager.Save();
        return panel;
    }

    /// <summary>What the ribbon's XML export writes for the panel (ExportConfigurationViewModel, its folder set).</summary>
    private async Task<string> Export(IServiceProvider services, string folder)
    {
        Directory.CreateDirectory(folder);
        var export = services.GetRequiredService<ExportConfigurationViewModel>();
        export.LoadedCommand.Execute(null);
        export.Path = folder;
        export.SelectedElements = export.RootElements.Where(item => item.Device is Panel).Cast<object>().ToList();
        await export.SaveConfigurationCommand.ExecuteAsync(new Window());
        return File.ReadAllText(Path.Combine(folder, $"SaveDoc{Serial}.xml"), App.DefaultEncoding);
    }

    /// <summary>Записать: the devices' built configurations through D2_write to the stand-in on <paramref name="port"/>.</summary>
    private async Task Write(IServiceProvider services, Device[] devices, string port)
    {
        var write = services.GetRequiredService<WriteProgressViewModel>();
        write.WriteElements = new ObservableCollection<WriteElement>(
            services.GetRequiredService<IBuildXMLService>().CreateConfigs([.. devices], port, false).Select(item => item.write));
        write.LoadedCommand.Execute(new RoutedEventArgs { Source = new Window() });
        await Until(() => messages.Contains(ResManager.WriteSuccess), "the write");
    }

    /// <summary>
    /// Считать конфигурацию: the read window searches the line, waits for <paramref name="count"/> stations that <paramref name="pick"/>
    /// takes, ticks them and reads them (D2_read) into the project of <paramref name="services"/>.
    /// </summary>
    private async Task Read(IServiceProvider services, string port, Func<ReadPanel, bool> pick, int count = 1)
    {
        var read = services.GetRequiredService<ReadConfigurationDeviceViewModel>();
        read.ComPort = port;
        _ = read.SearchDeviceCommand.ExecuteAsync(null);
        await Until(() => read.Panels.Count(pick) >= count, "the stations in the read window");
        read.Panels.Where(pick).ToList().ForEach(item => item.IsNeedRead = true);
        var window = new Window();
        window.Show();
        await read.ReadConfigurationCommand.ExecuteAsync(window).WaitAsync(TimeSpan.FromSeconds(60));
    }

    private async Task Until(Func<bool> done, string what)
    {
        var until = DateTime.UtcNow.AddSeconds(40);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < until, "timed out waiting for " + what + "; messages: " + string.Join(" | ", messages));
            await Task.Delay(50);
        }
    }

    /// <summary>The panel stand-in (panel 1, serial 10300101) on a pseudo-terminal; its path is the COM port.</summary>
    private async Task<string> StartPanel(string more = "")
    {
        standIn = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "PanelStandIn.dll")}\" --port 0 --pty{more}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        })!;
        standIn.BeginErrorReadLine();
        while (await standIn.StandardOutput.ReadLineAsync() is { } line)
        {
            if (line.StartsWith("pty "))
            {
                return line[4..];
            }
        }

        throw new InvalidOperationException("the panel stand-in did not start");
    }

    [AvaloniaFact]
    public async Task Xml_export_then_import_into_another_project_gives_the_same_configuration()
    {
        var first = await Open("first");
        var manager = first.GetRequiredService<IRepositoryManager>();
        var panel = Seed(manager);
        // Four АМР-1, each given a service zone's algorithm through the exits page's edit handler, which moves it into that service zone.
        EExitTypeSignal[] signals = [EExitTypeSignal.OnStartGeneral, EExitTypeSignal.OnFireStartGeneral, EExitTypeSignal.OnFireGeneral, EExitTypeSignal.OnFailureGeneral];
        foreach (var (signal, index) in signals.Select((item, index) => (item, index)))
        {
            var add = new AddDeviceWindowViewModel(panel, manager);
            add.SelectedDeviceType = add.DeviceTypes.First(item => item.Type == EDeviceType.AMR_1);
            add.DeviceSettings.Single().Serial = $"1400000{6 + index}";
            add.SaveDevicesSettingsCommand.Execute(null);
            manager.AddNewDevices(add.Devices);
            var exit = (ExitDevice)add.Devices.Single();
            var old = exit.Signal;
            exit.Signal = signal;
            TallaRen.Vesta.Configurator.Services.EditCellValueChanging.OnUpdateExitSignal(old, signal, exit, manager);
        }

        static string[] ServiceZones(IRepositoryManager project) => [.. project.AllLogicalElements
            .Where(item => item.Device?.SerialNumber.StartsWith("1400") == true && item.Parent?.Parent?.Group is { IsGeneralGroup: true })
            .Select(item => $"{item.Device!.SerialNumber} {item.Parent!.Parent!.Group!.GeneralGroupType}").Order()];
        string[] placed = ["14000006 Start", "14000007 StartOrFire", "14000008 Fire", "14000009 Failure"];
        Assert.Equal(placed, ServiceZones(manager));
        List<Group> zones =
        [
            new() { Name = "Zone 2", Address = 2, Type = EZoneExitType.APT, ParentPanel = panel },
            new() { Name = "Zone 3", Address = 3, Type = EZoneExitType.Climate, ParentPanel = panel }
        ];
        panel.Groups.AddRange(zones);
        manager.AddGroups(zones, zones.Select(item => new LogicalElement { Group = item, Name = item.Name }).ToList());
        manager.Save();
        var xml = await Export(first, Path.Combine(dir, "out1"));

        var second = await Open("second");
        var import = second.GetRequiredService<ImportConfigurationViewModel>();
        import.Paths = [Path.Combine(dir, "out1", $"SaveDoc{Serial}.xml")];
        await import.ImportConfigCommand.ExecuteAsync(null);

        var imported = Assert.IsType<Panel>(second.GetRequiredService<IRepositoryManager>().AllDevices.Single(item => item.SerialNumber == Serial));
        Assert.Equal(["01900101", "01900102", "14000006", "14000007", "14000008", "14000009"], imported.Children.Select(item => item.SerialNumber).Order());
        Assert.Equal(placed, ServiceZones(second.GetRequiredService<IRepositoryManager>()));
        Assert.Equal(xml, await Export(second, Path.Combine(dir, "out2")));
    }

    [AvaloniaFact]
    public async Task Configuration_check_lists_a_zone_without_address_and_not_the_sound_elements()
    {
        var services = await Open("check");
        var manager = services.GetRequiredService<IRepositoryManager>();
        var panel = Seed(manager);
        // Serials in their models' ranges, so only the zone is wrong.
        panel.Children.ForEach(device => device.SerialNumber = (device.DeviceType.MinSerialNumber + device.Address)!.Value.ToString());
        var ray = new Ray { Name = "No address", ERayType = ERayType.X, ParentPanel = panel };
        panel.Rays.Add(ray);
        manager.AddRays([ray], [new LogicalElement { Ray = ray, Name = ray.Name }]);

        var check = new CheckConfigurationViewModel(manager);

        var listed = Assert.Single(check.Elements);
        Assert.Equal("No address", listed.Name);
        Assert.Equal(1, check.ErrorCount);
    }

    [AvaloniaFact]
    public async Task Configuration_is_written_to_the_panel_through_D2_write()
    {
        var port = await StartPanel();
        var first = await Open("written");
        var panel = Seed(first.GetRequiredService<IRepositoryManager>());

        // Write (WriteConfigurationDeviceViewModel's job: the built configs through D2_write).
        await Write(first, [panel], port);
        Assert.DoesNotContain(ResManager.WriteFail, messages);
    }

    [AvaloniaFact]
    public async Task Versions_and_access_key_come_from_the_panel()
    {
        var port = await StartPanel();
        var services = await Open("versions");
        var manager = services.GetRequiredService<IRepositoryManager>();
        var panel = Seed(manager);

        var versions = services.GetRequiredService<GetVersionViewModel>();
        versions.ComPort = port;
        versions.SelectedElements = [panel];
        var window = new Window();
        window.Show();
        await versions.GetVersionsCommand.ExecuteAsync(window);
        Assert.Equal(305u, panel.Version);
        Assert.Equal(3u, panel.Format);

        var key = new AddAccessKeyViewModel([], [], [], [], services.GetRequiredService<ISearchService>(), manager)
        {
            ComPort = port,
            SelectedPanel = new ReadPanel { SerialNumber = Serial }
        };
        await key.GetAccessKeyCommand.ExecuteAsync(window);
        Assert.Equal("00000A1B2C3D4E01", key.Code);
    }

    [AvaloniaFact]
    public async Task Device_search_lists_the_panel_on_the_line()
    {
        var port = await StartPanel();
        var services = await Open("search");

        // The ribbon's search window (SearchDeviceViewModel) on the shared search service.
        var search = new SearchDeviceViewModel(services.GetRequiredService<IRepositoryManager>(), services.GetRequiredService<ISearchService>()) { ComPort = port };
        var running = search.SearchDeviceCommand.ExecuteAsync(null);
        await Until(() => search.Panels.Count > 0, "the panel in the search list");
        search.Cancel();
        await running;

        var found = Assert.Single(search.Panels);
        Assert.Equal((Serial, ResManager.Panel, EDeviceMode.Panel), (found.SerialNumber, found.Type, found.Mode));
        search.CloseMutex();
    }

    [AvaloniaFact]
    public async Task Configuration_read_from_the_panel_lands_in_another_project()
    {
        var port = await StartPanel();
        var first = await Open("source");
        var panel = Seed(first.GetRequiredService<IRepositoryManager>());
        await Write(first, [panel], port);

        // The ribbon's read window: search the line, tick the panel found, read (D2_read) into this project.
        var second = await Open("target");
        await Read(second, port, _ => true);

        Assert.Contains(ResManager.ReadSuccess, messages);
        Assert.Equal(["01900101", "01900102", Serial], second.GetRequiredService<IRepositoryManager>().AllDevices.Select(item => item.SerialNumber).Order());
    }

    /// <summary>
    /// The dialogs as a user answers them: a progress window runs (shown until its job closes it), password and
    /// "write anyway" dialogs are confirmed, the rest declined.
    /// </summary>
    private sealed class Dialogs : IDialogService
    {
        public async Task<bool> ShowDialog(Window window, Window? owner = null)
        {
            if (window.DataContext is not ProgressViewModel)
            {
                return window.GetType().Name is "PasswordWindow" or "NeedWriteConfigurationWindow";
            }

            var closed = new TaskCompletionSource();
            window.Closed += (_, _) => closed.TrySetResult();
            window.Show();
            await closed.Task.WaitAsync(TimeSpan.FromMinutes(2));
            return true;
        }

        public Task<T> ShowDialogWithResult<T>(Window window, Window? owner = null) => Task.FromResult(default(T)!);

        public Task<IStorageFile?> SaveDialog(FilePickerSaveOptions filePickerSaveOptions, TopLevel window) => throw new NotSupportedException();

        public Task<IReadOnlyList<IStorageFile>> OpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();

        public Task<IReadOnlyList<IStorageFolder>> OpenFolderDialog(TopLevel window) => throw new NotSupportedException();

        public Task<IReadOnlyList<IStorageFile>> MultiOpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();
    }
}
