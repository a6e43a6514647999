/*
 * Headless Avalonia application that the assembly attribute names as the start point for the
 * CommonUI tests.
 */
using Avalonia;
using Avalonia.Headless;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(CommonUI.Tests.TestApp))]

namespace CommonUI.Tests;

public sealed class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
