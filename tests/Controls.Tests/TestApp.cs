using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using Zenlavo.AvaloniaUI.Themes.DeltaDesign;

[assembly: AvaloniaTestApplication(typeof(Controls.Tests.TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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
