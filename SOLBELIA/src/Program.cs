using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls;

namespace SOLBELIA;

internal static class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .UseNORBETRAServices()
            .LogToTrace();
}
