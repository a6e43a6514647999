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

public class ApplicationButtonTests {
    // A click on the ribbon's application button opens its drop-down menu.
    [AvaloniaFact]
    public void ClickOnApplicationButton_OpensTheApplicationMenu() {
        var menu = new PopupMenu();
        menu.Items.Add(new ToolbarButtonItem { Header = "Exit" });
        var ribbon = new RibbonControl { ApplicationButtonContent = "File", ApplicationButtonDropDownControl = menu };
        ribbon.Pages.Add(new RibbonPage { Header = "Main" });
        var window = new Window { Width = 800, Height = 400, Content = new ToolbarManager { Child = ribbon } };
        window.Show();
        Avalonia.Threading.Dispatcher.UIThread.RunJobs();
        var button = window.GetVisualDescendants().OfType<RibbonApplicationButton>().Single();
        var center = button.TranslatePoint(new Point(button.Bounds.Width / 2, button.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Assert.True(menu.IsOpen);
        menu.IsOpen = false;
        window.Close();
    }
}
