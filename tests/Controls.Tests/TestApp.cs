using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using Zenlavo.AvaloniaUI.Themes.DeltaDesign;

[assembly: AvaloniaTestApplication(typeof(Controls.Tests.TestApp))]

namespace Controls.Tests;

public class TestApp : Application
{
    public override void Initialize() {
        Styles.Add(new FluentTheme());
        Styles.Add(new DeltaDesignTheme());
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
