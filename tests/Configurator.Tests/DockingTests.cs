using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Templates;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

namespace Configurator.Tests;

/// <summary>
/// The dock manager the Devices page holds its settings pane in (Zenlavo.AvaloniaUI.Controls' Docking with the DeltaDesign theme), on the
/// project PagesATests seeds, with the main window shown as App shows it.
/// </summary>
public sealed class DockingTests : ProjectWindowTests
{
    public DockingTests() : base("configurator-docking")
    {
    }

    private Point Center(Control control) =>
        control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;

    private void Layout()
    {
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        // What attaching posted (the dock manager's pointer registrations).
        Dispatcher.UIThread.RunJobs();
    }

    private async Task<DeviceGridTreeUserControlViewModel> DevicesWithPanelSelected()
    {
        await OpenProject(manager => PagesATests.Seed(manager));
        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = Manager.AllDevices.OfType<Panel>().Single();
        Layout();
        return page;
    }

    /// <summary>
    /// The device menu's ShowSettings item pins the settings pane at the bottom of the Devices page (a tabbed group in
    /// the root): the docked pane shows its header and the selected panel's property grid, bound to the page, and the
    /// device tree keeps its selection through the re-layout.
    /// </summary>
    [AvaloniaFact]
    public async Task Devices_ShowSettings_DocksThePaneWithTheSelectedPanelsPropertyGrid()
    {
        var page = await DevicesWithPanelSelected();

        await Run(page.ShowSettingsCommand);
        Layout();

        var view = Vm.CurrentUserControl!;
        var tabbed = view.GetVisualDescendants().OfType<TabbedGroupItemsControl>().Single();
        var header = tabbed.GetVisualDescendants().OfType<DockPaneHeaderControl>().Single();
        Assert.Equal(ResManager.Settings, header.ActualHeader);
        Assert.True(header.IsEffectivelyVisible && header.Bounds.Height > 0);
        var grid = tabbed.GetVisualDescendants().OfType<PanelPropertyGrid>().Single();
        Assert.Same(page, grid.DataContext);
        Assert.True(grid.IsEffectivelyVisible);
        Assert.True(grid.Bounds.Height > 0);
    }

    /// <summary>
    /// The "Settings" tab opens the auto-hide settings pane with the selected panel's property grid, at its default height
    /// with a resize edge at its top (the part the resize drag reads its side from); resizing by 60 px upwards makes it
    /// 60 px taller; a second click on the tab hides it.
    /// </summary>
    [AvaloniaFact]
    public async Task Devices_SettingsAutoHidePane_HasATopResizeEdge_AndGrowsWhenResizedUpwards()
    {
        await DevicesWithPanelSelected();
        var view = Vm.CurrentUserControl!;
        var tab = view.GetVisualDescendants().OfType<AutoHideGroupItem>().Single();
        window.MouseDown(Center(tab), MouseButton.Left);
        window.MouseUp(Center(tab), MouseButton.Left);
        Layout();

        var pane = view.GetVisualDescendants().OfType<AutoHidePane>().Single(item => item.IsVisible);
        Assert.True(pane.GetVisualDescendants().OfType<PanelPropertyGrid>().Single().IsEffectivelyVisible);
        var edge = pane.GetVisualDescendants().OfType<DockPaneResizeControl>().Single();
        Assert.Equal(ResizeControlHitTestType.TopSide, DockPaneResizeControl.GetHitTestType((AvaloniaObject)window.InputHitTest(Center(edge))!));
        Assert.InRange(edge.TranslatePoint(default, pane)!.Value.Y, 0, 2);

        var height = pane.Bounds.Height;
        pane.Resize(pane.Bounds, new Point(0, -60));
        Layout();
        Assert.Equal(height + 60, pane.Bounds.Height, 1);

        window.MouseDown(Center(tab), MouseButton.Left);
        window.MouseUp(Center(tab), MouseButton.Left);
        Layout();
        Assert.False(pane.IsVisible);
    }

    /// <summary>
    /// With the settings pane pinned at the bottom, dragging the splitter between the device tree and the pane upwards
    /// by 50 px makes the pane 50 px taller.
    /// </summary>
    [AvaloniaFact]
    public async Task Devices_PinnedSettingsPane_SplitterDragResizesIt()
    {
        var page = await DevicesWithPanelSelected();
        await Run(page.ShowSettingsCommand);
        Layout();

        var view = Vm.CurrentUserControl!;
        var tabbed = view.GetVisualDescendants().OfType<TabbedGroupItemsControl>().Single();
        var splitter = view.GetVisualDescendants().OfType<DockGroupLayoutSplitter>().Single(item => item.IsEffectivelyVisible);
        var height = tabbed.Bounds.Height;
        var point = Center(splitter);
        window.MouseDown(point, MouseButton.Left);
        window.MouseMove(point - new Point(0, 20));
        window.MouseMove(point - new Point(0, 50));
        window.MouseUp(point - new Point(0, 50), MouseButton.Left);
        Layout();

        Assert.Equal(height + 50, tabbed.Bounds.Height, 1);
    }
}
