using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Parnas.Tests.TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace Parnas.Tests;

public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
