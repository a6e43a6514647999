using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;

namespace Controls.Tests.Ribbon;

public class ApplicationButtonTests {
    // A click on the ribbon's application button opens its drop-down menu. A second click closes it: the press
    // falls outside the menu, on the item the pointer is over, so the manager leaves the menu to
    // the button, which closes it.
    [AvaloniaFact]
    public void ClickOnApplicationButton_OpensTheApplicationMenu_SecondClickClosesIt() {
        var menu = new PopupMenu();
        menu.Items.Add(new ToolbarButtonItem { Header = "Exit" });
        var ribbon = new RibbonControl { ApplicationButtonContent = "File", ApplicationButtonDropDownControl = menu };
        ribbon.Pages.Add(new RibbonPage { Header = "Main" });
        // The headless popups share the window's screen origin: the ribbon sits below the menu's
        // area so that the press on the button is outside the open menu, as on a real screen.
        var content = new DockPanel();
        content.Children.Add(new Border { Height = 200, [DockPanel.DockProperty] = Dock.Top });
        content.Children.Add(ribbon);
        var window = new Window { Width = 800, Height = 500, Content = new ToolbarManager { IsWindowManager = true, Child = content } };
        window.Show();
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        var button = window.GetVisualDescendants().OfType<RibbonApplicationButton>().Single();
        var center = button.TranslatePoint(new Point(button.Bounds.Width / 2, button.Bounds.Height / 2), window)!.Value;
        window.MouseMove(center);
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Assert.True(menu.IsOpen);

        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Assert.False(menu.IsOpen);
        window.Close();
    }

    // A key tip bound on the ribbon reaches its application button.
    [AvaloniaFact]
    public void BoundApplicationButtonKeyTip_ReachesTheButton() {
        var ribbon = new RibbonControl { DataContext = "F" };
        ribbon.Bind(RibbonControl.ApplicationButtonKeyTipProperty, new Binding());
        ribbon.Pages.Add(new RibbonPage { Header = "Main" });
        var window = new Window { Content = new ToolbarManager { IsWindowManager = true, Child = ribbon } };
        window.Show();
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        Assert.Equal("F", window.GetVisualDescendants().OfType<RibbonApplicationButton>().Single().KeyTip);
        window.Close();
    }
}
