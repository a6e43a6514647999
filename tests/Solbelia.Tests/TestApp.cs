using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Platform;
using Avalonia.Headless;
using Avalonia.Platform.Storage;
using Avalonia.Themes.Fluent;
using System.Reflection;

[assembly: AvaloniaTestApplication(typeof(Solbelia.Tests.TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace Solbelia.Tests;

public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .With<IStorageProviderFactory>(new SavePicker());

    /// <summary>
    /// The desktop lifetime the save dialogs look for their window in (the headless session allows
    /// no lifetime of its own, so the field is set directly).
    /// </summary>
    public static void UseDesktopLifetime() =>
        typeof(Application).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(field => field.FieldType == typeof(IApplicationLifetime))
            .SetValue(Application.Current, new ClassicDesktopStyleApplicationLifetime { MainWindow = new Window() });
}

/// <summary>
/// A save picker that picks <see cref="Path"/>. Avalonia lets no code implement its storage
/// interfaces, so they are proxies answering the calls the save dialog makes.
/// </summary>
public class SavePicker : DispatchProxy, IStorageProviderFactory
{
    public static string Path { get; set; } = "";

    public IStorageProvider CreateProvider(TopLevel topLevel) => Create<IStorageProvider, SavePicker>();

    protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
    {
        nameof(IStorageProvider.SaveFilePickerAsync) => Task.FromResult<IStorageFile?>(Create<IStorageFile, SavePicker>()),
        "get_" + nameof(IStorageFile.Path) => new Uri(Path),
        _ => throw new NotSupportedException(method.Name)
    };
}
