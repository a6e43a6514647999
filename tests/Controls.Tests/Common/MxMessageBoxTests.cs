/*
 * Drives MxMessageBox on the headless platform: an owner window is shown, the box is opened
 * without awaiting, UI jobs are pumped, and a pointer press and release is sent to one of its
 * buttons.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls;

namespace Controls.Tests.Common;

public class MxMessageBoxTests {
    // The box shows one button per choice; clicking one closes the box and returns that result.
    [AvaloniaFact]
    public void ShowAsync_ReturnsTheClickedButtonsResult() {
        var owner = new Window();
        owner.Show();
        // The task stays pending until a button is pressed; RunJobs lets the box open as an owned
        // window.
        var result = MxMessageBox.ShowAsync(owner, "Save changes?", "Pump", MessageBoxButtons.YesNoCancel);
        Dispatcher.UIThread.RunJobs();
        var box = owner.OwnedWindows.Single();
        // Only buttons with the MessageBoxButton class count, so other buttons in the box's
        // template are left out.
        var buttons = box.GetVisualDescendants().OfType<Button>().Where(b => b.Classes.Contains("MessageBoxButton")).ToList();
        Assert.Equal(new[] { "Yes", "No", "Cancel" }, buttons.Select(b => b.Content));
        // Centre of the No button in the box's coordinates, where the headless mouse input is
        // given.
        var no = buttons[1].TranslatePoint(new Point(buttons[1].Bounds.Width / 2, buttons[1].Bounds.Height / 2), box)!.Value;
        box.MouseDown(no, MouseButton.Left);
        box.MouseUp(no, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        Assert.True(result.IsCompleted);
        Assert.Equal(MessageBoxResult.No, result.Result);
    }
}
