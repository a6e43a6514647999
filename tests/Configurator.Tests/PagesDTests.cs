using System.Reflection;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Xunit;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace Configurator.Tests;

/// <summary>
/// Page jobs of issue 12 left open by PagesCTests: the Zones page showing a zone's entry/exit rows and the devices
/// placed in it. Same set-up as PagesCTests.
/// </summary>
public sealed class PagesDTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("configurator-pages-d").FullName;
    private readonly Dialogs dialogs = new();
    private IHost host = null!;
    private MainWindow window = null!;

    public void Dispose()
    {
        if (window is not null)
        {
            Vm.SaveChangesCommand.Execute(null);
            Activate(window);
            window.Close();
            Dispatcher.UIThread.RunJobs();
        }

        host?.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    private IRepositoryManager Manager => host.Services.GetRequiredService<IRepositoryManager>();
    private MainWindowViewModel Vm => (MainWindowViewModel)window.DataContext!;

    /// <summary>A new project (only what DbInitializer seeds) opened as App opens it, its main window shown.</summary>
    private async Task Open()
    {
        host = Host.CreateDefaultBuilder()
            .UseContentRoot(AppContext.BaseDirectory)
            .ConfigureAppConfiguration(builder => builder.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Database:ConnectionStrings"] = "Data Source=" + Path.Combine(dir, "project.svc")
            }))
            .ConfigureServices(App.ConfigureServices)
            .ConfigureServices(services => services.AddSingleton<IDialogService>(dialogs))
            .Build();
        foreach (var services in new[] { host.Services, App.Host.Services })
        {
            using var scope = services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<DbInitializer>().InitializeAsync();
        }

        window = new MainWindow { DataContext = host.Services.GetRequiredService<MainWindowViewModel>() };
        window.Show();
        dialogs.Owner = window;
        Activate(window);
    }

    private static void Activate(Window window) =>
        typeof(Zenlavo.AvaloniaUI.Controls.Internal.WindowManager).GetField("activeWindow", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(Zenlavo.AvaloniaUI.Controls.Internal.WindowManager.Default, window);

    private T Page<T>() where T : ElementNavBarViewModel
    {
        var page = Vm.Headers.OfType<HeaderViewModel>().SelectMany(header => header.Children).OfType<T>().Single();
        Vm.CurrentViewModel = page;
        window.UpdateLayout();
        return page;
    }

    private static async Task Run(ICommand command, object? parameter = null)
    {
        Assert.True(command.CanExecute(parameter));
        if (command is CommunityToolkit.Mvvm.Input.IAsyncRelayCommand asyncCommand)
        {
            await asyncCommand.ExecuteAsync(parameter);
        }
        else
        {
            command.Execute(parameter);
        }

        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>Adds a device of the type from the Devices page's add window, under the selected device (none: at the top).</summary>
    private async Task<Device> AddDevice(Device? parent, EDeviceType type)
    {
        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = parent;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddDeviceWindowViewModel>(w.DataContext);
            vm.SelectedDeviceType = vm.DeviceTypes.First(item => item.Type == type);
            vm.SaveDevicesSettingsCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
        return Manager.AllDevices.Single(item => item.Type == type);
    }

    [AvaloniaFact]
    public async Task Zones_AddedZone_ShowsItsEntryExitRows_AndADevicePlacedInIt()
    {
        await Open();
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        panel.Name = "Panel";
        panel.Address = 1;
        Manager.AddNewDevices([panel]);
        var zones = Page<GroupTreeUserControlViewModel>();
        zones.SelectedLogicalElement = panel.LogicalElements.First();
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddGroupWindowViewModel>(w.DataContext);
            vm.Name = "Guarded zone";
            vm.AddElementCommand.Execute(w);
        };
        await Run(zones.AddElementCommand);
        var zone = Manager.AllLogicalElements.Single(item => item.Group?.Name == "Guarded zone");

        // The zone's two rows (entries, exits) pass the page's filter, and so does a device placed under either.
        Assert.Equal(2, zone.Children.Count);
        Assert.All(zone.Children, row => Assert.True(zones.IsNeedLogicalElement(row)));
        var device = DeviceTypeHelper.CreateDevice(TallaRen.Vesta.Common.Helpers.DeviceInfoHelper.DeviceInfos.First(item => item.Value.Mode == EDeviceMode.Entry).Key);
        Assert.All(zone.Children, row => Assert.True(zones.IsNeedLogicalElement(new LogicalElement { Device = device, Parent = row })));
    }

    /// <summary>The dialogs as a user answers them: shown over the main window, then answered once open.</summary>
    private sealed class Dialogs : IDialogService
    {
        public Window Owner { get; set; } = null!;
        public Action<Window> Answer { get; set; } = w => w.Close(false);

        public async Task<bool> ShowDialog(Window window, Window? owner = null)
        {
            var answer = Answer;
            Answer = w => w.Close(false);
            window.Opened += (_, _) => Dispatcher.UIThread.Post(() => answer(window));
            var result = await window.ShowDialog<bool>(Owner);
            Activate(Owner);
            return result;
        }

        public Task<T> ShowDialogWithResult<T>(Window window, Window? owner = null) => throw new NotSupportedException();

        public string SavePath { get; set; } = null!;

        public Task<IStorageFile?> SaveDialog(FilePickerSaveOptions filePickerSaveOptions, TopLevel window) =>
            Task.FromResult<IStorageFile?>(ReportTests.StorageFile.For(SavePath));

        public Task<IReadOnlyList<IStorageFile>> OpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();

        public Task<IReadOnlyList<IStorageFolder>> OpenFolderDialog(TopLevel window) => throw new NotSupportedException();

        public Task<IReadOnlyList<IStorageFile>> MultiOpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();
    }
}
