/*
 * Runs configurator page jobs end to end. Each test opens a seeded project with the main window
 * shown, takes a page view model through Page<T>, sets its selection and awaits its commands
 * through Run. Dialogs opened by a command are answered by the test's dialogs.Answer callback,
 * which gets the dialog window and works its view model. dialogs.Opened lets the test check which
 * dialog came up. Message boxes are answered by a class handler set up in the static constructor,
 * which acts only while an instance is current. Results are then read back from the seeded
 * entities or through Manager.
 */
using System.Reflection;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Xunit;
using Zenlavo.AvaloniaUI.Controls;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace Configurator.Tests;

/// <summary>
/// Page jobs (general, devices, entries, rays, exits, zones) through the main window's view model and
/// its pages as App joins them (App.ConfigureServices on a .svc made here), with the main window shown. Dialogs
/// open over it and are answered through their own view models; message boxes are answered "Yes".
/// </summary>
public sealed class PagesATests : ProjectWindowTests
{
    /// <summary>
    /// Set by the constructor and cleared in Dispose. The message-box handler acts only while this
    /// is non-null, so message windows loaded while no instance is current are left alone.
    /// </summary>
    private static PagesATests? current;

    /// <summary>
    /// A static constructor runs once, so this Loaded class handler is registered once for every
    /// Window type; nothing here removes it.
    /// </summary>
    static PagesATests() =>
        Control.LoadedEvent.AddClassHandler<Window>((window, _) =>
        {
            // The message window is recognised by its type name alone, because the type itself is
            // not referenced here.
            if (current is null || window.GetType().Name != "MessageWindow")
            {
                return;
            }

            // The message box and its command are non-public, so both are read by reflection. If
            // either property is absent, GetProperty returns null and the null-forgiving access
            // throws inside the handler.
            var box = (MxMessageBox)window.GetType().GetProperty("MessageBox", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(window)!;
            var command = (ICommand)typeof(MxMessageBox).GetProperty("Command", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(box)!;
            // Posted rather than run at once, so the Yes answer is given after the Loaded event
            // has finished and the window is fully open.
            Dispatcher.UIThread.Post(() => command.Execute(MessageBoxResult.Yes));
        });

    /// <summary>
    /// Makes this instance current, which turns the message-box handler on for the test that is
    /// about to run.
    /// </summary>
    public PagesATests() : base("configurator-pages-a") => current = this;

    public override void Dispose()
    {
        // Cleared before the base Dispose runs, so no message box that appears during teardown
        // gets an answer.
        current = null;
        base.Dispose();
    }

    /// <summary>A project file opened as App opens it, seeded, and its main window shown.</summary>
    private async Task<Panel> Open()
    {
        // Assigned inside the seed callback that OpenProject runs; null! covers only the time
        // before that callback fires.
        Panel panel = null!;
        await OpenProject(manager => panel = Seed(manager));
        return panel;
    }

    /// <summary>
    /// Links the device both ways: Parent and ParentPanel on the device, Children and
    /// ChildrenDevices on the panel. Nothing is stored here; Seed and AddModule pass the result on
    /// to the manager.
    /// </summary>
    internal static Device Add(Panel panel, EDeviceType type, int address, string name)
    {
        var device = DeviceTypeHelper.CreateDevice(type);
        device.Address = address;
        device.Name = name;
        device.Parent = panel;
        device.ParentPanel = panel;
        panel.Children.Add(device);
        panel.ChildrenDevices.Add(device);
        return device;
    }

    /// <summary>A panel with two detectors, two AMK exits, an IC and a POO, and a fire zone.</summary>
    internal static Panel Seed(IRepositoryManager manager)
    {
        // Fixture: panel at address 1 with six devices at addresses 1 to 6. Tests find them later
        // by these names, so each name must stay unique.
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        panel.Name = "Panel";
        panel.Address = 1;
        panel.Setting = manager.GeneralSetting;
        var devices = new[]
        {
            Add(panel, EDeviceType.AM_NC, 1, "Detector 1"), Add(panel, EDeviceType.AM_NC, 2, "Detector 2"),
            Add(panel, EDeviceType.AMK_DC, 3, "Exit 1"), Add(panel, EDeviceType.AMK_DC, 4, "Exit 2"),
            Add(panel, EDeviceType.IC_MB, 5, "IC"), Add(panel, EDeviceType.POO_SPI, 6, "POO")
        };
        // Only the panel is passed in. The tests later find its children in Manager.AllDevices, so
        // they are expected to be stored along with it.
        manager.AddNewDevices([panel]);
        panel.ChangeAddressString();
        // The address string is set by hand as panel address 1 followed by ray address 1. Later
        // tests expect new rays and zones to take 1.2, 1.3 and so on after it.
        var ray = new Ray { Name = "Fire zone 1", Address = 1, AddressString = "1.1", ERayType = ERayType.Fire, ParentPanel = panel };
        panel.Rays.Add(ray);
        // The ray and its logical element are stored together. The element takes the ray's name,
        // which is how Element("Fire zone 1") finds it.
        manager.AddRays([ray], [new LogicalElement { Ray = ray, Name = ray.Name }]);
        // Saved once, so every test starts from the same stored project.
        manager.Save();
        return panel;
    }

    /// <summary>
    /// Single throws when no device, or more than one, has the name. After a paste, two devices are
    /// named "Detector 1" and this lookup fails for that name.
    /// </summary>
    private Device Device(string name) => Manager.AllDevices.Single(item => item.Name == name);

    /// <summary>
    /// Same single-match rule for logical elements. The panel has an element of its own, reached as
    /// Element("Panel").
    /// </summary>
    private LogicalElement Element(string name) => Manager.AllLogicalElements.Single(item => item.Name == name);

    // ---------------------------------------------------------------- General

    [AvaloniaFact]
    public async Task General_ChangePassword_ThenClearPassword()
    {
        await Open();
        var page = Page<GeneralUserControlViewModel>();

        // The callback runs while the dialog is open. It sets the password and runs the save
        // command with the window, which gives the dialog its answer.
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<PasswordWindowViewModel>(w.DataContext);
            vm.PasswordValue = "1234";
            vm.SavePwdAndCloseWindowCommand.Execute(w);
        };
        await Run(page.ChangePasswordCommand);
        Assert.Equal(nameof(PasswordWindow), dialogs.Opened.Last());
        Assert.Equal("1234", page.GeneralSetting.PasswordConfig);

        // Clearing is expected to leave an empty string, not null.
        await Run(page.ClearPasswordCommand);
        Assert.Equal(string.Empty, page.GeneralSetting.PasswordConfig);
    }

    // ---------------------------------------------------------------- Devices

    [AvaloniaFact]
    public async Task Devices_AddDevice_UnderThePanel_ThroughTheTypeList()
    {
        var panel = await Open();
        var page = Page<DeviceGridTreeUserControlViewModel>();
        // The selection is the parent of the new device; the assertion looks for the new type
        // among the panel's children.
        page.SelectedDevice = panel;

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddDeviceWindowViewModel>(w.DataContext);
            // First throws if the dialog's type list has no AM_NO entry.
            vm.SelectedDeviceType = vm.DeviceTypes.First(item => item.Type == EDeviceType.AM_NO);
            vm.SaveDevicesSettingsCommand.Execute(w);
        };
        await Run(page.AddElementCommand);

        Assert.Equal(nameof(AddDeviceWindow), dialogs.Opened.Last());
        Assert.Contains(panel.Children, item => item.Type == EDeviceType.AM_NO);
    }

    [AvaloniaFact]
    public async Task Devices_CopyPaste_CancelCopy_AndHideInactive()
    {
        var panel = await Open();
        var page = Page<DeviceGridTreeUserControlViewModel>();
        // Count taken before the paste, so the check can require exactly one more child
        // afterwards.
        var count = panel.Children.Count;

        // Copy takes the device selected now; the paste goes under the panel selected next.
        page.SelectedDevice = Device("Detector 1");
        await Run(page.CopyElementCommand);
        page.SelectedDevice = panel;
        await Run(page.PasteElementCommand);
        Assert.Equal(count + 1, panel.Children.Count);
        // The copy keeps its source's name, so two children share "Detector 1".
        Assert.Equal(2, panel.Children.Count(item => item.Name == "Detector 1"));

        await Run(page.CancelCopyingElementCommand);
        // After a cancel, the paste command is expected to be unable to execute.
        Assert.False(page.PasteElementCommand.CanExecute(null));

        // Detector 2 is made inactive before hiding. IsNeedDevice is then false for it and still
        // true for the active Exit 1.
        Device("Detector 2").Active = false;
        await Run(page.HideElementCommand);
        Assert.True(page.IsHidden);
        Assert.False(page.IsNeedDevice(Device("Detector 2")));
        Assert.True(page.IsNeedDevice(Device("Exit 1")));
    }

    [AvaloniaFact]
    public async Task Devices_EditSettings_AndSystemComposition()
    {
        var panel = await Open();
        var page = Page<DeviceGridTreeUserControlViewModel>();
        var detector = Device("Detector 1");
        page.SelectedDevice = detector;

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditDeviceSettingsViewModel>(w.DataContext);
            vm.TextForLoading = "Hall";
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);
        Assert.Equal(nameof(EditDeviceSettingsWindow), dialogs.Opened.Last());
        Assert.Equal("Hall", detector.TextForLoading);

        // The panel is selected for the system composition report. The dialog is closed with true
        // and no changes, and only its view model type is checked.
        page.SelectedDevice = panel;
        DeviceTypeReportViewModel? report = null;
        dialogs.Answer = w =>
        {
            report = Assert.IsType<DeviceTypeReportViewModel>(w.DataContext);
            w.Close(true);
        };
        await Run(page.SystemDevicesCommand);
        Assert.Equal(nameof(DeviceTypeReportWindow), dialogs.Opened.Last());
        Assert.NotNull(report);
    }

    /// <summary>A catalogue module with its parts under the panel (each part active, at its own address).</summary>
    private Device AddModule(Panel panel, EDeviceType type, int serial)
    {
        // Created at address 0, then given a null address on the next line, so the module itself
        // has no address. Its serial is the number passed in, as a string.
        var module = Add(panel, type, 0, type.ToString());
        (module.Address, module.SerialNumber, module.Active, module.Setting) = (null, serial.ToString(), true, Manager.GeneralSetting);
        // Each part from the catalogue list gets address 10 plus its index, so the third part sits
        // at 12.
        foreach (var (part, i) in DeviceHelper.GetMultiModulesList(type).Select((part, i) => (part, i)))
        {
            var device = DeviceTypeHelper.CreateDevice(part);
            (device.Active, device.Address, device.Parent, device.ParentPanel, device.Setting) = (true, 10 + i, module, panel, Manager.GeneralSetting);
            // On a power supply each part's serial is the module serial plus that part type's
            // MinSerialNumber; on other modules every part shares the module serial.
            device.SerialNumber = module.Type.IsPowerSupply() ? (serial + device.DeviceType.MinSerialNumber).ToString() : serial.ToString();
            module.Children.Add(device);
            // Parts go into the module's Children but into the panel's flat ChildrenDevices list.
            panel.ChildrenDevices.Add(device);
        }

        // Only the module goes to the manager; its parts are linked beneath it.
        Manager.AddNewDevices([module]);
        return module;
    }

    /// <summary>Edit on a power supply opens its one row (its mode and case opening read from its parts); Save gives the parts the new serials.</summary>
    [AvaloniaFact]
    public async Task Devices_EditPowerSupply_OpensItsRow_AndSaveWritesIt()
    {
        var panel = await Open();
        var page = Page<DeviceGridTreeUserControlViewModel>();
        var ps = AddModule(panel, EDeviceType.PS, 11412340);
        page.SelectedDevice = ps;

        // Rows are captured inside the callback, while the dialog and its view model are still
        // alive.
        List<(EDeviceType?, EPowerSupplyMode, bool)> rows = [];
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditDeviceViewModel>(w.DataContext);
            rows = [.. vm.DeviceSettings.Select(item => (item.DeviceType, item.PowerSupplyMode, item.PsCaseOpening))];
            // Only the first row's serial changes. The expected part serials afterwards run from
            // 11412350 to 11412354, and the supply's own serial becomes 1141235X, its parts'
            // shared stem with the last digit as X.
            vm.DeviceSettings.First().Serial = "11412350";
            // CanExecute is asserted first, so a failed validation shows up here rather than as a
            // save that did nothing.
            Assert.True(vm.SaveDevicesSettingsCommand.CanExecute(w));
            vm.SaveDevicesSettingsCommand.Execute(w);
        };
        await Run(page.EditElementCommand);

        Assert.Equal(nameof(EditDeviceWindow), dialogs.Opened.Last());
        // Exactly one row is expected: the supply's own, with mode Four and case opening true.
        Assert.Equal([(EDeviceType.PS, EPowerSupplyMode.Four, true)], rows);
        // The supply holds its parts' serial with X (the device search's name of the group), none of theirs.
        Assert.Equal("1141235X", ps.SerialNumber);
        Assert.Equal(["11412350", "11412351", "11412352", "11412353", "11412354"], ps.Children.Select(item => item.SerialNumber).Order());
    }

    /// <summary>Edit on a module with entries opens the module's row and one row a part; Save writes the rows back to the parts.</summary>
    [AvaloniaFact]
    public async Task Devices_EditModule_OpensWithItsParts_AndSaveWritesThem()
    {
        var panel = await Open();
        var page = Page<DeviceGridTreeUserControlViewModel>();
        var module = AddModule(panel, EDeviceType.AMZ1_44, 1);
        page.SelectedDevice = module;

        var rowTypes = new List<EDeviceType?>();
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditDeviceViewModel>(w.DataContext);
            rowTypes.AddRange(vm.DeviceSettings.Select(item => item.DeviceType));
            // Single throws unless exactly one row carries the Entry2 type.
            var entry = vm.DeviceSettings.Single(item => item.DeviceType == EDeviceType.AMZ1_44Entry2);
            (entry.Active, entry.Address) = (false, 30);
            vm.SaveDevicesSettingsCommand.Execute(w);
        };
        await Run(page.EditElementCommand);

        Assert.Equal(nameof(EditDeviceWindow), dialogs.Opened.Last());
        // Rows are expected in this order: the module first, then its parts in the module's
        // Children order.
        Assert.Equal([EDeviceType.AMZ1_44, .. module.Children.Select(item => item.Type)], rowTypes);
        var saved = module.Children.Single(item => item.Type == EDeviceType.AMZ1_44Entry2);
        Assert.Equal((false, 30), (saved.Active, saved.Address));
    }

    [AvaloniaFact]
    public async Task Devices_PooClients_AreSavedOnTheDevice()
    {
        await Open();
        var page = Page<DeviceGridTreeUserControlViewModel>();
        var poo = (PooDevice)Device("POO");
        page.SelectedDevice = poo;

        // Kept outside the callback, so the editor's save can run after the dialog has closed.
        PooClientsEditorViewModel vm = null!;
        dialogs.Answer = w =>
        {
            vm = Assert.IsType<PooClientsEditorViewModel>(w.DataContext);
            // Adds one client row; Single then requires that the editor started with no clients.
            vm.AddPooElementCommand.Execute(null);
            var client = vm.PooClientElements.Single();
            client.IpAddress = "192.168.0.10";
            client.PortUDP = 5000;
            // The dialog is closed with true, and the save is run as a separate command once Run
            // returns.
            w.Close(true);
        };
        await Run(page.EditPooClientsCommand);
        await Run(vm.SaveCommand);

        Assert.Equal(nameof(PooClientsEditorWindow), dialogs.Opened.Last());
        Assert.Equal("192.168.0.10", Assert.Single(poo.PooClients).IpClient);
    }

    [AvaloniaFact]
    public async Task Devices_ExitExtraSettings_AreWrittenToTheExit()
    {
        await Open();
        var page = Page<DeviceGridTreeUserControlViewModel>();
        var exit = (AMKDevice)Device("Exit 1");
        page.SelectedDevice = exit;

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditAdditionalSettingsExitViewModel>(w.DataContext);
            // Flips whatever value the exit holds now, so the check does not depend on its
            // default.
            vm.NetCheckModeOn = !exit.NetCheckModeOn;
            // No apply command is run: closing alone is expected to carry the new value to the
            // exit.
            vm.CloseCommand.Execute(w);
        };
        var before = exit.NetCheckModeOn;
        await Run(page.EditExitSettingCommand);

        Assert.Equal(nameof(EditAdditionalSettingsExit), dialogs.Opened.Last());
        Assert.NotEqual(before, exit.NetCheckModeOn);
    }

    // ---------------------------------------------------------------- Entries, Exits

    [AvaloniaFact]
    public async Task Entries_CopySettings_PasteOntoAnotherDetector()
    {
        await Open();
        var page = Page<EntriesGridTreeUserControlViewModel>();
        var source = (EntryDevice)Device("Detector 1");
        var target = (EntryDevice)Device("Detector 2");
        // A marked value whose arrival on the target proves the paste worked.
        source.AlarmDelay = 17;

        page.SelectedDevice = source;
        await Run(page.CopySettingsElementCommand);
        page.SelectedDevice = target;
        // Paste acts on SelectedDevices, so the target is also added there besides being the
        // single selection.
        page.SelectedDevices.Add(target);
        await Run(page.PasteSettingsElementCommand);

        Assert.Equal(17, target.AlarmDelay);
    }

    [AvaloniaFact]
    public async Task Exits_CopySettings_PasteOntoAnotherExit()
    {
        await Open();
        var page = Page<ExitsGridTreeUserControlViewModel>();
        var source = (ExitDevice)Device("Exit 1");
        var target = (ExitDevice)Device("Exit 2");
        // Same copy and paste path as for entries, on exit devices and ActiveTime.
        source.ActiveTime = 23;

        page.SelectedDevice = source;
        await Run(page.CopySettingsElementCommand);
        page.SelectedDevice = target;
        page.SelectedDevices.Add(target);
        await Run(page.PasteSettingsElementCommand);

        Assert.Equal(23, target.ActiveTime);
    }

    // ---------------------------------------------------------------- Rays, Zones

    /// <summary>On the Rays page an element whose device is out of the system shows grey in its name cell, as the device does on the Devices page.</summary>
    [AvaloniaFact]
    public async Task Rays_ElementOfADeviceOutOfTheSystem_ShowsGrey()
    {
        await Open();
        var rayElement = Element("Fire zone 1");
        var detector = Device("Detector 1");
        var element = detector.LogicalElements.First();
        (element.Parent, detector.State) = (rayElement, false);
        rayElement.Children.Add(element);
        var page = Page<RayGridTreeUserControlViewModel>();
        // Picks the Rays page's tree among all tree lists in the window by its items source.
        var tree = Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(window).OfType<Zenlavo.AvaloniaUI.Controls.TreeList.TreeListControl>()
            .Single(item => ReferenceEquals(item.ItemsSource, page.LogicalElementsCollection));
        // Expand, layout and a job drain make the child row's cells exist before their backgrounds
        // are read.
        tree.ExpandAllNodes();
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
        // Finds the name-cell editor showing the given name; Single needs exactly one such cell.
        object? Background(string name) => Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(tree)
            .OfType<TallaRen.Vesta.Configurator.Controls.Editors.ValidateTextEditor>().Single(item => Equals(item.EditorValue, name)).Background;

        Assert.Equal(Avalonia.Media.Brushes.LightGray, Background("Detector 1"));
        Assert.NotEqual(Avalonia.Media.Brushes.LightGray, Background("Fire zone 1"));
    }

    [AvaloniaFact]
    public async Task Rays_AddRay_AddPartition_EditRay()
    {
        var panel = await Open();
        var page = Page<RayGridTreeUserControlViewModel>();
        // The new ray is added under the selected panel element.
        page.SelectedLogicalElement = Element("Panel");

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddRayWindowViewModel>(w.DataContext);
            vm.Name = "Fire zone 2";
            vm.AddElementCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
        Assert.Equal(nameof(AddRayWindow), dialogs.Opened.Last());
        // The seeded ray holds 1.1, so the new ray is expected at 1.2, with its logical element
        // carrying the same address string.
        Assert.Contains(panel.Rays, item => item.Name == "Fire zone 2" && item.AddressString == $"{panel.Address}.2" && item.LogicalElement!.AddressString == item.AddressString);

        page.SelectedLogicalElement = Element("Panel");
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddPartitionWindowViewModel>(w.DataContext);
            vm.Name = "Partition 1";
            vm.PartitionType = EPartitionType.Local;
            vm.AddPartitionCommand.Execute(w);
        };
        // A Local partition is expected to appear as a ray of type Local named "Partition 1".
        await Run(page.AddGroupElementCommand);
        Assert.Equal(nameof(AddPartitionWindow), dialogs.Opened.Last());
        Assert.Contains(Manager.AllLogicalElements, item => item.Ray is { ERayType: ERayType.Local, Name: "Partition 1" });

        page.SelectedLogicalElement = Element("Fire zone 1");
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditRaySettingsViewModel>(w.DataContext);
            vm.Name = "Renamed zone";
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);
        Assert.Equal(nameof(EditRaySettingsWindow), dialogs.Opened.Last());
        // The edit renames the ray itself, found again through its element under the new name.
        Assert.Equal("Renamed zone", Element("Renamed zone").Ray!.Name);
    }

    /// <summary>Two zones get the panel's next addresses, the settings pane shows the zone's grid, and an edit reaches the zone itself.</summary>
    [AvaloniaFact]
    public async Task Zones_AddZone_EditZone()
    {
        var panel = await Open();
        // The first zone gets no name and is later found as "Guarded zone"; the second is named
        // explicitly.
        var page = await AddZone(Element("Panel"));
        await AddZone(Element("Panel"), "Second zone");

        Assert.Equal(nameof(AddGroupWindow), dialogs.Opened.Last());
        // With 1.1 taken by the seeded ray, the two zones take 1.2 and 1.3.
        Assert.Equal(["1.2", "1.3"], panel.Groups.Select(item => item.LogicalElement!.AddressString));

        page.SelectedLogicalElement = Element("Guarded zone");
        window.UpdateLayout();
        // Read after a layout pass. Only one property grid in the pane is expected to be visible,
        // and it must show the zone's group.
        var pane = Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(window).OfType<TallaRen.Vesta.Configurator.Templates.LogicalElementPropertyGrid>().Single();
        var grids = Avalonia.LogicalTree.LogicalExtensions.GetLogicalDescendants(pane).OfType<Zenlavo.AvaloniaUI.Controls.PropertyGrid.PropertyGridControl>();
        Assert.Same(Element("Guarded zone").Group, Assert.Single(grids, item => item.IsVisible).SelectedObject);

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditGroupSettingsViewModel>(w.DataContext);
            vm.Name = "Renamed guarded zone";
            // Number 5 under panel 1 is expected to give address 5 and address string 1.5.
            vm.AddressString = "5";
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);
        Assert.Equal(nameof(EditGroupSettingsWindow), dialogs.Opened.Last());
        var group = Element("Renamed guarded zone").Group!;
        Assert.Equal(("Renamed guarded zone", 5, "1.5"), (group.Name, group.Address, group.AddressString));
    }

    // ---------------------------------------------------------------- Restore layout

    [AvaloniaFact]
    public async Task RestoreControl_GivesEachPageAFreshViewOfItsOwnKind()
    {
        await Open();
        // Each page is paired with the view type its restore should produce.
        var pages = new (ElementNavBarViewModel Page, Type View)[]
        {
            (Page<ExitsGridTreeUserControlViewModel>(), typeof(ExitsGridTreeUserControl)),
            (Page<GroupTreeUserControlViewModel>(), typeof(GroupTreeUserControl)),
            (Page<AccessKeysGridViewModel>(), typeof(AccessKeysGridUserControl)),
            (Page<TacticsUserControlViewModel>(), typeof(TacticsUserControl)),
            (Page<GlobalTacticsUserControlViewModel>(), typeof(GlobalTacticsUserControl))
        };
        foreach (var (page, view) in pages)
        {
            Vm.CurrentViewModel = page;
            var before = Vm.CurrentUserControl;
            // Restore acts on the current page. A new control of the expected type, bound to the
            // same view model, must replace the one taken before.
            await Run(Vm.RestoreControlCommand);
            Assert.IsType(view, Vm.CurrentUserControl);
            Assert.NotSame(before, Vm.CurrentUserControl);
            Assert.Same(page, Vm.CurrentUserControl!.DataContext);
        }
    }

    /// <summary>A ray added after a zone takes a number neither the panel's rays nor its zones use, and its edit window offers neither's number.</summary>
    [AvaloniaFact]
    public async Task RaysAndZones_OfOnePanel_TakeDifferentNumbers()
    {
        var panel = await Open();
        // The zone is added first, so it takes 1.2 after the seeded ray and the new ray has to
        // take 1.3.
        await AddZone(Element("Panel"));
        var rays = Page<RayGridTreeUserControlViewModel>();
        rays.SelectedLogicalElement = Element("Panel");
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddRayWindowViewModel>(w.DataContext);
            vm.Name = "Fire zone 2";
            vm.AddElementCommand.Execute(w);
        };
        await Run(rays.AddElementCommand);
        rays.SelectedLogicalElement = Element("Fire zone 2");
        // The edit window is closed without changes; only the numbers it offered are read.
        dialogs.Answer = w => w.Close(false);
        await Run(rays.EditElementCommand);

        Assert.Equal(["1.1", "1.2", "1.3"], panel.Rays.Select(item => item.AddressString).Concat(panel.Groups.Select(item => item.AddressString)).Order());
        // Each offered address is cut at its last dot. 3 must come first, and neither 1 nor 2 may
        // be offered.
        var offered = ((EditRaySettingsViewModel)dialogs.LastWindow!.DataContext!).FreeAddress.Select(item => item.Split('.')[^1]).ToList();
        Assert.Equal(("3", false, false), (offered[0], offered.Contains("1"), offered.Contains("2")));
    }

    /// <summary>The zone edit window's number box shows the zone's number, and Применить without a pick keeps it.</summary>
    [AvaloniaFact]
    public async Task Zones_EditWindow_ShowsTheZonesNumber()
    {
        await Open();
        var page = await AddZone(Element("Panel"));
        page.SelectedLogicalElement = Element("Guarded zone");
        var number = Element("Guarded zone").AddressString;
        object? shown = null;
        dialogs.Answer = w =>
        {
            var vm = (EditGroupSettingsViewModel)w.DataContext!;
            // The combo box is found by its items source, FreeAddress; its selected item is the
            // number the window shows.
            shown = Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(w).OfType<Zenlavo.AvaloniaUI.Controls.Editors.ComboBoxEditor>()
                .Single(item => ReferenceEquals(item.ItemsSource, vm.FreeAddress)).SelectedItem;
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);

        // Both the shown selection and the saved address must equal the zone's address string as
        // it was before the edit.
        Assert.Equal((number, number), (shown, Element("Guarded zone").Group!.AddressString));
    }

    /// <summary>The first visit to the Rays page lists the panel, its rays and their members, not the panel's devices.</summary>
    [AvaloniaFact]
    public async Task Rays_FirstVisit_ListsOnlyTheRaysAndTheirMembers()
    {
        await Open();
        var ray = Element("Fire zone 1");
        // A member element for Detector 1 is placed under the ray and stored before the page is
        // first visited.
        var member = new LogicalElement { Device = Device("Detector 1"), Name = "Member", Parent = ray };
        ray.Children.Add(member);
        Manager.AddLogicalElements([member]);
        var page = Page<RayGridTreeUserControlViewModel>();
        var tree = Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(window).OfType<Zenlavo.AvaloniaUI.Controls.TreeList.TreeListControl>()
            .Single(item => ReferenceEquals(item.ItemsSource, page.LogicalElementsCollection));
        var shown = new List<string>();
        // Depth-first walk over visible nodes only, collecting each node's element name.
        void Walk(Zenlavo.AvaloniaUI.Controls.TreeList.TreeListNodeCollection nodes)
        {
            foreach (var node in nodes.Where(node => node.IsVisible))
            {
                shown.Add(((LogicalElement)node.Content).Name);
                Walk(node.Nodes);
            }
        }
        Walk(tree.Nodes);

        // Sorted so tree order does not matter: the panel, the ray and its member appear, and the
        // panel's devices do not.
        Assert.Equal(["Fire zone 1", "Member", "Panel"], shown.Order());
    }
}
