/*
 * Shows a TextEditor set to delayed posting with a 5000 ms delay, types into it, shortens the
 * delay to 100 ms mid-edit, then moves focus to another TextBox and checks that EditorValue holds
 * the typed text. The dispatcher is pumped after showing the window and after the focus change so
 * layout and posting jobs run.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Controls.Tests.Editors;

public class DelayedPostTests {
    // In delayed post mode, text typed before the delay is changed is still posted when focus leaves.
    [AvaloniaFact]
    public void TypedText_IsPostedAfterTheDelayChanges() {
        var editor = new TextEditor { EditorValuePostMode = PostMode.Delayed, EditorValuePostDelay = 5000 };
        var other = new TextBox();
        var window = new Window { Content = new StackPanel { Children = { editor, other } } };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        // Key text input goes to the focused element, so focus goes to the TextBox inside the
        // editor's template rather than the editor itself.
        editor.GetVisualDescendants().OfType<TextBox>().First().Focus();
        window.KeyTextInput("ab");
        editor.EditorValuePostDelay = 100;
        other.Focus();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal("ab", editor.EditorValue);
    }
}
