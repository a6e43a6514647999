using System.Reflection;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Headless.XUnit;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Models;
using Xunit;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace Configurator.Tests;

/// <summary>
/// Page jobs: highlight related, drag and drop on the zone pages, the Rays page's tree column.
/// Same set-up as PagesCTests: App's services on a .svc made here, the main window shown.
/// </summary>
public sealed class PagesLTests : ProjectWindowTests
{
    public PagesLTests() : base("configurator-pages-l")
    {
    }

    private Task Open() => OpenProject();

    /// <summary>A panel with one detector under it, as the Devices page's add window leaves them.</summary>
    private (Panel Panel, Device Detector) AddPanelWithDetector()
    {
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        panel.Name = "Panel A";
        panel.Address = 1;
        var detector = DeviceTypeHelper.CreateDevice(EDeviceType.IPD);
        detector.Name = "Detector A";
        detector.Address = 1;
        detector.Parent = panel;
        detector.ParentPanel = panel;
        panel.Children.Add(detector);
        panel.Setting = detector.Setting = Manager.GeneralSetting;
        Manager.AddNewDevices([panel]);
        return (panel, detector);
    }

    /// <summary>
    /// Presses on the source row and moves in small steps onto the target row (the tree list starts its drag), lets
    /// the target have the drag events the tree list sends to the window under the pointer (it finds that window
    /// among the desktop lifetime's, which the headless app has not), then lets go.
    /// </summary>
    private void Drag(TreeListControl sourceTree, Control source, Control target)
    {
        var from = source.TranslatePoint(new Point(source.Bounds.Width / 2, source.Bounds.Height / 2), window)!.Value;
        var to = target.TranslatePoint(new Point(target.Bounds.Width / 2, target.Bounds.Height / 2), window)!.Value;
        window.MouseDown(from, MouseButton.Left);
        for (var step = 1; step <= 10; step++)
        {
            window.MouseMove(from + (to - from) * (step / 10.0));
            Dispatcher.UIThread.RunJobs();
        }

        var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        var controller = typeof(DataControlBase).GetProperty("DragDropController", flags)!.GetValue(sourceTree)!;
        var dragData = controller.GetType().GetProperty("DragData", flags)!.GetValue(controller)!;
        var transfer = (IDataTransfer)dragData.GetType().GetProperty("DataTransfer", flags)!.GetValue(dragData)!;
        var element = (Interactive)window.InputHitTest(to)!;
        var at = window.TranslatePoint(to, (Visual)element)!.Value;
        var effects = DragDropEffects.Move;
        foreach (var routed in new[] { DragDrop.DragEnterEvent, DragDrop.DragOverEvent, DragDrop.DropEvent })
        {
            var args = new DragEventArgs(routed, transfer, element, at, KeyModifiers.None) { Source = element, DragEffects = effects };
            element.RaiseEvent(args);
            effects = args.DragEffects;
            Dispatcher.UIThread.RunJobs();
        }

        window.MouseUp(to, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>A guarded zone added under the panel through the Zones page's add window; the Zones page stays open.</summary>
    private async Task<(GroupTreeUserControlViewModel Zones, LogicalElement Zone)> AddGuardedZone(Panel panel)
    {
        var zones = await AddZone(panel.LogicalElements.First());
        return (zones, panel.Groups.Single().LogicalElement!);
    }

    private TreeListControl Tree(Func<TreeListControl, bool> which) =>
        Vm.CurrentUserControl!.GetVisualDescendants().OfType<TreeListControl>().Single(which);

    /// <summary>The drawn row of the item, after a frame is rendered (hit testing goes by the last frame).</summary>
    private Control Row(TreeListControl tree, object item)
    {
        window.UpdateLayout();
        AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        Dispatcher.UIThread.RunJobs();
        return tree.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.TreeList.Visuals.TreeListRowControl>()
            .First(row => ReferenceEquals(row.Node?.Content, item) && row.IsEffectivelyVisible);
    }

    /// <summary>
    /// The Zones page's device list, expanded, and its zone tree; the page's drop service works on this test's project (the
    /// page takes it from App's host).
    /// </summary>
    private (TreeListControl Devices, TreeListControl Groups) ZoneTrees(GroupTreeUserControlViewModel zones)
    {
        typeof(GroupTreeUserControlViewModel).GetField("<ZoneDragAndDropService>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(zones, new GroupDragAndDropService(Manager));
        var devices = Tree(item => item.Name == "DeviceTreeList");
        devices.ExpandAllNodes();
        return (devices, Tree(item => ReferenceEquals(item.ItemsSource, zones.LogicalElementsCollection)));
    }

    [AvaloniaFact]
    public async Task Zones_DeviceDraggedOntoAZone_IsPlacedInIt()
    {
        {
            await Open();
            var (panel, detector) = AddPanelWithDetector();
            var (zones, zone) = await AddGuardedZone(panel);
            var (devices, groups) = ZoneTrees(zones);
            groups.ExpandAllNodes();

            Drag(devices, Row(devices, detector), Row(groups, zone));

            Assert.Contains(detector.LogicalElements, item => item.Parent?.Parent == zone);
        }
    }

    /// <summary>
    /// A detector is dragged onto four zones of another panel and then onto five of its own: it is placed in eight (its
    /// own row under its panel is none of its zones, so the eighth passes the page's count of its zones), the ninth is
    /// refused.
    /// </summary>
    [AvaloniaFact]
    public async Task Zones_DeviceDraggedOntoNineZones_IsPlacedInEight()
    {
        await Open();
        var (panel, detector) = AddPanelWithDetector();
        var other = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        (other.Name, other.Address, other.Setting) = ("Panel B", 2, Manager.GeneralSetting);
        Manager.AddNewDevices([other]);
        GroupTreeUserControlViewModel zones = null!;
        foreach (var (parent, count) in new[] { (other, 4), (panel, 5) })
            for (var number = 1; number <= count; number++)
                zones = await AddZone(parent.LogicalElements.First(), $"{parent.Name} zone {number}");
        var (devices, groups) = ZoneTrees(zones);

        foreach (var zone in other.Groups.Concat(panel.Groups).Select(group => group.LogicalElement!).ToList())
        {
            // Only the zone's panel open, so that its row is in view.
            groups.CollapseAllNodes();
            groups.FindNode(node => node.Content == zone.Parent).IsExpanded = true;
            Drag(devices, Row(devices, detector), Row(groups, zone));
        }

        Assert.Equal(8, detector.LogicalElements.Count(item => item.Parent?.Parent?.Group != null));
        Assert.DoesNotContain(detector.LogicalElements, item => item.Parent?.Parent == panel.Groups.Last().LogicalElement);
    }

    /// <summary>A detector dragged from the Rays page's device list onto a fire zone lands in that zone.</summary>
    [AvaloniaFact]
    public async Task Rays_DetectorDraggedOntoAZone_IsPlacedInIt()
    {
        await Open();
        var (panel, detector) = AddPanelWithDetector();
        var ray = new Ray { Name = "Fire zone 1", Address = 1, AddressString = "1.1", ERayType = ERayType.Zone, ParentPanel = panel };
        var zone = new LogicalElement { Ray = ray, Name = ray.Name, Parent = panel.LogicalElements.First() };
        panel.Rays.Add(ray);
        Manager.AddRays([ray], [zone]);
        var rays = Page<RayGridTreeUserControlViewModel>();
        var devices = Tree(item => item.Name == "DeviceTreeList");
        var zones = Tree(item => ReferenceEquals(item.ItemsSource, rays.LogicalElementsCollection));
        devices.ExpandAllNodes();
        zones.ExpandAllNodes();

        Drag(devices, Row(devices, detector), Row(zones, zone));

        Assert.Contains(detector.LogicalElements, item => item.Parent == zone);
    }

    /// <summary>A guarded zone dragged onto a technological tactic's group container joins the tactic there.</summary>
    [AvaloniaFact]
    public async Task Tactics_ZoneDraggedIntoATechnologicalTactic_JoinsIt()
    {
        await Open();
        var (panel, _) = AddPanelWithDetector();
        var (_, zone) = await AddGuardedZone(panel);
        var tactic = new Tactic { Name = "Tactic 1", ParentPanel = panel, Type = ETacticType.Technological };
        panel.Tactics.Add(tactic);
        Manager.AddTactic(tactic);
        var tactics = Page<TacticsUserControlViewModel>();
        tactics.SelectedTactic = tactic;
        var elements = Tree(item => item.Name == "DeviceTreeList");
        var containers = Tree(item => item.Name == "TacticContainersTreeList");
        elements.ExpandAllNodes();

        Drag(elements, Row(elements, zone), Row(containers, tactics.TacticContainers.Output));

        Assert.Contains(tactic.TacticElements, item => item.LogicalElement == zone && item.Type == ETypeTacticElement.Output);
    }

    /// <summary>"Light" on the Tactics page with a tactic selected lights the zone the tactic holds; a second "Light" puts it out.</summary>
    [AvaloniaFact]
    public async Task Tactics_LightOnATactic_LightsItsZone()
    {
        await Open();
        var (panel, _) = AddPanelWithDetector();
        var (_, zone) = await AddGuardedZone(panel);
        var tactic = new Tactic { Name = "Tactic 1", ParentPanel = panel };
        tactic.TacticElements.Add(new TacticElement { Tactic = tactic, LogicalElement = zone, Type = ETypeTacticElement.InputState });
        panel.Tactics.Add(tactic);
        Manager.AddTactic(tactic);

        var tactics = Page<TacticsUserControlViewModel>();
        tactics.SelectedTactic = tactic;
        await Run(tactics.LightElementCommand);
        var lit = zone.IsLight;
        await Run(tactics.LightElementCommand);

        Assert.True(lit);
        Assert.False(zone.IsLight);
    }

    /// <summary>A zone held by a tactic shows in the tactic's tree under the zone's own name (the row is the tactic element).</summary>
    [AvaloniaFact]
    public async Task Tactics_ZoneInATactic_ShowsItsName()
    {
        await Open();
        var (panel, _) = AddPanelWithDetector();
        var zone = new LogicalElement { Name = "Zone A", Parent = panel.LogicalElements.First() };
        Manager.AddLogicalElements([zone]);
        var tactic = new Tactic { Name = "Tactic 1", ParentPanel = panel, Type = ETacticType.Technological };
        var element = new TacticElement { Tactic = tactic, LogicalElement = zone, Type = ETypeTacticElement.Output };
        tactic.TacticElements.Add(element);
        panel.Tactics.Add(tactic);
        Manager.AddTactic(tactic);
        var tactics = Page<TacticsUserControlViewModel>();
        tactics.SelectedTactic = tactic;

        var row = Row(Tree(item => item.Name == "TacticContainersTreeList"), element);

        Assert.Equal("Zone A", row.GetVisualDescendants().OfType<ValidateTextEditor>().Single().EditorValue);
    }

    /// <summary>A tactic on a panel with no devices still hangs under the panel in the Tactics page's tree.</summary>
    [AvaloniaFact]
    public async Task Tactics_PanelWithoutDevices_ShowsItsTactic()
    {
        await Open();
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        panel.Address = 1;
        panel.Setting = Manager.GeneralSetting;
        Manager.AddNewDevices([panel]);
        var tactic = new Tactic { Name = "Tactic 1", ParentPanel = panel };
        panel.Tactics.Add(tactic);
        Manager.AddTactic(tactic);
        var tactics = Page<TacticsUserControlViewModel>();
        var tree = Tree(item => ReferenceEquals(item.ItemsSource, tactics.Devices));
        tree.ExpandAllNodes();

        Row(tree, tactic);
    }

    /// <summary>"Light" on Global tactics: a zone lights the global tactic holding it, the tactic lights the zone; a second "Light" puts them out.</summary>
    [AvaloniaFact]
    public async Task GlobalTactics_Light_LightsTheZoneAndItsTactic()
    {
        await Open();
        var (panel, _) = AddPanelWithDetector();
        var (_, zone) = await AddGuardedZone(panel);
        var tactic = new Tactic { Name = "Global 1", GlobalTactic = EGlobalTactic.Глобальная };
        tactic.TacticElements.Add(new TacticElement { Tactic = tactic, LogicalElement = zone, Type = ETypeTacticElement.InputState });
        Manager.AddGlobalTactic(tactic);
        var global = Page<GlobalTacticsUserControlViewModel>();

        global.SelectedLogicalElement = zone;
        await Run(global.LightElementCommand);
        var tacticLit = tactic.IsLight;
        await Run(global.LightElementCommand);
        global.SelectedTactic = tactic;
        await Run(global.LightElementCommand);
        var zoneLit = zone.IsLight;
        await Run(global.LightElementCommand);

        Assert.True(tacticLit);
        Assert.True(zoneLit);
        Assert.False(zone.IsLight || tactic.IsLight);
    }

    /// <summary>A global tactic lit by "Light" paints its name cell (Row.LightCell) with the highlight; put out, the cell is clear again.</summary>
    [AvaloniaFact]
    public async Task GlobalTactics_LitTactic_PaintsItsNameCell()
    {
        await Open();
        var tactic = new Tactic { Name = "Global 1", GlobalTactic = EGlobalTactic.Глобальная };
        Manager.AddGlobalTactic(tactic);
        var global = Page<GlobalTacticsUserControlViewModel>();
        global.SelectedTactic = tactic;
        Zenlavo.AvaloniaUI.Controls.Editors.TextEditor Cell() => Row(Tree(item => ReferenceEquals(item.ItemsSource, global.Tactics)), tactic)
            .GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Editors.TextEditor>().First(editor => editor.Name == "PART_Editor");

        await Run(global.LightElementCommand);
        var lit = Assert.IsAssignableFrom<Avalonia.Media.ISolidColorBrush>(Cell().Background).Color;
        await Run(global.LightElementCommand);

        Assert.Equal(Avalonia.Media.Color.FromUInt32(0xA0FFD54F), lit);
        Assert.Equal(Avalonia.Media.Colors.Transparent, Assert.IsAssignableFrom<Avalonia.Media.ISolidColorBrush>(Cell().Background).Color);
    }

    /// <summary>The Tactics page's legend (EntriesExitsZonesTacticsStateLegendsControlTemplate) shows what the rows' colours and icons mean.</summary>
    [AvaloniaFact]
    public async Task Tactics_Legend_TellsTheRowStates()
    {
        var texts = await PageTexts<TacticsUserControlViewModel>();
        Assert.Contains(TallaRen.Vesta.Common.ResManager.CriticalError, texts);
        Assert.Contains(TallaRen.Vesta.Common.ResManager.WarningError, texts);
    }

    /// <summary>The texts the page of <typeparamref name="T"/> shows once opened in a new project.</summary>
    private async Task<List<string?>> PageTexts<T>() where T : ElementNavBarViewModel
    {
        await Open();
        Page<T>();
        window.UpdateLayout();
        return Vm.CurrentUserControl!.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToList();
    }

    /// <summary>The Exits page, built before it joins the window, finds the same legend among the application's resources.</summary>
    [AvaloniaFact]
    public async Task Exits_Legend_TellsTheRowStates()
    {
        var texts = await PageTexts<ExitsGridTreeUserControlViewModel>();
        Assert.Contains(TallaRen.Vesta.Common.ResManager.CriticalError, texts);
    }

    /// <summary>A power supply edited gives each part its own serial: the supply's plus the part's offset.</summary>
    [AvaloniaFact]
    public async Task Devices_PowerSupplyEdited_PartsKeepTheirOwnSerials()
    {
        await Open();
        var (panel, _) = AddPanelWithDetector();
        var ps = DeviceTypeHelper.CreateDevice(EDeviceType.PS);
        (ps.SerialNumber, ps.Active, ps.Parent, ps.ParentPanel, ps.Setting) = ("11412340", true, panel, panel, Manager.GeneralSetting);
        panel.Children.Add(ps);
        foreach (var (type, i) in DeviceHelper.GetMultiModulesList(EDeviceType.PS).Select((type, i) => (type, i)))
        {
            var part = DeviceTypeHelper.CreateDevice(type);
            (part.Active, part.Address, part.Parent, part.ParentPanel, part.Setting) = (true, 3 + i, ps, panel, Manager.GeneralSetting);
            part.SerialNumber = (11412340 + part.DeviceType.MinSerialNumber).ToString();
            ps.Children.Add(part);
        }

        Manager.AddNewDevices([ps, .. ps.Children]);
        // The edit window of a power supply: its setting (the supply's serial) changed, then saved.
        var edit = new EditDeviceViewModel(ps, Manager);
        edit.DeviceSettings.Single().Serial = "11412350";
        edit.SaveDevicesSettingsCommand.Execute(null);

        Assert.Equal(["11412350", "11412351", "11412352", "11412353", "11412354"],
            ps.Children.OrderBy(item => item.DeviceType.MinSerialNumber).Select(item => item.SerialNumber));
    }

    /// <summary>A POO read from its XML configuration is a POO device: it lands on the Devices page and its clients editor opens with its client.</summary>
    [AvaloniaFact]
    public async Task Devices_PooFromItsConfiguration_OpensItsClients()
    {
        await Open();
        var config = new TallaRen.Vesta.Common.BuilderXML.Model.PooConfig { PanelId = "5", Serial = "10400001", IsDhcp = "0", NetMode = "0", TimeoutMainLine = "1", TimeoutReserveLine = "2" };
        config.Clients.Add(new TallaRen.Vesta.Common.BuilderXML.Model.PooClientConfig { IpClient = "127.0.0.1", PortClient = "5000", TimeoutMessage = "3", TimeoutAnswer = "4" });
        var builder = new TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration.PooBuilderConfiguration(Manager);
        builder.Build(config, null!);
        builder.Save();
        var poo = Assert.IsType<PooDevice>(Manager.AllDevices.Single(item => item.SerialNumber == "10400001"));
        var devices = Page<DeviceGridTreeUserControlViewModel>();
        devices.SelectedDevice = poo;
        var clients = -1;
        dialogs.Answer = w =>
        {
            clients = Assert.IsType<PooClientsEditorViewModel>(w.DataContext).PooClientElements.Count;
            w.Close(false);
        };
        await Run(devices.EditPooClientsCommand);

        Assert.Equal(1, clients);
    }

    /// <summary>
    /// The Rays page's device list has the type as its tree column: on a top row the expander and node image
    /// leave most of the column to the name.
    /// </summary>
    [AvaloniaFact]
    public async Task Rays_DeviceTreeColumn_LeavesTheNameMostOfItsWidth()
    {
        await Open();
        var (panel, _) = AddPanelWithDetector();
        Page<RayGridTreeUserControlViewModel>();
        var row = Row(Tree(item => item.Name == "DeviceTreeList"), panel);

        var cell = row.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.TreeList.Visuals.TreeListCellControl>().First();
        var indent = cell.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.TreeList.Visuals.TreeListIndentControl>().Single();
        Assert.True(indent.Bounds.Width < cell.Bounds.Width / 2, $"indent {indent.Bounds.Width} of {cell.Bounds.Width}");
    }
}
