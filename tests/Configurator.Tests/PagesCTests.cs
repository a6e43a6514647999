using System.Reflection;
using System.Windows.Input;
using Avalonia.Controls;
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
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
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
/// Page jobs beside PagesATests: a panel added on the Devices page reaching the zone pages,
/// the Zones page's context menu and a zone's entry/exit rows, the Modbus editor closing cleanly. Same set-up as PagesATests: App's services
/// on a .svc made here, the main window shown, dialogs answered through their view models.
/// </summary>
public sealed class PagesCTests : ProjectWindowTests
{
    public PagesCTests() : base("configurator-pages-c")
    {
    }

    private Task Open() => OpenProject();

    /// <summary>Adds a device of the type from the Devices page's add window, under the selected device (none: at the top).</summary>
    private async Task<Device> AddDevice(Device? parent, EDeviceType type)
    {
        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = parent;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddDeviceWindowViewModel>(w.DataContext);
            vm.SelectedDeviceType = vm.DeviceTypes.First(item => item.Type == type);
            vm.SaveDevicesSettingsCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
        return Manager.AllDevices.Single(item => item.Type == type);
    }

    [AvaloniaFact]
    public async Task Devices_NewPanel_GetsItsRowOnTheZonePages_WhereRayAndZoneAreAdded()
    {
        await Open();
        var panel = (Panel)await AddDevice(null, EDeviceType.FP_01);

        // The panel's own row, under which the zone pages add.
        var row = Assert.Single(panel.LogicalElements);
        Assert.Contains(row, Manager.AllLogicalElements);

        var rays = Page<RayGridTreeUserControlViewModel>();
        rays.SelectedLogicalElement = row;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddRayWindowViewModel>(w.DataContext);
            vm.Name = "Fire zone 1";
            vm.AddElementCommand.Execute(w);
        };
        await Run(rays.AddElementCommand);
        Assert.Contains(panel.Rays, item => item.Name == "Fire zone 1");

        Assert.True(Page<GroupTreeUserControlViewModel>().IsNeedLogicalElement(row));
        await AddZone(row);
        Assert.Contains(panel.Groups, item => item.Name == "Guarded zone");
    }

    [AvaloniaFact]
    public async Task Zones_ContextMenuEntries_AreButtonsRunningThePageCommands()
    {
        await Open();
        var zones = Page<GroupTreeUserControlViewModel>();
        var tree = Vm.CurrentUserControl!.GetVisualDescendants().OfType<TreeListControl>()
            .Single(item => ReferenceEquals(item.ItemsSource, zones.LogicalElementsCollection));
        var menu = Assert.IsType<PopupMenu>(ToolbarManager.GetContextPopup(tree));
        var entry = zones.MenuItems.First();

        var button = Assert.IsAssignableFrom<ToolbarItem>(menu.DataTemplates.Single().Build(entry));
        button.DataContext = entry;

        Assert.Equal(entry.HeaderName, button.Header);
        Assert.Same(entry.Command, button.Command);
    }

    /// <summary>
    /// A panel with a fire zone and an IC-MB beside it; the IC's Modbus editor opened from the devices page, with one
    /// unsaved register on the zone.
    /// </summary>
    private async Task<(Modbus Ic, Ray Ray, ModbusEditorWindow Editor, ModbusEditorViewModel Vm, Task Shown)> OpenModbusEditorWithARegister()
    {
        await Open();
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        panel.Name = "Panel";
        panel.Address = 1;
        var ic = (Modbus)DeviceTypeHelper.CreateDevice(EDeviceType.IC_MB);
        ic.Name = "IC";
        ic.Address = 2;
        Manager.AddNewDevices([panel, ic]);
        var ray = new Ray { Name = "Fire zone 1", Address = 1, AddressString = "1.1", ERayType = ERayType.Fire, ParentPanel = panel };
        panel.Rays.Add(ray);
        Manager.AddRays([ray], [new LogicalElement { Ray = ray, Name = ray.Name, Parent = panel.LogicalElements.First() }]);
        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = ic;
        ModbusEditorWindow editor = null!;
        dialogs.Answer = w => editor = (ModbusEditorWindow)w;
        var shown = page.EditModbusRegistersCommand.ExecuteAsync(null);
        Dispatcher.UIThread.RunJobs();
        var vm = Assert.IsType<ModbusEditorViewModel>(editor.DataContext);
        await Run(vm.AddModbusElementCommand);
        vm.ModbusElements.Single().LogicalElement = vm.ZoneLogicalElements.Single();
        return (ic, ray, editor, vm, shown);
    }

    [AvaloniaFact]
    public async Task Devices_ModbusEditor_SaveAndIcReport_ThenClosesLeavingNothingOpen()
    {
        var pdf = Path.Combine(dir, "ic.pdf");
        dialogs.SavePath = pdf;
        // The report service opens the saved file with the desktop's opener (xdg-open); without one it shows an
        // error box that waits for an answer. Here the opener is a no-op script, as in ReportTests.
        var opener = Path.Combine(dir, "xdg-open");
        File.WriteAllText(opener, "#!/bin/sh\nexit 0\n");
        File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);

        var (ic, ray, editor, vm, shown) = await OpenModbusEditorWithARegister();
        await Run(vm.SaveCommand);
        await Run(vm.CreateICReportPdfCommand, editor);
        await Run(vm.CloseCommand, editor);
        await shown;
        Environment.SetEnvironmentVariable("PATH", path);

        Assert.Equal(ray.LogicalElement, Assert.Single(ic.ModbusRegisters).LogicalElement);
        Assert.True(new FileInfo(pdf).Length > 0);
        Assert.False(editor.IsVisible);
        Assert.Empty(window.OwnedWindows);
    }

    /// <summary>Closing the Modbus editor with an unsaved register: Cancel to the save prompt keeps it open, No closes it unsaved.</summary>
    [AvaloniaFact]
    public async Task Devices_ModbusEditor_CloseUnsaved_CancelKeepsItOpen_NoClosesWithoutSaving()
    {
        var (ic, _, editor, vm, shown) = await OpenModbusEditorWithARegister();

        var answer = MessageBoxResult.Cancel;
        using var prompt = Control.LoadedEvent.AddClassHandler<Window>((box, _) =>
        {
            if (box.GetType().Name == "MessageWindow")
            {
                var messageBox = (MxMessageBox)box.GetType().GetProperty("MessageBox", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(box)!;
                var command = (ICommand)typeof(MxMessageBox).GetProperty("Command", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(messageBox)!;
                Dispatcher.UIThread.Post(() => command.Execute(answer));
            }
        });
        await Run(vm.CloseCommand, editor);
        Assert.True(editor.IsVisible);

        answer = MessageBoxResult.No;
        PageDialogs.Activate(editor);
        await Run(vm.CloseCommand, editor);
        await shown;
        Assert.False(editor.IsVisible);
        Assert.Empty(ic.ModbusRegisters);
    }

    [AvaloniaFact]
    public async Task Zones_AddedZone_ShowsItsEntryExitRows_AndADevicePlacedInIt()
    {
        await Open();
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        panel.Name = "Panel";
        panel.Address = 1;
        Manager.AddNewDevices([panel]);
        var zones = await AddZone(panel.LogicalElements.First());
        var zone = Manager.AllLogicalElements.Single(item => item.Group?.Name == "Guarded zone");

        // The zone's two rows (entries, exits) pass the page's filter, and so does a device placed under either.
        Assert.Equal(2, zone.Children.Count);
        Assert.All(zone.Children, row => Assert.True(zones.IsNeedLogicalElement(row)));
        var device = DeviceTypeHelper.CreateDevice(TallaRen.Vesta.Common.Helpers.DeviceInfoHelper.DeviceInfos.First(item => item.Value.Mode == EDeviceMode.Entry).Key);
        Assert.All(zone.Children, row => Assert.True(zones.IsNeedLogicalElement(new LogicalElement { Device = device, Parent = row })));
    }

    /// <summary>
    /// The Rays page as drawn: its name cells are ValidateTextEditors, which must get the text editor's template
    /// (the theme has none of their own) so the row's name shows.
    /// </summary>
    [AvaloniaFact]
    public async Task Rays_DeviceTreeNameCell_ShowsThePanelsName()
    {
        await Open();
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        panel.Name = "Panel A";
        panel.Address = 1;
        Manager.AddNewDevices([panel]);
        Page<RayGridTreeUserControlViewModel>();
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();

        var tree = Vm.CurrentUserControl!.GetVisualDescendants().OfType<TreeListControl>().Single(item => item.Name == "DeviceTreeList");
        var cell = tree.GetVisualDescendants().OfType<ValidateTextEditor>().First(editor => Equals(editor.DisplayText, "Panel A"));

        Assert.Contains(cell.GetVisualDescendants(), visual => visual is MxTextBlock { Text: "Panel A" } or TextBox { Text: "Panel A" });
    }
}
