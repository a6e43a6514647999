using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.Themes.Fluent;
using SyvaRa.MessageBox;

[assembly: AvaloniaTestApplication(typeof(Solbelia.App.Tests.TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace Solbelia.App.Tests;

public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

/// <summary>
/// Answers the program's message boxes as a user would: each MessageBoxWindow that opens is
/// recorded and the button with the next answer's caption is clicked.
/// </summary>
public sealed class MessageBoxAnswers : IDisposable
{
    readonly Queue<string> answers;
    readonly IDisposable subscription;
    public List<string> Messages { get; } = new();

    public MessageBoxAnswers(params string[] answers)
    {
        this.answers = new Queue<string>(answers);
        subscription = Window.WindowOpenedEvent.AddClassHandler<MessageBoxWindow>((window, _) =>
        {
            var vm = (MessageBoxViewModel)window.DataContext!;
            Messages.Add(vm.Message);
            var answer = this.answers.Dequeue();
            Dispatcher.UIThread.Post(() => vm.Buttons.First(b => Equals(b.Content, answer)).ClickCommand.Execute(null));
        });
    }

    public void Dispose() => subscription.Dispose();
}
