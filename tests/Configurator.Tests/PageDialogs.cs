using System.Reflection;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using TallaRen.Vesta.Configurator.Services.Interfaces;

namespace Configurator.Tests;

/// <summary>The program's dialogs as a user answers them: opened over the main window, then answered through <see cref="Answer"/>.</summary>
internal sealed class PageDialogs : IDialogService
{
    public Window Owner { get; set; } = null!;
    public Action<Window> Answer { get; set; } = w => w.Close(false);
    public List<string> Opened { get; } = [];
    public Window? LastWindow { get; private set; }
    public string SavePath { get; set; } = "";
    public string OpenPath { get; set; } = "";

    /// <summary>
    /// Makes the main window the one message boxes take as their owner (headless windows get no activation
    /// from a window manager, so the control library's window manager would still name a closed window).
    /// </summary>
    public static void Activate(Window window) =>
        typeof(Zenlavo.AvaloniaUI.Controls.Internal.WindowManager).GetField("activeWindow", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(Zenlavo.AvaloniaUI.Controls.Internal.WindowManager.Default, window);

    public async Task<bool> ShowDialog(Window window, Window? owner = null)
    {
        Opened.Add(window.GetType().Name);
        LastWindow = window;
        var answer = Answer;
        Answer = w => w.Close(false);
        window.Opened += (_, _) => Dispatcher.UIThread.Post(() => answer(window));
        var result = await window.ShowDialog<bool>(Owner);
        Activate(Owner);
        return result;
    }

    public Task<T> ShowDialogWithResult<T>(Window window, Window? owner = null) => throw new NotSupportedException();

    public Task<IStorageFile?> SaveDialog(FilePickerSaveOptions filePickerSaveOptions, TopLevel window) =>
        Task.FromResult<IStorageFile?>(ReportTests.StorageFile.For(SavePath));

    public Task<IReadOnlyList<IStorageFile>> OpenDialog(FilePickerOpenOptions options, TopLevel window) =>
        Task.FromResult<IReadOnlyList<IStorageFile>>([ReportTests.StorageFile.For(OpenPath)]);

    public Task<IReadOnlyList<IStorageFolder>> OpenFolderDialog(TopLevel window) => throw new NotSupportedException();

    public Task<IReadOnlyList<IStorageFile>> MultiOpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();
}
