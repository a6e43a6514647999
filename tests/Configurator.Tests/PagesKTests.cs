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

/// <summary>The scripts page's commands and the ribbon's groups reached as a user reaches them.</summary>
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

/// <summary>The Keyboards and Access keys pages as a user works them (clicks on the keyboard view, the mode pickers, highlight).</summary>
public sealed class KeyboardPagesTests() : ProjectWindowTests("configurator-keyboards")
{
    /// <summary>A DCWF keyboard (10200005) whose LED 1 shows the keyboard's own device row.</summary>
    private static void Seed(TallaRen.Vesta.Vesta.DB.IRepositoryManager manager)
    {
        var device = TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(TallaRen.Vesta.Common.Enums.EDeviceType.DCWF);
        device.Name = "Keyboard";
        device.Address = 2;
        device.SerialNumber = "10200005";
        device.Setting = manager.GeneralSetting;
        TallaRen.Vesta.Vesta.DB.EntitiesHelper.KeyboardHelper.AddKeyboard(device);
        device.ChangeAddressString();
        manager.AddDevice(device);
        var element = new TallaRen.Vesta.Vesta.DB.Entities.LogicalElement { Device = device, Name = device.Name };
        manager.AddLogicalElements([element]);
        device.Keyboard.Leds.Single(item => item.Address == 1).DeviceLogicalElements.Add(element);
        manager.Save();
    }

    private static void Click(Window window, Control control)
    {
        var center = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>Picks the node of <paramref name="mode"/> in a mode picker's drop-down tree, as a click on it does.</summary>
    private static void Pick(TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxEditor editor, Enum mode)
    {
        editor.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        var tree = ((TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxPopupControl)editor.PopupContent!).GetVisualDescendants().OfType<TreeListControl>().Single();
        var node = tree.Nodes.SelectMany(root => root.Nodes.Prepend(root)).Select(item => item.Content).OfType<TallaRen.Vesta.Common.UI.Models.ModeElementNode>()
            .Single(item => Equals(item.ElementMode, mode));
        Assert.False(node.IsRoot);
        tree.FocusedItem = node;
        editor.ClosePopupCommand.Execute(Zenlavo.AvaloniaUI.Controls.Editors.PopupCloseMode.SelectedItemChangingByMouseOrTouch);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>A click on an LED of the keyboard view selects it (it stands out), and its mode picker lists the LED modes under their groups and sets the one picked.</summary>
    [AvaloniaFact]
    public async Task Keyboards_ClickOnAnLed_SelectsIt_AndItsModePickerSetsTheMode()
    {
        await OpenProject(Seed);
        var page = Page<TallaRen.Vesta.Configurator.ViewModels.UserControls.KeyboardGridUserControlViewModel>();
        page.SelectedKeyboard = page.Keyboards.Single();
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
        var led = page.SelectedKeyboard.Leds.Single(item => item.Address == 2);
        var view = window.GetVisualDescendants().OfType<TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF.LedDCWF>().Single(item => item.Led == led);

        Click(window, view.GetVisualDescendants().OfType<Avalonia.Controls.Shapes.Path>().First());
        Assert.Same(led, page.KeyboardViewModel.SelectedLed);
        Assert.NotEqual(Avalonia.Media.Brushes.Transparent, led.StatusElement);

        var picker = window.GetVisualDescendants().OfType<TallaRen.Vesta.Configurator.Templates.LedPropertyGrid>().Single()
            .GetVisualDescendants().OfType<TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxEditor>().First();
        Pick(picker, TallaRen.Vesta.Common.Enums.ELedMode.FireAny);
        Assert.Equal(TallaRen.Vesta.Common.Enums.ELedMode.FireAny, led.Mode);
        Assert.Equal(Avalonia.Media.Brushes.Red, led.Status[(int)led.LedColor]);
    }

    /// <summary>
    /// On the Keyboards page the Вид ribbon offers the page's jobs: its "edit keyboard element" button opens that window
    /// for the selected keyboard, and the print buttons show.
    /// </summary>
    [AvaloniaFact]
    public async Task Keyboards_RibbonButtons_OpenTheEditElementWindow()
    {
        await OpenProject(Seed);
        var page = Page<TallaRen.Vesta.Configurator.ViewModels.UserControls.KeyboardGridUserControlViewModel>();
        page.SelectedKeyboard = page.Keyboards.Single();
        var ribbon = window.FindControl<RibbonControl>("Ribbon")!;
        ribbon.SelectedPage = ribbon.Pages.Single(ribbonPage => Equals(ribbonPage.Header, TallaRen.Vesta.Common.ResManager.View));
        window.UpdateLayout();
        var buttons = ribbon.SelectedPage.Groups.SelectMany(group => group.Items).OfType<ToolbarButtonItem>().ToList();
        Assert.True(buttons.Single(item => Equals(item.Header, TallaRen.Vesta.Common.ResManager.PrintBlack)).IsEffectivelyVisible);

        await Run(buttons.Single(item => Equals(item.Header, TallaRen.Vesta.Common.ResManager.EditKeyboardElement)).Command!);
        Assert.Equal(nameof(TallaRen.Vesta.Configurator.Views.Windows.EditKeyboardElementWindow), dialogs.Opened.Last());
    }

    /// <summary>"Light" on the Keyboards page with an LED selected lights the device row the LED shows; a second "Light" puts it out.</summary>
    [AvaloniaFact]
    public async Task Keyboards_LightOnAnLed_LightsTheDeviceItShows()
    {
        await OpenProject(Seed);
        var page = Page<TallaRen.Vesta.Configurator.ViewModels.UserControls.KeyboardGridUserControlViewModel>();
        page.SelectedKeyboard = page.Keyboards.Single();
        var led = page.SelectedKeyboard.Leds.Single(item => item.Address == 1);
        await Run(page.KeyboardViewModel.ClickLedCommand, led);

        await Run(page.LightElementCommand);
        var lit = led.DeviceLogicalElements.Single().IsLight;
        await Run(page.LightElementCommand);
        Assert.True(lit);
        Assert.False(led.DeviceLogicalElements.Single().IsLight);
    }

    /// <summary>
    /// The Access keys grid's Keyboards cell takes the keyboards ticked in its drop-down (OK), and "Light" on the key then
    /// lights that keyboard's row on the Keyboards page.
    /// </summary>
    [AvaloniaFact]
    public async Task AccessKeys_KeyboardsCellPick_ThenLight_LightsTheKeyboard()
    {
        await OpenProject(manager =>
        {
            Seed(manager);
            manager.AddAccessKey(new TallaRen.Vesta.Vesta.DB.Entities.AccessKey { Name = "Key 1", Code = "00AB12CD", Action = TallaRen.Vesta.Common.Enums.EAccessKeyAction.StopSound });
            manager.Save();
        });
        var page = Page<TallaRen.Vesta.Configurator.ViewModels.UserControls.AccessKeysGridViewModel>();
        var key = page.AccessKeys.Single();
        var keyboard = Manager.Keyboards.Single(item => item.Device.SerialNumber == "10200005");
        Dispatcher.UIThread.RunJobs();
        var cell = window.GetVisualDescendants().OfType<TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxEditor>()
            .Single(item => ReferenceEquals(item.ItemsSource, page.Keyboards));

        Click(window, cell);
        Click(window, cell);
        // The grid opens the cell's editor on the press and hands the clicks on to it once the next frame is rendered:
        // they have landed when the editor holds the focus.
        for (var i = 0; i < 50 && !cell.IsKeyboardFocusWithin; i++) await Task.Delay(100);
        cell.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        ((TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxPopupControl)cell.PopupContent!).GetVisualDescendants().OfType<TreeListControl>().Single()
            .Nodes.Single(node => node.Content == keyboard).IsChecked = true;
        var ok = cell.GetVisualDescendants().OfType<Avalonia.Controls.Primitives.Popup>().Single(item => item.Name == "PART_EditorPopup")
            .Child!.GetVisualDescendants().OfType<Button>().Single(item => item.Name == "PART_PopupOkButton");
        Assert.True(ok.IsEffectivelyVisible);
        ok.Command!.Execute(ok.CommandParameter);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal([keyboard], key.Keyboards);

        page.SelectedAccessKey = key;
        await Run(page.LightElementCommand);
        var lit = keyboard.IsLight;
        await Run(page.LightElementCommand);
        Assert.True(lit);
    }

    /// <summary>The lit brush the code and name cells show (the "Подсветить" highlight).</summary>
    private static bool IsLitBrush(object? brush) => brush is Avalonia.Media.ISolidColorBrush { Color: var color } && color == Avalonia.Media.Color.FromUInt32(0xA0FFD54F);

    /// <summary>
    /// An access key's row: its code cell shows the highlight while the key is lit, and its Keyboards cell takes no pick for a
    /// Delete code (no keyboard holds one) while its Panels and Buttons cells do.
    /// </summary>
    [AvaloniaFact]
    public async Task AccessKeys_Row_CodeCellShowsTheLight_AndKeyboardsCellIsShutForADeleteCode()
    {
        await OpenProject(manager =>
        {
            Seed(manager);
            manager.AddAccessKey(new TallaRen.Vesta.Vesta.DB.Entities.AccessKey { Name = "Key 1", Code = "00AB12CD", Action = TallaRen.Vesta.Common.Enums.EAccessKeyAction.Delete });
            manager.Save();
        });
        var page = Page<TallaRen.Vesta.Configurator.ViewModels.UserControls.AccessKeysGridViewModel>();
        page.SelectedAccessKey = page.AccessKeys.Single();
        await Run(page.LightElementCommand);
        Dispatcher.UIThread.RunJobs();
        var code = window.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Editors.TextEditor>().Single(item => Equals(item.EditorValue, "00AB12CD"));
        var lit = IsLitBrush(code.Background);
        var cells = window.GetVisualDescendants().OfType<TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxEditor>().ToList();
        bool Enabled(object items) => cells.Single(item => ReferenceEquals(item.ItemsSource, items)).IsEnabled;

        Assert.True(lit);
        Assert.False(Enabled(page.Keyboards));
        Assert.True(Enabled(page.Panels) && Enabled(page.KeyboardElements));
        await Run(page.LightElementCommand);
        Dispatcher.UIThread.RunJobs();
        Assert.False(IsLitBrush(code.Background));
    }

    /// <summary>A keyboard lit by "Подсветить" (here from a key it holds) shows the highlight in its name cell on the Keyboards page.</summary>
    [AvaloniaFact]
    public async Task Keyboards_LitKeyboard_ShowsTheLightInItsNameCell()
    {
        await OpenProject(Seed);
        var page = Page<TallaRen.Vesta.Configurator.ViewModels.UserControls.KeyboardGridUserControlViewModel>();
        var keyboard = page.Keyboards.Single();
        keyboard.Name = "Board 1";
        keyboard.IsLight = true;
        Dispatcher.UIThread.RunJobs();
        var name = window.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Editors.TextEditor>().Single(item => Equals(item.EditorValue, "Board 1"));
        var lit = IsLitBrush(name.Background);
        keyboard.IsLight = false;
        Dispatcher.UIThread.RunJobs();

        Assert.True(lit);
        Assert.False(IsLitBrush(name.Background));
    }
}

/// <summary>The keyboard panel job: get version against the panel stand-in.</summary>
public sealed partial class PanelJobsTests
{
    /// <summary>Get version on a keyboard (catalogue mode Keyboard) answers its version, not "no connection".</summary>
    [AvaloniaFact]
    public async Task Get_version_of_a_keyboard_answers_its_version()
    {
        var config = Path.Combine(dir, "kbdver.json");
        File.WriteAllText(config, """{"panels":[{"address":1,"serial":10300101},{"address":2,"serial":10200005,"type":18,"version":7,"format":2}]}""");
        var port = await StartPanel($" --config \"{config}\"");
        var services = await Open("kbdver");
        var manager = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<TallaRen.Vesta.Vesta.DB.IRepositoryManager>(services);
        var device = TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(TallaRen.Vesta.Common.Enums.EDeviceType.DCWF);
        device.Name = "Keyboard";
        device.SerialNumber = "10200005";
        TallaRen.Vesta.Vesta.DB.EntitiesHelper.KeyboardHelper.AddKeyboard(device);
        manager.AddDevice(device);
        manager.Save();

        var versions = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<TallaRen.Vesta.Configurator.ViewModels.Windows.GetVersionViewModel>(services);
        versions.ComPort = port;
        versions.SelectedElements = [device];
        var window = new Window();
        window.Show();
        await versions.GetVersionsCommand.ExecuteAsync(window);

        Assert.Equal((7u, 2u), (device.Keyboard.Version, device.Keyboard.Format));
        Assert.DoesNotContain(TallaRen.Vesta.Common.ResManager.ComPortNoConnect, messages);
    }
}
