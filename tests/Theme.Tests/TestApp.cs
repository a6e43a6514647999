using Avalonia;
using Avalonia.Headless;
using Zenlavo.AvaloniaUI.Themes.DeltaDesign;

[assembly: AvaloniaTestApplication(typeof(Theme.Tests.TestApp))]

namespace Theme.Tests;

public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new DeltaDesignTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
