using System.Text;
using Avalonia;
using Avalonia.Headless;
using Configurator.Tests;
using TallaRen.Vesta.Configurator;
using Zenlavo.AvaloniaUI.Controls;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
// The tests share the program's folder (its appsettings.json) and App's one host.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Configurator.Tests;

/// <summary>The Configurator's own App (its theme and resources) on the headless platform.</summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        // What Program.Main does before the app starts: App.DefaultEncoding needs code page 1251.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        return AppBuilder.Configure<App>()
            .UseNORBETRAServices()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
