using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Ribbon;

namespace Configurator.Tests;

/// <summary>
/// The Вид ribbon's settings buttons and its "Системы" group, with the main window shown as App shows it.
/// </summary>
public sealed class PagesSTests : ProjectWindowTests
{
    public PagesSTests() : base("configurator-pages-s")
    {
    }

    private void Click(Control control)
    {
        var point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
    }

    /// <summary>
    /// Настройки → Загрузка конфигурации: the detectors' list (a multi-select ComboBoxEditor) stays open while Адрес, Тип
    /// and Название помещения are clicked in it, and OK keeps the three parts, in that order.
    /// </summary>
    [AvaloniaFact]
    public async Task TextForLoading_DetectorsList_TakesSeveralPartsInOneOpening()
    {
        await OpenProject();
        Page<FormationTextForLoadingUserControlViewModel>();
        var editor = Vm.CurrentUserControl!.GetVisualDescendants().OfType<ComboBoxEditor>().First();
        editor.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        var list = ((ComboBoxPopupControl)editor.PopupContent).GetVisualDescendants().OfType<ListBox>().Single(item => item.Name == "PART_ItemsSelector");
        foreach (var index in new[] { 0, 1, 4 })
        {
            Click(list.ContainerFromIndex(index)!);
            Assert.True(editor.IsPopupOpen);
        }

        // OK, through its command (the headless platform's popup leaves the button's enabled state as it was built).
        var ok = window.GetVisualDescendants().OfType<Button>().Single(button => button.Name == "PART_PopupOkButton");
        ok.Command!.Execute(ok.CommandParameter);
        Assert.Equal([ETextForLoading.Address, ETextForLoading.Type, ETextForLoading.NameRoom], Manager.GeneralSetting.TextSettingDetector);
    }

    /// <summary>Настройки → Загрузка конфигурации: the labels read in the project's texts, the power supplies' as their group's.</summary>
    [AvaloniaFact]
    public async Task TextForLoading_PowerSuppliesLabel_ReadsAsTheirGroup()
    {
        await OpenProject();
        Page<FormationTextForLoadingUserControlViewModel>();
        var labels = Vm.CurrentUserControl!.GetVisualDescendants().OfType<StackPanel>().First().Children.OfType<TextBlock>().Select(item => item.Text);

        Assert.Contains(ResManager.PowerSupples, labels);
        Assert.DoesNotContain(nameof(EDeviceType.PowerSupply), labels);
    }

    /// <summary>
    /// The Вид ribbon's first "Настройки" button (SimplifyRibbonCommand) turns the ribbon to its simplified layout: each
    /// group's commands in one row (the groups had kept their three rows, their items shrunk to bare glyphs); a second
    /// click brings the classic layout back, the commands with their names.
    /// </summary>
    [AvaloniaFact]
    public async Task View_SimplifyRibbon_LaysTheGroupsOutInOneRow_AndBack()
    {
        await OpenProject();
        var ribbon = window.FindControl<RibbonControl>("Ribbon")!;
        ribbon.SelectedPage = ribbon.Pages.Single(ribbonPage => Equals(ribbonPage.Header, ResManager.View));
        window.UpdateLayout();
        var items = ribbon.SelectedPage.Groups.Single(group => Equals(group.Header, ResManager.Systems)).Items.OfType<ToolbarButtonItem>().ToList();
        var button = ribbon.SelectedPage.Groups.SelectMany(group => group.Items).OfType<ToolbarButtonItem>().First(item => Equals(item.Header, ResManager.Settings));

        Click(button);
        Assert.Equal(RibbonCommandLayout.Simplified, ribbon.CommandLayout);
        Assert.All(items, item => Assert.Equal(0, item.Bounds.Y));
        Assert.Equal(items.Count, items.Select(item => item.Bounds.X).Distinct().Count());

        Click(button);
        Assert.Equal(RibbonCommandLayout.Classic, ribbon.CommandLayout);
        Assert.Contains(items, item => item.Bounds.Y > 0);
        Assert.Contains(items[1].GetVisualDescendants().OfType<TextBlock>(), text => text.IsEffectivelyVisible && text.Text == (string)items[1].Header!);
    }

    /// <summary>
    /// The Вид ribbon's "Системы" group: "Ирида" and "SF programmer" start disabled (their programs are absent), each item
    /// drawn as its command allows (a disabled one at half opacity), and stay so after going through pages and after the
    /// group collapses to its button and opens out again (under X the Devices page's "Элементы" buttons crowd it so;
    /// here a narrowed window does).
    /// </summary>
    [AvaloniaFact]
    public async Task View_AbsentPrograms_StayDisabled_AfterTheGroupCollapsesAndOpensOut()
    {
        await OpenProject();
        var ribbon = window.FindControl<RibbonControl>("Ribbon")!;
        ribbon.SelectedPage = ribbon.Pages.Single(ribbonPage => Equals(ribbonPage.Header, ResManager.View));
        window.UpdateLayout();
        var group = ribbon.SelectedPage.Groups.Single(pageGroup => Equals(pageGroup.Header, ResManager.Systems));
        var items = group.Items.OfType<ToolbarButtonItem>().ToList();
        Assert.Equal([false, false], new[] { items[0], items[3] }.Select(item => item.Command!.CanExecute(null)));
        var expected = items.Select(item => item.Command!.CanExecute(null) ? 1.0 : 0.5).ToList();
        Assert.Equal(expected, items.Select(item => item.Opacity));

        Page<DeviceGridTreeUserControlViewModel>();
        Page<TacticsUserControlViewModel>();
        Page<KeyboardGridUserControlViewModel>();
        Page<GeneralUserControlViewModel>();
        Dispatcher.UIThread.RunJobs();
        window.Width = 600;
        window.UpdateLayout();
        Assert.True(group.IsCollapsed);
        window.Width = 1200;
        window.UpdateLayout();
        Assert.False(group.IsCollapsed);

        Assert.Equal(expected.Select(opacity => opacity == 1.0), items.Select(item => item.IsEffectivelyEnabled));
        Assert.Equal(expected, items.Select(item => item.Opacity));
    }

    /// <summary>
    /// Настройки → Загрузка конфигурации: the detectors' list offers each part once; Адрес, Тип and Название помещения picked
    /// there, the devices page opened, a detector's edit window builds its text for loading from them.
    /// </summary>
    [AvaloniaFact]
    public async Task TextForLoading_DetectorsParts_BuildTheTextInADetectorsEditWindow()
    {
        await OpenProject(manager =>
        {
            PagesATests.Seed(manager);
            var device = manager.AllDevices.Single(item => item.Name == "Detector 2");
            (device.SerialNumber, device.Setting) = ("11000002", manager.GeneralSetting);
        });
        Page<FormationTextForLoadingUserControlViewModel>();
        var editor = Vm.CurrentUserControl!.GetVisualDescendants().OfType<ComboBoxEditor>().First();
        editor.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        var list = ((ComboBoxPopupControl)editor.PopupContent).GetVisualDescendants().OfType<ListBox>().Single(item => item.Name == "PART_ItemsSelector");
        Assert.Equal(8, list.ItemCount);
        foreach (var index in new[] { 0, 1, 4 })
        {
            Click(list.ContainerFromIndex(index)!);
        }

        var ok = window.GetVisualDescendants().OfType<Button>().Single(button => button.Name == "PART_PopupOkButton");
        ok.Command!.Execute(ok.CommandParameter);

        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = Manager.AllDevices.Single(item => item.Name == "Detector 2");
        string? text = null;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditDeviceSettingsViewModel>(w.DataContext);
            vm.NameRoom = "Hall";
            text = vm.TextForLoading;
            w.Close(false);
        };
        await Run(page.EditElementCommand);
        Assert.Equal("1.2 Detector 2 Hall", text);
    }
}
