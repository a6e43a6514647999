using System.Reflection;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using Xunit;

namespace Configurator.Tests;

/// <summary>The program's dialogs as a user answers them: opened over the main window, then answered through <see cref="Answer"/>.</summary>
internal sealed class PageDialogs : IDialogService
{
    public Window Owner { get; set; } = null!;
    public Action<Window> Answer { get; set; } = w => w.Close(false);
    public List<string> Opened { get; } = [];
    public Window? LastWindow { get; private set; }
    public string SavePath { get; set; } = "";
    public string OpenPath { get; set; } = "";

    /// <summary>
    /// Makes the main window the one message boxes take as their owner (headless windows get no activation
    /// from a window manager, so the control library's window manager would still name a closed window).
    /// </summary>
    public static void Activate(Window window) =>
        typeof(Zenlavo.AvaloniaUI.Controls.Internal.WindowManager).GetField("activeWindow", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(Zenlavo.AvaloniaUI.Controls.Internal.WindowManager.Default, window);

    public async Task<bool> ShowDialog(Window window, Window? owner = null)
    {
        Opened.Add(window.GetType().Name);
        LastWindow = window;
        var answer = Answer;
        Answer = w => w.Close(false);
        window.Opened += (_, _) => Dispatcher.UIThread.Post(() => answer(window));
        var result = await window.ShowDialog<bool>(Owner);
        Activate(Owner);
        return result;
    }

    public Task<T> ShowDialogWithResult<T>(Window window, Window? owner = null) => throw new NotSupportedException();

    public Task<IStorageFile?> SaveDialog(FilePickerSaveOptions filePickerSaveOptions, TopLevel window) =>
        Task.FromResult<IStorageFile?>(ReportTests.StorageFile.For(SavePath));

    public Task<IReadOnlyList<IStorageFile>> OpenDialog(FilePickerOpenOptions options, TopLevel window) =>
        Task.FromResult<IReadOnlyList<IStorageFile>>([ReportTests.StorageFile.For(OpenPath)]);

    public Task<IReadOnlyList<IStorageFolder>> OpenFolderDialog(TopLevel window) => throw new NotSupportedException();

    public Task<IReadOnlyList<IStorageFile>> MultiOpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();
}

/// <summary>
/// The page tests' set-up: App's services on a .svc made in a folder of its own, dialogs answered by <see cref="PageDialogs"/>,
/// the main window shown as App shows it; at the end the project is saved and the window closed.
/// </summary>
public abstract class ProjectWindowTests : IDisposable
{
    protected readonly string dir;
    internal readonly PageDialogs dialogs = new();
    protected IHost host = null!;
    protected MainWindow window = null!;

    protected ProjectWindowTests(string folder) => dir = Directory.CreateTempSubdirectory(folder).FullName;

    public virtual void Dispose()
    {
        if (window is not null)
        {
            Vm.SaveChangesCommand.Execute(null);
            PageDialogs.Activate(window);
            window.Close();
            Dispatcher.UIThread.RunJobs();
        }

        host?.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    protected IRepositoryManager Manager => host.Services.GetRequiredService<IRepositoryManager>();
    protected MainWindowViewModel Vm => (MainWindowViewModel)window.DataContext!;

    /// <summary>A new project (what DbInitializer seeds, then <paramref name="seed"/>) opened as App opens it, its main window shown.</summary>
    protected async Task OpenProject(Action<IRepositoryManager>? seed = null)
    {
        host = Host.CreateDefaultBuilder()
            .UseContentRoot(AppContext.BaseDirectory)
            .ConfigureAppConfiguration(builder => builder.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Database:ConnectionStrings"] = "Data Source=" + Path.Combine(dir, "project.svc")
            }))
            .ConfigureServices(App.ConfigureServices)
            .ConfigureServices(collection => collection.AddSingleton<IDialogService>(dialogs))
            .Build();
        // App's own host too: the zones page takes its drag-and-drop service from it, which reads its database.
        foreach (var provider in new[] { host.Services, App.Host.Services })
        {
            using var scope = provider.CreateScope();
            await scope.ServiceProvider.GetRequiredService<DbInitializer>().InitializeAsync();
        }

        seed?.Invoke(Manager);
        window = new MainWindow { DataContext = host.Services.GetRequiredService<MainWindowViewModel>() };
        window.Show();
        dialogs.Owner = window;
        PageDialogs.Activate(window);
    }

    /// <summary>The page of type <typeparamref name="T"/>, opened in the main window.</summary>
    protected T Page<T>() where T : ElementNavBarViewModel
    {
        var page = Vm.Headers.OfType<HeaderViewModel>().SelectMany(header => header.Children).OfType<T>().Single();
        Vm.CurrentViewModel = page;
        window.UpdateLayout();
        return page;
    }

    /// <summary>A zone named <paramref name="name"/> added under <paramref name="parent"/> through the Zones page's add window; the Zones page stays open.</summary>
    protected async Task<GroupTreeUserControlViewModel> AddZone(LogicalElement parent, string name = "Guarded zone")
    {
        var zones = Page<GroupTreeUserControlViewModel>();
        zones.SelectedLogicalElement = parent;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddGroupWindowViewModel>(w.DataContext);
            vm.Name = name;
            vm.AddElementCommand.Execute(w);
        };
        await Run(zones.AddElementCommand);
        return zones;
    }

    protected static async Task Run(ICommand command, object? parameter = null)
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
}
