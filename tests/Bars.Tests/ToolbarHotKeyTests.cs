using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;

namespace Bars.Tests;

public class ToolbarHotKeyTests {
    sealed class CountingCommand : System.Windows.Input.ICommand {
        public int Runs;
        public bool CanExecute(object? parameter) => true;
        public void Execute(object? parameter) => Runs++;
        public event System.EventHandler? CanExecuteChanged { add { } remove { } }
    }

    // A toolbar button's command runs when its hot key (Ctrl+S) is pressed in the window, and not on
    // another key.
    [AvaloniaFact]
    public void ToolbarButtonCommand_RunsOnItsHotKey() {
        var save = new CountingCommand();
        var toolbar = new Toolbar { ToolbarName = "File" };
        toolbar.Items.Add(new ToolbarButtonItem { Header = "Save", Command = save, HotKey = new MxKeyGesture(Key.S, KeyModifiers.Control) });
        var manager = new ToolbarManager { Focusable = true, Child = new ToolbarContainerControl { Items = { toolbar } } };
        var window = new Window { Content = manager };
        window.Show();
        // Focus is one for the whole headless session: it is put inside this window, where the key goes.
        manager.Focus();
        Dispatcher.UIThread.RunJobs();
        window.KeyPress(Key.D, RawInputModifiers.Control, PhysicalKey.D, "d");
        Assert.Equal(0, save.Runs);
        window.KeyPress(Key.S, RawInputModifiers.Control, PhysicalKey.S, "s");
        Assert.Equal(1, save.Runs);
    }
}
