/*
 * Drives a SpinEditor from the keyboard: it focuses the TextBox inside the editor's template,
 * selects its text, types digits, edits them with Backspace and commits with Enter, then checks
 * the numeric Value.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.Linq;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Controls.Tests.Editors;

public class SpinEditorInputTests {
    // Digits and Backspace typed into a SpinEditor reach its numeric mask, and Enter commits them to Value.
    [AvaloniaFact]
    public void TypedDigitsAndEnter_CommitTheValue() {
        var spin = new SpinEditor { Value = 1m };
        var window = new Window { Content = new StackPanel { Children = { spin, new TextBox() } } };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        var box = spin.GetVisualDescendants().OfType<TextBox>().First();
        box.Focus();
        box.SelectAll();
        Dispatcher.UIThread.RunJobs();
        // Trace: the selected "1" is replaced by "42", Backspace removes the "2" to leave "4",
        // typing "7" gives "47", and Enter commits it as 47m.
        window.KeyTextInput("42");
        window.KeyPress(Key.Back, RawInputModifiers.None, PhysicalKey.Backspace, null);
        window.KeyTextInput("7");
        window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, null);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(47m, spin.Value);
    }
}
