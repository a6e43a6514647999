using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Controls.Tests.Editors;

public class ButtonEditorTests {
    // A button setting added at runtime to the editor's own Buttons list shows up as a button.
    [AvaloniaFact]
    public void ButtonAddedAtRuntime_IsShown() {
        var editor = new ButtonEditor();
        new Window { Content = editor }.Show();
        Dispatcher.UIThread.RunJobs();
        editor.Buttons.Add(new ButtonSettings { Content = "go" });
        Dispatcher.UIThread.RunJobs();
        Assert.Contains(editor.GetVisualDescendants().OfType<Button>(), b => Equals(b.Content, "go"));
    }
}
