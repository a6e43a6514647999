using System.Reflection;
using Avalonia.Headless.XUnit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using Xunit;
using UiSettings = TallaRen.Vesta.Common.UI.Settings;

namespace Configurator.Tests;

/// <summary>
/// The Configurator's start path as App runs it: appsettings.json beside the program names the
/// project file, App.Host is built from it (Program.CreateHostBuilder + App.ConfigureServices),
/// DbInitializer prepares the file, the main window's view model is resolved with every page.
/// </summary>
public sealed class ConfiguratorTests
{
    private static readonly string SettingsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");

    private static string NewSvcPath() => Path.Combine(Path.GetTempPath(), $"configurator-test-{Guid.NewGuid():N}.svc");

    /// <summary>What App writes into appsettings.json once the project file is chosen.</summary>
    private static void WriteSettings(string svcPath)
    {
        var option = new UiSettings.Option();
        JsonConvert.PopulateObject(File.ReadAllText(SettingsPath), option);
        option.Database.ConnectionStrings = "Data Source=" + svcPath;
        File.WriteAllText(SettingsPath, JsonConvert.SerializeObject(option, Formatting.Indented));
    }

    /// <summary>A host for another project file, built as App builds its own (App.ConfigureServices).</summary>
    private static IHost BuildHost(string contentRoot, Dictionary<string, string?>? settings = null) =>
        Host.CreateDefaultBuilder()
            .UseContentRoot(contentRoot)
            .ConfigureAppConfiguration(builder => builder.AddInMemoryCollection(settings ?? []))
            .ConfigureServices(App.ConfigureServices)
            .Build();

    private static async Task Initialize(IServiceProvider services)
    {
        using var scope = services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<DbInitializer>().InitializeAsync();
    }

    [AvaloniaFact]
    public async Task Start_BuildsHost_InitialisesDatabase_ResolvesMainWindowWithEveryPage()
    {
        var svc = NewSvcPath();
        WriteSettings(svc);
        // Other tests may have built App's host from earlier settings; the program builds it once, after writing them.
        typeof(App).GetField("host", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);

        var host = App.Host;
        await Initialize(host.Services);

        Assert.True(File.Exists(svc));
        using (var scope = host.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<IVestaDb>();
            Assert.Equal(4, await db.Groups.CountAsync(item => item.IsGeneralGroup));
            Assert.True(await db.GeneralSettings.AnyAsync());
        }

        var vm = host.Services.GetRequiredService<MainWindowViewModel>();
        Assert.Equal(4, host.Services.GetRequiredService<IRepositoryManager>().GeneralGroups.Count);
        Assert.IsType<GeneralUserControlViewModel>(vm.CurrentViewModel);

        // The main window as App shows it; each page is laid out in it as the user opens it.
        var window = new MainWindow { DataContext = vm };
        window.Show();
        var pages = vm.Headers.OfType<HeaderViewModel>().SelectMany(header => header.Children).ToList();
        Assert.Equal(14, pages.Count);
        foreach (var page in pages)
        {
            vm.CurrentViewModel = page;
            window.UpdateLayout();
            Assert.NotNull(vm.CurrentUserControl);
            Assert.Same(page, vm.CurrentUserControl!.DataContext);
            Assert.True(vm.CurrentUserControl.IsArrangeValid, page.Name);
            Assert.False(string.IsNullOrEmpty(page.Name));
        }
        window.Close();
    }

    [AvaloniaFact]
    public async Task OpeningAnExistingSvc_KeepsItsData_AndSeedsNothingTwice()
    {
        var svc = NewSvcPath();
        var settings = new Dictionary<string, string?> { ["Database:ConnectionStrings"] = "Data Source=" + svc };

        using (var first = BuildHost(AppContext.BaseDirectory, settings))
        {
            await Initialize(first.Services);
            using var scope = first.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<IVestaDb>();
            (await db.Groups.FirstAsync(item => item.IsGeneralGroup)).Name = "renamed zone";
            db.SaveChanges();
        }
        SqliteClear();

        using var second = BuildHost(AppContext.BaseDirectory, settings);
        await Initialize(second.Services);
        using (var scope = second.Services.CreateScope())
        {
            var db = scope.ServiceProvider.GetRequiredService<IVestaDb>();
            Assert.Equal(4, await db.Groups.CountAsync(item => item.IsGeneralGroup));
            Assert.True(await db.Groups.AnyAsync(item => item.Name == "renamed zone"));
        }
    }

    private static void SqliteClear() => Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
}
