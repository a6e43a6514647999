using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Platform;
using Avalonia.Headless;
using Avalonia.Platform.Storage;
using System.Reflection;
using Monitoring.Tests;
using TallaRen.Vesta.Monitoring;
using Zenlavo.AvaloniaUI.Controls;

[assembly: AvaloniaTestApplication(typeof(TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace Monitoring.Tests;

/// <summary>
/// Monitoring's App (its theme) on the headless platform; the file pickers answer with the path a
/// test puts in <see cref="Picker.Path"/>.
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UseNORBETRAServices()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .With<IStorageProviderFactory>(new Picker())
            .AfterSetup(_ => MonitoringTests.AnswerDialogs());

    /// <summary>
    /// The desktop lifetime the commands look for their window in, with a headless main window
    /// (the headless session allows no lifetime of its own, so the field is set directly).
    /// </summary>
    public static void UseDesktopLifetime()
    {
        if (Application.Current!.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime)
        {
            return;
        }

        typeof(Application).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(field => field.FieldType == typeof(IApplicationLifetime))
            .SetValue(Application.Current, new ClassicDesktopStyleApplicationLifetime { MainWindow = new Window() });
    }
}

/// <summary>
/// File pickers that pick <see cref="Path"/> (nothing when it is null). Avalonia lets no code
/// implement its storage interfaces, so they are proxies answering the calls the view model makes.
/// </summary>
public class Picker : DispatchProxy, IStorageProviderFactory
{
    public static string? Path { get; set; }

    private string? file;

    public IStorageProvider CreateProvider(TopLevel topLevel) => DispatchProxy.Create<IStorageProvider, Picker>();

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        switch (method!.Name)
        {
            case nameof(IStorageProvider.OpenFilePickerAsync):
                return Task.FromResult<IReadOnlyList<IStorageFile>>(Path is null ? [] : [File(Path)]);
            case nameof(IStorageProvider.SaveFilePickerAsync):
                return Task.FromResult(Path is null ? null : File(Path));
            case "get_" + nameof(IStorageFile.Path):
                return new Uri(file!);
            case "get_" + nameof(IStorageFile.Name):
                return System.IO.Path.GetFileName(file);
            case "get_CanOpen" or "get_CanSave":
                return true;
            case nameof(IDisposable.Dispose):
                return null;
            default:
                throw new NotSupportedException(method.Name);
        }
    }

    private static IStorageFile File(string path)
    {
        var proxy = DispatchProxy.Create<IStorageFile, Picker>();
        ((Picker)(object)proxy).file = path;
        return proxy;
    }
}
