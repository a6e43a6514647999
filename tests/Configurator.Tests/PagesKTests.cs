using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;
using TallaRen.Vesta.Configurator.Views.UserControls;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace Configurator.Tests;

/// <summary>Issue 12: the scripts page's commands and the ribbon's groups reached as a user reaches them.</summary>
public sealed class PagesKTests
{
    /// <summary>The scripts list offers the page's commands (add, remove, ...) on right click, like the other pages.</summary>
    [AvaloniaFact]
    public void Scripts_RightClickOnTheList_OffersThePageCommands()
    {
        var added = false;
        var page = new ScriptGridUserControl { DataContext = new PageCommands(() => added = true) };
        var window = new Window { Width = 800, Height = 500, Content = new ToolbarManager { Child = page } };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        var list = page.GetVisualDescendants().OfType<TreeListControl>().First();
        var menu = Assert.IsType<PopupMenu>(ToolbarManager.GetContextPopup(list));
        var center = list.TranslatePoint(new Point(list.Bounds.Width / 2, list.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Right);
        window.MouseUp(center, MouseButton.Right);
        Dispatcher.UIThread.RunJobs();
        Assert.True(menu.IsOpen);
        var add = Assert.Single(menu.ItemsSource!.Cast<MenuItem>());
        add.Command!.Execute(null);
        Assert.True(added);
        menu.IsOpen = false;
        window.Close();
    }

    public sealed class PageCommands(Action add)
    {
        public List<MenuItem> MenuItems { get; } = [new MenuItem { HeaderName = "Add", Visible = true, Command = new CommunityToolkit.Mvvm.Input.RelayCommand(add) }];
    }

    /// <summary>
    /// A page group the ribbon has no room for collapses to one button bearing its header (its items' glyph-only
    /// form would show nothing where glyphs are blank); a press on it opens the group's items.
    /// </summary>
    [AvaloniaFact]
    public void Ribbon_GroupWithoutRoom_CollapsesToAButtonThatOpensItsItems()
    {
        var page = new RibbonPage { Header = "Main" };
        foreach (var name in new[] { "File", "Panel", "Reports" })
        {
            var group = new RibbonPageGroup { Header = name };
            for (var i = 1; i <= 4; i++)
                group.Items.Add(new ToolbarButtonItem { Header = $"{name} command number {i}", Glyph = Zenlavo.AvaloniaUI.Icons.Basic.Print });
            page.Groups.Add(group);
        }

        var ribbon = new RibbonControl();
        ribbon.Pages.Add(page);
        var window = new Window { Width = 500, Height = 300, Content = new ToolbarManager { Child = ribbon } };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        var reports = page.Groups.Last();
        Assert.True(reports.IsCollapsed);
        var button = reports.GetVisualDescendants().OfType<PageGroupPopupButton>().Single();
        Assert.True(button.IsEffectivelyVisible);
        Assert.Equal("Reports", button.Header);
        Assert.DoesNotContain(reports.GetVisualDescendants().OfType<ToolbarButtonItem>(), item => item is not PageGroupPopupButton && item.IsEffectivelyVisible);

        var center = button.TranslatePoint(new Point(button.Bounds.Width / 2, button.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        var popup = (IPopup)button.DropDownControl!;
        Assert.True(popup.IsPopupOpen);
        Assert.Equal(4, ((RibbonPageGroup)((RibbonPopupControl)button.DropDownControl!).Child).Items.Count);
        popup.ClosePopup();
        window.Close();
    }
}
