using Avalonia;
using Microsoft.Extensions.Hosting;
using System;
using System.Text;
using Zenlavo.AvaloniaUI.Controls;

namespace TallaRen.Vesta.Configurator;

/// <summary>
/// Точка входа конфигуратора
/// </summary>
internal static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // App.DefaultEncoding asks for code page 1251, which needs the code-page provider.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UsePlatformDetect()
        .UseNORBETRAServices()
        .LogToTrace();

    /// <summary>
    /// The host reads appsettings.json from the program's folder (App writes the chosen database
    /// path there before the host is built), not from the working directory.
    /// </summary>
    public static IHostBuilder CreateHostBuilder() => Host.CreateDefaultBuilder()
        .UseContentRoot(AppContext.BaseDirectory)
        .ConfigureServices(App.ConfigureServices);
}
