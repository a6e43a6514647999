/*
 * Starts the desktop application: the constructor registers extra text encodings, and XAML loads
 * during Initialize. After framework startup it fixes the default culture, reads optional settings
 * from a JSON file beside the executable and sets a splash window as main window. It then replaces
 * the splash with the main window, whose view model receives the settings. Desktop setup runs only
 * under the classic desktop lifetime.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.Monitoring.Views;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Newtonsoft.Json;
using CodePagesEncodingProvider = System.Text.CodePagesEncodingProvider;
using Common = TallaRen.Vesta.Common;
using Encoding = System.Text.Encoding;
using NLog;

namespace TallaRen.Vesta.Monitoring;

public sealed partial class App : Application
{
    public App()
    {
        // Makes legacy code pages available through Encoding.GetEncoding, so this must run before
        // any such lookup.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    /// <summary>
    /// Each access asks LogManager for the logger again, since the property holds no cached
    /// instance.
    /// </summary>
    internal static Logger Logger => LogManager.GetCurrentClassLogger();

    public override void OnFrameworkInitializationCompleted()
    {
        // Threads without an explicitly set culture then format numbers and dates with Russian
        // conventions.
        CultureInfo cultureInfo = new CultureInfo("ru-RU");
        CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
        CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            string settingsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
            var settings = new Option();
            if (File.Exists(settingsPath))
            {
                // A missing file or a JSON literal null leaves default settings.
                settings = JsonConvert.DeserializeObject<Option>(File.ReadAllText(settingsPath)) ?? new Option();
            }
            var startSplashScreen = new StartSplashScreen
            {
                DataContext = new StartSplashScreenViewModel
                {
                    Title = Common.ResManager.Poller,
                    Copyright = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false))
                        .Copyright,
                    Subtitle = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? string.Empty,
                }
            };

            desktop.MainWindow = startSplashScreen;
            desktop.MainWindow = new MainWindow
            {
                DataContext = new MainWindowViewModel(settings),
            };
            desktop.MainWindow.Show();

            // The splash is closed only after the main window is shown.
            startSplashScreen.Close();
        }

        base.OnFrameworkInitializationCompleted();
    }
}
