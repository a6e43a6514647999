/*
 * Starts the configurator under Avalonia and holds the dependency-injection host, shared through
 * static properties. On a classic desktop start it shows a splash screen and reads
 * appsettings.json into an option object. It sets the theme, drops configuration entries whose
 * files are gone and sorts the rest newest first, then checks for updates. A database path comes
 * either from the first command-line argument, which is recorded and saved to the settings, or
 * from a start-path dialog. Start then builds the host, initializes the database, starts the host
 * and replaces the splash with the main window; OnExit stops and disposes the host.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Avalonia.Threading;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.Views.Windows;
using Zenlavo.AvaloniaUI.Controls;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using NLog;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UiSettings = TallaRen.Vesta.Common.UI.Settings;
using ResManager = TallaRen.Vesta.Common.ResManager;
using StartPathViewModel = TallaRen.Vesta.Configurator.ViewModels.Windows.StartPathViewModel;
using MainWindowViewModel = TallaRen.Vesta.Configurator.ViewModels.Windows.MainWindowViewModel;
using TallaRen.Vesta.Vesta.DB;

namespace TallaRen.Vesta.Configurator;

public sealed class App : Application
{
    public App()
    {
        // Subscribing in the constructor covers exceptions raised anywhere in the app domain from
        // the earliest point of the application's life.
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
    }

    /// <summary>
    /// Stays the desktop main window while startup runs; Start closes it after the main window is
    /// shown, or it is closed when the start-path dialog returns false.
    /// </summary>
    private Window splashScreen = null;
    /// <summary>
    /// Логгер проекта
    /// </summary>
    public static NLog.Logger Logger => NLog.LogManager.GetCurrentClassLogger();

    private static IHost host;
    /// <summary>
    /// Built from Program.CreateHostBuilder on first access and cached, so every later access,
    /// including through Services, returns the same host.
    /// </summary>
    public static IHost Host => host ?? (host = Program.CreateHostBuilder()!.Build());
    public static IServiceProvider Services => Host.Services;

    /// <summary>
    /// Кодировка модуля конфигурационного ПО
    /// </summary>
    public static Encoding DefaultEncoding => Encoding.GetEncoding(1251);
    
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Метод настройки микросервисов
    /// </summary>
    /// <param name="hostBuilder">Контекст</param>
    /// <param name="services">Контейнер микросервисов</param>
    public static void ConfigureServices(HostBuilderContext hostBuilder, IServiceCollection services)
    {
        // The "Database" section is used twice: once for AddDatabase and once bound as
        // UiSettings.Database options; "Settings" binds the window settings.
        services
            .AddDatabase(hostBuilder.Configuration.GetSection("Database"))
            .AddViewModels()
            .AddServices()
            .Configure<UiSettings.Database>(hostBuilder.Configuration.GetSection("Database"))
            .Configure<UiSettings.WindowSettings>(hostBuilder.Configuration.GetSection("Settings"));

    }

    /// <summary>
    /// Обработчик гобального исключения
    /// </summary>
    /// <param name="sender">Источник</param>
    /// <param name="e">Аргументы исключения</param>
    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // Exception objects that are not of type Exception are ignored entirely.
        if (e.ExceptionObject is Exception ex)
        {
            Logger.Error(ex.Message + Environment.NewLine + ex.StackTrace);
            // Only one level of inner exception is logged; deeper inner exceptions are not walked.
            if (ex.InnerException != null)
            {
                Logger.Error(ex.InnerException.Message + Environment.NewLine + ex.InnerException.StackTrace);
            }
            // Answering Yes saves pending repository changes; resolving the repository manager
            // builds the host if it does not exist yet.
            if (MxMessageBox.Show(null, $"{ResManager.ReporterMessage}{Environment.NewLine}{ResManager.SaveLastChanges}", null, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxResult.None) == MessageBoxResult.Yes)
            {
                Services.GetRequiredService<IRepositoryManager>().Save();
            }
        }
    }

    public override async void OnFrameworkInitializationCompleted()
    {
        // Set as the default for threads created afterwards, so later windows and view models
        // format with ru-RU.
        var culture = new CultureInfo("ru-RU");
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;

        switch (ApplicationLifetime)
        {
            // Any other lifetime skips the whole startup and goes straight to the base call.
            case IClassicDesktopStyleApplicationLifetime desktop:

                // The subtitle is the assembly version, or an empty string when the assembly has
                // no version.
                splashScreen = new Monitoring.Views.StartSplashScreen()
                {
                    DataContext = new Monitoring.ViewModels.StartSplashScreenViewModel()
                    {
                        Title = ResManager.Configurator,
                        Copyright = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright,
                        Subtitle = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? string.Empty
                    }
                };

                desktop.MainWindow = splashScreen;

                var filePath = System.IO.Path.Combine(AppContext.BaseDirectory, "appsettings.json");
                var jsonData = await File.ReadAllTextAsync(filePath);

                var option = new UiSettings.Option();
                // Values present in the JSON overwrite the defaults of the new option instance;
                // absent keys keep those defaults.
                JsonConvert.PopulateObject(jsonData, option);

                // Any theme value other than exactly "Dark" gives the light theme.
                Current.RequestedThemeVariant = option.Theme == "Dark" ? ThemeVariant.Dark : ThemeVariant.Light;

                // Looping over a ToList copy lets entries be removed from the original collection
                // without breaking the enumeration.
                option.Configurations.ToList().ForEach(item =>
                {
                    if (!File.Exists(item.FullPath))
                    {
                        option.Configurations.Remove(item);
                    }
                });

                option.Configurations = option.Configurations.OrderByDescending(it => it.LastOpen).ToList();

                await CheckVersion.CheckUpdates(option, splashScreen);

                // The first argument is treated as the database file path; for example
                // "C:\db\a.db" yields the connection string "Data Source=C:\db\a.db".
                if (desktop.Args?.Length > 0)
                {
                    option.Database.ConnectionStrings = "Data Source=" + desktop.Args[0];

                    // A matching entry needs the exact same path string; without one, the example
                    // path is added with Name "a.db" and FolderPath "C:\db".
                    var config = option.Configurations.FirstOrDefault(item => item.FullPath == desktop.Args[0]);
                    if (config != null)
                    {
                        config.LastOpen = DateTime.Now;
                    }
                    else
                    {
                        option.Configurations.Add(new UiSettings.Configuration
                        {
                            FullPath = desktop.Args[0],
                            Name = System.IO.Path.GetFileName(desktop.Args[0]),
                            LastOpen = DateTime.Now,
                            FolderPath = System.IO.Path.GetDirectoryName(desktop.Args[0])
                        });
                    }
                    var jsonString = JsonConvert.SerializeObject(option, Formatting.Indented);
                    
                    // Only this branch writes the settings file, so the pruned and sorted list is
                    // persisted only when a path came from the command line.
                    await File.WriteAllTextAsync(filePath, jsonString);

                    // Start is posted to the UI thread instead of awaited here, so this method
                    // reaches the base call before the host starts.
                    Dispatcher.UIThread.Post(async void () => await Start());
                }
                else
                {
                    // The dialog is modal over the splash; a true result means a configuration was
                    // chosen and the host is started.
                    if (await new StartPathWindow()
                        {
                            DataContext = new StartPathViewModel(option),
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        }
                       .ShowDialog<bool>(desktop.MainWindow!))
                    {
                        Dispatcher.UIThread.Post(async void () => await Start());
                    }
                    else
                    {
                        splashScreen.Close();
                    }
                }
                break;
        }
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// Метод запуска хоста
    /// </summary>
    /// <returns>Асинхронный метод</returns>
    private async Task Start()
    {
        if (ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime desktop)
        {
            return;
        }

        // Reading Host here builds the host if nothing has accessed it before.
        var startHost = Host;

        // DbInitializer is resolved inside its own scope, so scoped services it uses are disposed
        // before the host starts.
        using (var scope = Services.CreateScope())
        {
            await scope.ServiceProvider.GetRequiredService<DbInitializer>().InitializeAsync();
        }

        await startHost.StartAsync();

        // The main window replaces the splash as desktop main window before the splash is closed.
        desktop.MainWindow = new MainWindow
        {
            DataContext = startHost.Services.GetRequiredService<MainWindowViewModel>()
        };

        // The exit handler is attached only after the host has started, so there is always a
        // started host to stop.
        desktop.Exit += OnExit;
        desktop.MainWindow.Show();

        splashScreen.Close();
    }

    private static async void OnExit(object? sender, ControlledApplicationLifetimeExitEventArgs e)
    {
        try
        {
            // Stopping inside a using also disposes the host; any failure is logged and not
            // rethrown.
            using (var stopHost = Host)
            {
                await stopHost.StopAsync();
            }
        } 
        catch (Exception ex)
        {
            Logger.Error(ex, ex.Message);
        }
    }
}
