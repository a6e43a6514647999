/*
 * Builds a ribbon page in a 500-pixel-wide window whose first group holds eight long-captioned
 * buttons, so the Events group has to collapse to a popup button. A click on that button must open
 * a drop-down that shows the group's check item. Click moves the mouse to a control's centre in
 * top-level coordinates, presses and releases the left button, and pumps the dispatcher so the
 * popup opens before the assertions run.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;

namespace Controls.Tests.Ribbon;

public class CollapsedGroupTests {
    static void Click(TopLevel root, Control control) {
        // TranslatePoint yields null when the control is not in root's visual tree; the ! relies
        // on the control being shown.
        var center = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), root)!.Value;
        root.MouseMove(center);
        root.MouseDown(center, MouseButton.Left);
        root.MouseUp(center, MouseButton.Left);
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
    }

    // A group reduced to its button for want of room opens its items on a click anywhere on the
    // button.
    [AvaloniaFact]
    public void CollapsedGroupButton_OpensTheGroupsItems() {
        var page = new RibbonPage { Header = "Main" };
        var wide = new RibbonPageGroup { Header = "Wide" };
        for (int i = 0; i < 8; i++)
            wide.Items.Add(new ToolbarButtonItem { Header = "A rather long caption " + i });
        var events = new RibbonPageGroup { Header = "Events" };
        var showErrors = new ToolbarCheckItem { Header = "Errors", IsChecked = true };
        events.Items.Add(showErrors);
        events.Items.Add(new ToolbarButtonItem { Header = "Clear the log" });
        page.Groups.Add(wide);
        page.Groups.Add(events);
        var ribbon = new RibbonControl();
        ribbon.Pages.Add(page);
        var window = new Window { Width = 500, Height = 300, Content = new ToolbarManager { IsWindowManager = true, Child = ribbon } };
        window.Show();
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        // The wide group takes the available room, so Events must already be collapsed before
        // anything is clicked.
        Assert.True(events.IsCollapsed);

        // Only the visible popup button headed Events is taken; Single fails unless exactly one
        // matches.
        var button = window.GetVisualDescendants().OfType<PageGroupPopupButton>().Single(b => b.IsEffectivelyVisible && b.Header as string == "Events");
        Click(window, button);
        // The group's drop-down shows its items, the toggle among them.
        var popupGroup = ((RibbonPopupControl)button.DropDownControl).Child;
        // A non-null top level shows that the popup's content has been attached to a visual tree,
        // that is, actually opened.
        Assert.NotNull(TopLevel.GetTopLevel(popupGroup));
        var toggle = popupGroup.GetVisualDescendants().OfType<ToolbarCheckItem>().Single();
        Assert.True(toggle.IsEffectivelyVisible);
        Assert.Equal("Errors", toggle.Header);

        window.Close();
    }
}
