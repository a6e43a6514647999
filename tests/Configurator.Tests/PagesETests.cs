using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using DbGroup = TallaRen.Vesta.Vesta.DB.Entities.Group;
using DbPanel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace Configurator.Tests;

/// <summary>The script page's element controls.</summary>
public sealed class PagesETests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("configurator-pages-e").FullName;

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Under the scripts list the selected script's root operator shows its buttons: add condition, add operator,
    /// change operator, each new element drawn as it comes; a condition row removes itself; the add-action button adds an action row.
    /// </summary>
    [AvaloniaFact]
    public void Scripts_ElementButtons_AddConditionOperatorAction_ChangeOperator_RemoveCondition()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (vm, page, window) = ScriptPage(db);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        var root = vm.SelectedScript.OperatorScriptElement!;

        Click(window, Button(page, vm.AddConditionScriptElementCommand));
        Assert.IsType<ConditionScriptElement>(Assert.Single(root.ScriptElements));
        Assert.Single(page.GetVisualDescendants().OfType<ToolbarButtonItem>(), item => item.Command == vm.RemoveConditionScriptElementCommand);

        Click(window, Button(page, vm.AddLogicOperatorScriptElementCommand));
        Assert.Equal(2, root.ScriptElements.Count);
        Assert.Equal(2, page.GetVisualDescendants().OfType<Button>().Count(item => item.Command == vm.ChangeLogicOperatorScriptElementCommand));

        var before = root.OperatorScript;
        Click(window, Button(page, vm.ChangeLogicOperatorScriptElementCommand));
        Assert.NotEqual(before, root.OperatorScript);

        Click(window, page.FindControl<Button>("AddActionButton")!);
        Assert.Single(vm.SelectedScript.Actions);
        Assert.Single(page.GetVisualDescendants().OfType<ToolbarButtonItem>(), item => item.Command?.ToString() != null && item.Hint == TallaRen.Vesta.Common.ResManager.RemoveActionScriptElement);

        vm.RemoveConditionScriptElementCommand.Execute(root.ScriptElements.OfType<ConditionScriptElement>().Single());
        Dispatcher.UIThread.RunJobs();
        Assert.IsType<LogicOperatorScriptElement>(Assert.Single(root.ScriptElements));
        Assert.DoesNotContain(page.GetVisualDescendants().OfType<ToolbarButtonItem>(), item => item.Command == vm.RemoveConditionScriptElementCommand);
        window.Close();
    }

    /// <summary>A condition dragged onto a nested operator highlights it and moves there on drop.</summary>
    [AvaloniaFact]
    public void Scripts_DragConditionOntoNestedOperator_MovesIt()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (vm, page, window) = ScriptPage(db);
        var root = vm.SelectedScript.OperatorScriptElement!;
        vm.AddConditionScriptElementCommand.Execute(root);
        vm.AddLogicOperatorScriptElementCommand.Execute(root);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        var condition = root.ScriptElements.OfType<ConditionScriptElement>().Single();
        var nested = root.ScriptElements.OfType<LogicOperatorScriptElement>().Single();
        var target = page.GetVisualDescendants().OfType<Border>().Single(item => item.Classes.Contains("operatorGrid") && item.DataContext == nested);
        var point = target.TranslatePoint(new Point(target.Bounds.Width / 2, target.Bounds.Height / 2), window)!.Value;
        var data = new DataTransfer();
        data.Add(DataTransferItem.Create(DataFormat.Text, "condition-script-element"));

        vm.BeginDrag(condition, point);
        window.DragDrop(point, Avalonia.Input.Raw.RawDragEventType.DragEnter, data, DragDropEffects.Move);
        window.DragDrop(point, Avalonia.Input.Raw.RawDragEventType.DragOver, data, DragDropEffects.Move);
        Assert.Contains("dragOver", target.Classes);
        window.DragDrop(point, Avalonia.Input.Raw.RawDragEventType.Drop, data, DragDropEffects.Move);
        Dispatcher.UIThread.RunJobs();

        Assert.Same(nested, condition.ParentElement);
        Assert.Contains(condition, nested.ScriptElements);
        window.Close();
    }

    /// <summary>The script page over <paramref name="db"/>, shown in a window, with one new script selected.</summary>
    private static (ScriptGridViewModel Vm, ScriptGridUserControl Page, Window Window) ScriptPage(VestaDb db)
    {
        db.Database.Migrate();
        var vm = new ScriptGridViewModel(new RepositoryManager(db), null!, Options.Create(new WindowSettings()), null!);
        var page = new ScriptGridUserControl { DataContext = vm };
        var window = new Window { Width = 1200, Height = 900, Content = new ToolbarManager { Child = page } };
        window.Show();
        vm.AddElementCommand.Execute(null);
        return (vm, page, window);
    }

    /// <summary>The first of the buttons bound to <paramref name="command"/> (the root operator's comes first).</summary>
    private static Button Button(Control page, System.Windows.Input.ICommand command) =>
        page.GetVisualDescendants().OfType<Button>().First(item => item.Command == command && item.IsEffectivelyVisible);

    private static void Click(Window window, Control control)
    {
        var center = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
    }

    /// <summary>
    /// A new condition (element Device, the enum's first member) draws the element picker's link, not the red
    /// "Unknown element" text, and still counts as an empty device condition (Device keeps its own name); the link reads
    /// "Выбор элемента" (it had no text, so there was nothing to find to click), and the picker it opens is titled the same.
    /// </summary>
    [AvaloniaFact]
    public void Scripts_NewCondition_DrawsElementPickerLink()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (vm, page, window) = ScriptPage(db);
        vm.AddConditionScriptElementCommand.Execute(vm.SelectedScript.OperatorScriptElement);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();

        var condition = vm.SelectedScript.OperatorScriptElement!.ScriptElements.OfType<ConditionScriptElement>().Single();
        Assert.True(condition.IsEmpty());
        Assert.Contains(page.GetVisualDescendants().OfType<HyperlinkButton>(), item => item.Command == vm.EditScriptElementCommand && item.CommandParameter == condition);
        Assert.DoesNotContain(page.GetVisualDescendants().OfType<TextBlock>(), item => item.Foreground == Brushes.Red);
        var link = page.GetVisualDescendants().OfType<HyperlinkButton>().Single(item => item.Command == vm.EditScriptElementCommand);
        Assert.Equal(TallaRen.Vesta.Common.ResManager.ElementSelection, ((TextBlock)link.Content!).Text);
        Assert.Equal(TallaRen.Vesta.Common.ResManager.ElementSelection, new EditScriptElementItems().Title);
        window.Close();
    }

    /// <summary>
    /// The element picker lists a Group condition's zones and a Ray condition's rays (it had no list for either and
    /// threw on open); the panel comes along only as their parent.
    /// </summary>
    [AvaloniaFact]
    public void Scripts_ElementPicker_ListsZonesForGroupAndRaysForRay()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (manager, condition, page) = SeededCondition(db);

        condition.ConditionElement = EConditionElement.Group;
        Assert.Equal(["Guarded zone"], new EditScriptElementItemsViewModel(manager, condition).Items.Where(item => item.IsZone).Select(item => item.Name));
        Assert.Contains(condition.ConditionTypes, item => item.ConditionType == EConditionType.IfZoneStateAttention);
        Assert.DoesNotContain(condition.ConditionTypes, item => item.ConditionType == EConditionType.IfDeviceConnect);
        condition.ConditionElement = EConditionElement.Ray;
        Assert.Equal(["Fire zone 1"], new EditScriptElementItemsViewModel(manager, condition).Items.Where(item => item.IsZone).Select(item => item.Name));
    }

    /// <summary>An action row offers the ray kind; a ray action offers the zone actions and its picker lists the rays.</summary>
    [AvaloniaFact]
    public void Scripts_RayAction_OffersZoneActions_PickerListsRays()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (manager, _, page) = SeededCondition(db);
        page.AddActionScriptElementCommand.Execute(null);
        var action = page.SelectedScript.Actions.Single();

        Assert.Contains(EConditionElement.Ray, action.ConditionElements);
        action.ConditionElement = EConditionElement.Ray;
        Assert.Contains(EActionScript.SetZoneFire, action.ActionScripts);
        Assert.DoesNotContain(EActionScript.SetDeviceActive, action.ActionScripts);
        Assert.Equal(["Fire zone 1"], new EditScriptElementItemsViewModel(manager, action).Items.Where(item => item.IsZone).Select(item => item.Name));
    }

    /// <summary>
    /// A script with a zone (Group) condition and a ray action goes through the panel's script builder: the zone's
    /// state check, then the ray's action (both kinds threw there before).
    /// </summary>
    [AvaloniaFact]
    public void Scripts_ZoneConditionAndRayAction_BuildThePanelScript()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (manager, condition, page) = SeededCondition(db);
        condition.ConditionElement = EConditionElement.Group;
        condition.ConditionType = EConditionType.IfZoneStateAttention;
        condition.ElementsList = [manager.AllLogicalElements.First(item => item.Name == "Guarded zone")];
        page.AddActionScriptElementCommand.Execute(null);
        var action = page.SelectedScript.Actions.Single();
        action.ConditionElement = EConditionElement.Ray;
        action.EActionScript = EActionScript.SetZoneFire;
        action.ElementsList = [manager.AllLogicalElements.First(item => item.Name == "Fire zone 1")];

        var text = TallaRen.Vesta.Configurator.BuilderXML.Builder.ScriptParser.GetScript(page.SelectedScript, manager.AllDevices.OfType<DbPanel>().Single(), []);
        Assert.Equal(["<if_lzone_state zone=\"1\" state=\"attention\" else_skip=\"1\"/>", "<set_zone_fire zone=\"1\"/>"], text.Split(Environment.NewLine));

        // Under OR, with a second action and an empty condition last, the zone's failed check still skips both actions.
        page.AddConditionScriptElementCommand.Execute(page.SelectedScript.OperatorScriptElement);
        page.SelectedScript.OperatorScriptElement!.OperatorScript = EOperatorScript.Or;
        page.SelectedScript.Actions.Add(action);
        text = TallaRen.Vesta.Configurator.BuilderXML.Builder.ScriptParser.GetScript(page.SelectedScript, manager.AllDevices.OfType<DbPanel>().Single(), []);
        Assert.Equal("<if_lzone_state zone=\"1\" state=\"attention\" else_skip=\"2\"/>", text.Split(Environment.NewLine)[0]);
    }

    /// <summary>
    /// A script with a device and a zone condition and a zone and a device action, exported to XML (BuildXMLService) and
    /// imported into another project (ImportConfigurationViewModel, the ribbon's import), comes back the same.
    /// </summary>
    [AvaloniaFact]
    public async Task Scripts_XmlExportThenImport_GivesTheSameScript()
    {
        using var first = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (manager, condition, page) = SeededCondition(first);
        condition.ConditionType = EConditionType.IfDeviceAlarm;
        condition.ElementsList = [manager.AllLogicalElements.First(item => item.Name == "Smoke detector")];
        page.AddConditionScriptElementCommand.Execute(page.SelectedScript.OperatorScriptElement);
        var zone = page.SelectedScript.OperatorScriptElement!.ScriptElements.OfType<ConditionScriptElement>().Last();
        zone.ConditionElement = EConditionElement.Group;
        zone.ConditionType = EConditionType.IfZoneStateAttention;
        zone.ElementsList = [manager.AllLogicalElements.First(item => item.Name == "Guarded zone")];
        foreach (var (kind, action, name) in new[] { (EConditionElement.Ray, EActionScript.SetZoneFire, "Fire zone 1"), (EConditionElement.Device, EActionScript.SetDeviceActive, "Siren") })
        {
            page.AddActionScriptElementCommand.Execute(null);
            var row = page.SelectedScript.Actions.Last();
            row.ConditionElement = kind;
            row.EActionScript = action;
            row.ElementsList = [manager.AllLogicalElements.First(item => item.Name == name)];
        }

        var panel = manager.AllDevices.OfType<DbPanel>().Single();
        panel.SerialNumber = "10300101";
        panel.Children.ForEach(device => device.SerialNumber = (1900100 + device.Address)!.Value.ToString("D8"));
        // The zone becomes one the panel takes (APT), numbered apart from the fire zone (both are the panel's zones).
        (panel.Groups.Single().Type, panel.Groups.Single().Address, panel.Groups.Single().AddressString) = (EZoneExitType.Apt, 2, "1.2");
        manager.Save();
        new TallaRen.Vesta.Configurator.Services.BuildXMLService(manager).CreatePanelConfig(panel, dir);
        var secondPath = "Data Source=" + Path.Combine(dir, "second.svc");
        using (var second = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite(secondPath).Options))
        {
            await new TallaRen.Vesta.Configurator.Data.DbInitializer(second, Microsoft.Extensions.Logging.Abstractions.NullLogger<TallaRen.Vesta.Configurator.Data.DbInitializer>.Instance).InitializeAsync();
            var import = new ImportConfigurationViewModel(null!, new RepositoryManager(second)) { Paths = [Path.Combine(dir, "SaveDoc10300101.xml")] };
            await import.ImportConfigCommand.ExecuteAsync(null);
        }

        using var reopened = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite(secondPath).Options);
        static string Shape(Script script) => script.OperatorScriptElement!.OperatorScript + ": " + string.Join("; ", script.GetConditionScriptElements()
            .Select(item => $"{(int)item.ConditionElement} {item.ConditionType} {item.Inverse} {string.Join(",", item.Elements.Select(element => element.Address))}")
            .Concat(script.Actions.Select(item => $"{(int)item.ConditionElement} {item.EActionScript} {string.Join(",", item.Elements.Select(element => element.Address))}")));
        Assert.Equal(Shape(page.SelectedScript), Shape(Assert.Single(new RepositoryManager(reopened).Scripts)));
    }

    /// <summary>A device ticked in the picker and applied becomes the device condition's element and its link text.</summary>
    [AvaloniaFact]
    public void Scripts_ElementPicker_PickedDeviceSetsTheCondition()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        var (manager, condition, page) = SeededCondition(db);
        var vm = new EditScriptElementItemsViewModel(manager, condition);
        var window = new EditScriptElementItems { DataContext = vm };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        vm.GridUpdateService.SelectAndCheckNodes([manager.AllLogicalElements.First(item => item.Name == "Smoke detector")], true);
        vm.ApplyCommand.Execute(window);

        Assert.Equal("Smoke detector", Assert.Single(condition.Elements).Name);
        Assert.Equal("Smoke detector", condition.ElementsName);
        Assert.False(condition.IsEmpty());
    }

    /// <summary>
    /// A project with a panel, a detector and a siren under it, a ray holding the detector and a zone, and a script
    /// with one new (device) condition.
    /// </summary>
    private static (RepositoryManager Manager, ConditionScriptElement Condition, ScriptGridViewModel Page) SeededCondition(VestaDb db)
    {
        db.Database.Migrate();
        var manager = new RepositoryManager(db);
        EDeviceType TypeOf(EDeviceMode mode) => DeviceInfoHelper.DeviceInfos.First(item => item.Value.Mode == mode).Key;
        var panel = (DbPanel)DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Panel));
        panel.Name = "Panel";
        panel.Address = 1;
        panel.Setting = manager.GeneralSetting;
        var entry = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Entry));
        var exit = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Exit));
        foreach (var (device, address, name) in new[] { (entry, 1, "Smoke detector"), (exit, 2, "Siren") })
        {
            device.Address = address;
            device.Name = name;
            device.Parent = panel;
            device.ParentPanel = panel;
            panel.Children.Add(device);
            panel.ChildrenDevices.Add(device);
        }

        manager.AddNewDevices([panel]);
        panel.ChangeAddressString();
        var panelElement = new LogicalElement { Device = panel, Name = panel.Name };
        foreach (var device in new[] { entry, exit })
        {
            panelElement.Children.Add(new LogicalElement { Parent = panelElement, Device = device, Name = device.Name });
        }

        manager.AddLogicalElements([panelElement]);
        var ray = new Ray { Name = "Fire zone 1", Address = 1, AddressString = "1.1", ERayType = ERayType.Fire, ParentPanel = panel };
        var rayElement = new LogicalElement { Ray = ray, Name = ray.Name, Parent = panelElement };
        panel.Rays.Add(ray);
        manager.AddRays([ray], [rayElement]);
        var group = new DbGroup { Name = "Guarded zone", Address = 1, AddressString = "1.1", Type = EZoneExitType.Alarm, ParentPanel = panel };
        panel.Groups.Add(group);
        manager.AddGroups([group], [new LogicalElement { Group = group, Name = group.Name, Parent = panelElement }]);

        var scripts = new ScriptGridViewModel(manager, null!, Options.Create(new WindowSettings()), null!);
        scripts.AddElementCommand.Execute(null);
        scripts.AddConditionScriptElementCommand.Execute(scripts.SelectedScript.OperatorScriptElement);
        manager.Save();
        return (manager, scripts.SelectedScript.OperatorScriptElement!.ScriptElements.OfType<ConditionScriptElement>().Single(), scripts);
    }
}
