using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;
using Zenlavo.AvaloniaUI.Themes.DeltaDesign;

[assembly: AvaloniaTestApplication(typeof(Bars.Tests.TestApp))]

// Hot keys go through input hooks shared by the whole headless session: this test has a process of its own.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Bars.Tests;

public class TestApp : Application
{
    public override void Initialize() {
        Styles.Add(new FluentTheme());
        Styles.Add(new DeltaDesignTheme());
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
