using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Solbelia.Tests.TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace Solbelia.Tests;

public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
