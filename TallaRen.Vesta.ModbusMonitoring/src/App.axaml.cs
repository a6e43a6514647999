using System;
using System.IO;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Newtonsoft.Json;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.ModbusMonitoring.ViewModels;
using TallaRen.Vesta.ModbusMonitoring.Views;

namespace TallaRen.Vesta.ModbusMonitoring;

public sealed partial class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
        // The texts the main window's ribbon takes as resources (headers and hints).
        Resources["File"] = ResManager.File;
        Resources["View"] = ResManager.View;
        Resources["Connect"] = ResManager.Connect;
        Resources["Disconnect"] = ResManager.Disconnect;
        Resources["ShowRegister"] = ResManager.ShowRegister;
        Resources["HideRegister"] = ResManager.HideRegister;
        Resources["About"] = ResManager.About;
        Resources["SystemsStates"] = ResManager.SystemsStates;
        Resources["CommandsDescription"] = ResManager.CommandsDescription;
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // The settings file is optional; malformed JSON throws.
            var settingsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
            var option = File.Exists(settingsPath)
                ? JsonConvert.DeserializeObject<Option>(File.ReadAllText(settingsPath)) ?? new Option()
                : new Option();
            desktop.MainWindow = new MainWindow { DataContext = new MainViewModel(option) };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
