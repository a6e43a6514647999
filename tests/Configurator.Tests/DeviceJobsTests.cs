using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace Configurator.Tests;

/// <summary>The devices page's paste, its add and edit dialogs, the configuration check, keyboard LED modes and the descriptions page, as a user works them.</summary>
public sealed class DeviceJobsTests() : ProjectWindowTests("configurator-device-jobs")
{
    private Device Device(string name) => Manager.AllDevices.Single(item => item.Name == name);

    /// <summary>A second panel (address 5) with one detector at address 1.</summary>
    private Panel AddPanel()
    {
        var panel = (Panel)DeviceTypeHelper.CreateDevice(EDeviceType.FP_01);
        (panel.Name, panel.Address, panel.Setting) = ("Panel 5", 5, Manager.GeneralSetting);
        PagesATests.Add(panel, EDeviceType.AM_NC, 1, "Detector 3");
        Manager.AddNewDevices([panel]);
        return panel;
    }

    /// <summary>A module of <paramref name="type"/> under the panel, its parts in use at the panel's line addresses from <paramref name="address"/> on.</summary>
    private Device Module(Panel panel, EDeviceType type, string serial, int address)
    {
        var module = PagesATests.Add(panel, type, 0, type.ToString());
        (module.Address, module.SerialNumber) = (null, serial);
        foreach (var part in DeviceHelper.GetMultiModulesList(type))
        {
            var device = DeviceTypeHelper.CreateDevice(part);
            (device.Active, device.Address, device.Parent, device.ParentPanel, device.SerialNumber) = (true, address++, module, panel, serial);
            module.Children.Add(device);
            panel.ChildrenDevices.Add(device);
        }
        Manager.AddNewDevices([module]);
        return module;
    }

    [AvaloniaFact]
    public async Task Devices_CutAndCopyOntoAnotherPanel_PutTheDeviceUnderIt()
    {
        Panel first = null!;
        await OpenProject(manager => first = PagesATests.Seed(manager));
        var second = AddPanel();
        var page = Page<DeviceGridTreeUserControlViewModel>();

        page.SelectedDevice = Device("Detector 2");
        await Run(page.CutElementCommand);
        page.SelectedDevice = second;
        await Run(page.PasteElementCommand);

        var pasted = Device("Detector 2");
        Assert.Same(second, pasted.Parent);
        Assert.Same(second, pasted.ParentPanel);
        Assert.Equal((2, "5.2"), (pasted.Address, pasted.AddressString));
        Assert.DoesNotContain(first.Children, item => item.Name == "Detector 2");

        // A copy goes there too, without a serial (it gets its own later), and the project saves; the check then
        // finds the copy's serial missing, not its source's.
        var exit = Device("Exit 1");
        exit.SerialNumber = (exit.DeviceType.MinSerialNumber + 1).ToString();
        page.SelectedDevice = exit;
        await Run(page.CopyElementCommand);
        page.SelectedDevice = second;
        await Run(page.PasteElementCommand);
        Assert.Equal((3, ""), second.Children.Where(item => item.Name == "Exit 1").Select(item => (item.Address, item.SerialNumber)).Single());
        Manager.Save();
        var listed = new CheckConfigurationViewModel(Manager).Elements.Where(item => item.Name == "Exit 1").Select(item => item.AddressString);
        Assert.Equal(["5.3"], listed);
    }

    /// <summary>
    /// A multi-input module cut and a power supply copied onto another panel land there once, each with its own parts
    /// at that panel's next free addresses (its own address not among them); the project saves.
    /// </summary>
    [AvaloniaFact]
    public async Task Devices_CutAndCopyModuleWithPartsOntoAnotherPanel_PasteItOnce()
    {
        Panel first = null!;
        await OpenProject(manager => first = PagesATests.Seed(manager));
        var second = AddPanel();
        var page = Page<DeviceGridTreeUserControlViewModel>();

        page.SelectedDevice = Module(first, EDeviceType.AMZ1_44, "16212340", 10);
        await Run(page.CutElementCommand);
        page.SelectedDevice = second;
        await Run(page.PasteElementCommand);
        page.SelectedDevice = Module(first, EDeviceType.PS, "11412340", 20);
        await Run(page.CopyElementCommand);
        page.SelectedDevice = second;
        await Run(page.PasteElementCommand);

        var module = Assert.Single(Manager.AllDevices, item => item.Type == EDeviceType.AMZ1_44);
        Assert.Same(second, module.Parent);
        Assert.Equal([2, 3, 4, 5, 6, 7, 8, 9], module.Children.Select(item => item.Address));
        var copy = second.Children.Single(item => item.Type == EDeviceType.PS);
        Assert.Equal([(10, ""), (11, ""), (12, ""), (13, ""), (14, "")], copy.Children.Select(item => (item.Address, item.SerialNumber)));
        Assert.Equal(8 + 2 * 5, Manager.AllDevices.Count(item => item.Parent?.Type is EDeviceType.AMZ1_44 or EDeviceType.PS));
        Manager.Save();
    }

    /// <summary>
    /// The add dialog on the panel with <paramref name="type"/> picked; <paramref name="fill"/> types into its one row's cells
    /// (through the list, by column), then the dialog saves.
    /// </summary>
    private async Task AddThroughTheDialog(Panel panel, EDeviceType type, Action<AddDeviceWindowViewModel, Window, Action<string, string>> fill)
    {
        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = panel;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddDeviceWindowViewModel>(w.DataContext);
            vm.SelectedDeviceType = vm.DeviceTypes.First(item => item.Type == type);
            Dispatcher.UIThread.RunJobs();
            var list = w.GetVisualDescendants().OfType<TreeListControl>().Single(item => item.ItemsSource == vm.DeviceSettings);
            fill(vm, w, (field, value) => list.SetCellValue(list.Nodes.Single(), field, value));
            vm.SaveDevicesSettingsCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
    }

    [AvaloniaFact]
    public async Task Devices_AddDialog_TextForLoadingTyped_GoesIntoTheDevice()
    {
        Panel panel = null!;
        await OpenProject(manager => panel = PagesATests.Seed(manager));

        await AddThroughTheDialog(panel, EDeviceType.AMR_1, (_, _, type) =>
        {
            type("Serial", "14000001");
            type("TextForLoading", "Rele-A");
        });

        Assert.Equal("Rele-A", panel.Children.Single(item => item.Type == EDeviceType.AMR_1).TextForLoading);
    }

    /// <summary>Add dialog: a serial out of the model's range shows on its row and keeps the dialog from saving; a row left
    /// without a serial (the device out of the system) or with one in range saves.</summary>
    [AvaloniaFact]
    public async Task Devices_AddDialog_SerialOutOfTheModelsRange_IsShownAndKeepsItFromSaving()
    {
        Panel panel = null!;
        await OpenProject(manager => panel = PagesATests.Seed(manager));

        await AddThroughTheDialog(panel, EDeviceType.IC_MB, (vm, w, type) =>
        {
            type("Serial", "999");
            Assert.Equal("10100000 - 10199999", ((IDataErrorInfo)vm.DeviceSettings.Single())["Serial"]);
            Assert.False(vm.SaveDevicesSettingsCommand.CanExecute(w));
            type("Serial", "");
            Assert.True(vm.SaveDevicesSettingsCommand.CanExecute(w));
            type("Serial", "10100005");
            Assert.True(vm.SaveDevicesSettingsCommand.CanExecute(w));
        });

        Assert.Contains(Manager.AllDevices, item => item.SerialNumber == "10100005");
    }

    /// <summary>A stored script with no conditions or actions is listed by the configuration check, its warning counted.</summary>
    [AvaloniaFact]
    public async Task ConfigurationCheck_ListsAnEmptyScript()
    {
        await OpenProject(manager => manager.AddScript(new Script { Name = "Script1" }));

        var check = new CheckConfigurationViewModel(Manager);

        Assert.Equal(ResManager.EmptyScriptElements, Assert.Single(check.Elements, item => item.Name == "Script1").ErrorMessage);
        Assert.Equal(1, check.WarningCount);
    }

    /// <summary>Two devices of one model with one serial: the configuration check lists both; the edit dialog's serial tooltip gives the message.</summary>
    [AvaloniaFact]
    public async Task ConfigurationCheck_ListsADuplicateSerial_AndTheEditDialogShowsItsText()
    {
        await OpenProject(manager =>
        {
            PagesATests.Seed(manager);
            foreach (var device in manager.AllDevices.Where(item => item.Type == EDeviceType.AM_NC))
            {
                device.SerialNumber = "11000001";
            }
        });

        var check = new CheckConfigurationViewModel(Manager);
        Assert.Equal(["Detector 1", "Detector 2"], check.Elements.Where(item => item.ErrorMessage == ResManager.DeviceSerialExists).Select(item => item.Name).Order());

        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = Device("Detector 1");
        string? tooltip = null;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditDeviceSettingsViewModel>(w.DataContext);
            tooltip = string.Join(" ", ((INotifyDataErrorInfo)vm).GetErrors(nameof(vm.SerialNumber)).Cast<object>());
            w.Close(false);
        };
        await Run(page.EditElementCommand);
        Assert.Equal(ResManager.DeviceSerialExists, tooltip);
    }

    /// <summary>Each LED mode the editor offers is one it maps; the fire zone mode shows the fire zone picker, and Apply saves the mode with the zone.</summary>
    [AvaloniaFact]
    public async Task KeyboardElementEditor_EveryOfferedLedMode_Applies()
    {
        await OpenProject(manager =>
        {
            PagesATests.Seed(manager);
            var device = DeviceTypeHelper.CreateDevice(EDeviceType.D64);
            (device.Name, device.Address, device.SerialNumber, device.Setting) = ("Keyboard", 2, "10200005", manager.GeneralSetting);
            KeyboardHelper.AddKeyboard(device);
            manager.AddNewDevices([device]);
            manager.Save();
        });
        var page = Page<KeyboardGridUserControlViewModel>();
        page.SelectedKeyboard = page.Keyboards.Single();
        var ray = Manager.AllLogicalElements.Single(item => item.Name == "Fire zone 1");

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditKeyboardElementViewModel>(w.DataContext);
            foreach (var node in vm.Keyboard.LedModeTypes.Where(item => !item.IsRoot))
            {
                vm.LedMode = (ELedMode)node.ElementMode;
                Assert.True(Enum.IsDefined(vm.ESwitchElementLed), node.Name);
            }

            // The fire zone mode shows the fire zone picker; the zone is ticked in its list.
            vm.LedMode = ELedMode.FireZone;
            Dispatcher.UIThread.RunJobs();
            var picker = w.GetVisualDescendants().OfType<TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxEditor>()
                .Single(item => item.IsEffectivelyVisible && item.ItemsSource == vm.Rays);
            picker.IsPopupOpen = true;
            Dispatcher.UIThread.RunJobs();
            var list = ((Control)picker.PopupContent!).GetVisualDescendants().OfType<TreeListControl>().Single();
            list.Nodes.Single(item => item.Content == ray).IsChecked = true;
            picker.ClosePopupCommand.Execute(Zenlavo.AvaloniaUI.Controls.Editors.PopupCloseMode.Apply);
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditKeyboardElementCommand);

        var led = page.SelectedKeyboard.Leds.Single(item => item.Address == 1);
        Assert.Equal(ELedMode.FireZone, led.Mode);
        Assert.Equal([ray], led.RaysLogicalElementsList);
    }

    /// <summary>A new project lists the seeded description groups; one added under a group is kept there.</summary>
    [AvaloniaFact]
    public async Task Descriptions_NewProjectListsTheGroups_AndAddPutsOneUnderAGroup()
    {
        await OpenProject();
        var page = Page<FormationDescriptionUserControlViewModel>();
        var group = page.Descriptions.First(item => item.Parent == null);
        page.SelectedDescription = group;

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddDescriptionWindowViewModel>(w.DataContext);
            (vm.Abbreviation, vm.Notation) = ("кб", "Коридор блок Б");
            vm.AddDescriptionCommand.Execute(w);
        };
        await Run(page.AddElementCommand);

        Assert.Equal(("КБ", group), page.Descriptions.Where(item => item.Notation == "Коридор блок Б").Select(item => (item.Abbreviation, item.Parent)).Single());
        Manager.Save();
    }

    /// <summary>
    /// A power supply copied onto another panel comes without serials, so out of the system, as do a detector and a supply added
    /// there with the serial left empty: the device search on that panel lists the panel's devices.
    /// </summary>
    [AvaloniaFact]
    public async Task Devices_PowerSupplyCopiedOntoAnotherPanel_IsOutOfTheSystem_AndTheSearchThereRuns()
    {
        Panel first = null!;
        await OpenProject(manager => first = PagesATests.Seed(manager));
        var second = AddPanel();
        (second.SerialNumber, Device("Detector 3").SerialNumber) = ("10300105", "11000003");
        await AddThroughTheDialog(first, EDeviceType.PS, (_, _, type) => type("Serial", "11412340"));
        var page = Page<DeviceGridTreeUserControlViewModel>();

        page.SelectedDevice = first.Children.Single(item => item.Type == EDeviceType.PS);
        await Run(page.CopyElementCommand);
        page.SelectedDevice = second;
        await Run(page.PasteElementCommand);

        var copy = second.Children.Single(item => item.Type == EDeviceType.PS);
        Assert.All(copy.Children.Append(copy), item => Assert.False(item.State));
        await AddThroughTheDialog(second, EDeviceType.AM_NC, (_, _, type) => type("Serial", ""));
        await AddThroughTheDialog(second, EDeviceType.PS, (_, _, type) => type("Serial", ""));
        Assert.All(Manager.AllDevices.Where(item => item.ParentPanel == second && item.Name != "Detector 3"), item => Assert.False(item.State));
        Assert.Equal(["11000003"], new DeviceListViewModel([], second.SerialNumber, Manager, false).Items.Select(item => item.Serial));
    }

    /// <summary>A power supply added through the add dialog: its parts, out of use by default, hold no address, and the configuration check lists none of them; its serial is taken for another.</summary>
    [AvaloniaFact]
    public async Task Devices_AddDialog_PowerSupplyParts_HoldNoAddressAndPassTheCheck()
    {
        Panel panel = null!;
        await OpenProject(manager => panel = PagesATests.Seed(manager));

        await AddThroughTheDialog(panel, EDeviceType.PS, (_, _, type) => type("Serial", "11412340"));

        var parts = panel.Children.Single(item => item.Type == EDeviceType.PS).Children;
        Assert.Equal([null, null, null, null, null], parts.Select(item => item.Address));
        Manager.Save();
        Assert.DoesNotContain(new CheckConfigurationViewModel(Manager).Elements, item => parts.Any(part => part.Name == item.Name));

        // A second supply given that serial is told it is taken (the first holds its parts' serial with X).
        await AddThroughTheDialog(panel, EDeviceType.PS, (vm, _, type) =>
        {
            type("Serial", "11412340");
            Assert.Equal(ResManager.DeviceSerialExists, ((IDataErrorInfo)vm.DeviceSettings.First())["Serial"]);
            type("Serial", "11412350");
        });
    }

    /// <summary>The edit window's address box shows the device's address among those it offers; a picked one moves the device there.</summary>
    [AvaloniaFact]
    public async Task Devices_EditWindow_AddressBox_ShowsTheAddress_AndAPickedOneMovesTheDevice()
    {
        await OpenProject(manager =>
        {
            PagesATests.Seed(manager);
            var device = manager.AllDevices.Single(item => item.Name == "Detector 2");
            (device.SerialNumber, device.Setting) = ("11000002", manager.GeneralSetting);
            manager.GeneralSetting.TextSettingDetector = [ETextForLoading.Address];
        });
        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = Device("Detector 2");

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditDeviceSettingsViewModel>(w.DataContext);
            Assert.Contains(vm.AddressString, vm.FreeAddress);
            vm.AddressString = "1.7";
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);

        Assert.Equal((7, "1.7"), (Device("Detector 2").Address, Device("Detector 2").AddressString));
    }

    /// <summary>
    /// An АМР-104's channels hold the panel's line addresses 1.7–1.10: paste gives a copy 1.11, and then the edit window offers
    /// and the add dialog gives only addresses that line leaves free (1.12 on), as paste does.
    /// </summary>
    [AvaloniaFact]
    public async Task Devices_EditWindowAndAddDialog_TakeOnlyAddressesThePanelsLineLeavesFree_AsPasteDoes()
    {
        Panel panel = null!;
        await OpenProject(manager => panel = PagesATests.Seed(manager));
        Module(panel, EDeviceType.AMR1_04, "16100010", 7);
        var page = Page<DeviceGridTreeUserControlViewModel>();
        page.SelectedDevice = Device("Detector 2");
        await Run(page.CopyElementCommand);
        page.SelectedDevice = panel;
        await Run(page.PasteElementCommand);
        Assert.Equal([2, 11], panel.Children.Where(item => item.Name == "Detector 2").Select(item => item.Address));

        page.SelectedDevice = Device("Detector 1");
        List<string> offered = [];
        dialogs.Answer = w =>
        {
            offered = [.. Assert.IsType<EditDeviceSettingsViewModel>(w.DataContext).FreeAddress];
            w.Close(false);
        };
        await Run(page.EditElementCommand);
        Assert.Equal(["1.1", "1.12", "1.13"], offered.Take(3));

        int? given = null;
        await AddThroughTheDialog(panel, EDeviceType.AM_NC, (vm, _, _) => given = vm.DeviceSettings.Single().Address);
        Assert.Equal(12, given);
    }

    /// <summary>
    /// A double click on the name of an АМР-104's last channel switches it off and on again: off, it leaves its service zone
    /// (ПОЖАР) and keeps its own row; a device added meanwhile takes its address, so on, it takes the line's next free one,
    /// and its address text (its row's too) follows. The configuration check then runs.
    /// </summary>
    [AvaloniaFact]
    public async Task Devices_ChannelSwitchedOffAndOn_LeavesItsZone_KeepsItsRow_AndShowsItsNewAddress()
    {
        Panel panel = null!;
        await OpenProject(manager => panel = PagesATests.Seed(manager));
        var channel = Module(panel, EDeviceType.AMR1_04, "16100010", 7).Children.Last();
        var zone = Manager.GeneralGroups.First(item => item.Group!.GeneralGroupType == EGeneralGroupType.Fire).Children.First(item => item.GroupDevice == EGroupDevice.Exit);
        var inZone = new LogicalElement { Parent = zone, Device = channel, Name = channel.Name };
        zone.Children.Add(inZone);
        Manager.AddLogicalElements([inZone]);
        var page = Page<DeviceGridTreeUserControlViewModel>();
        var list = window.GetVisualDescendants().OfType<TreeListControl>().First(item => item.Name == "DeviceTreeList");
        list.FocusedColumn = list.Columns.Single(column => column.FieldName == "Name");

        page.SelectedDevice = channel;
        await Run(page.RowDoubleClickCommand, new RoutedEventArgs());
        Assert.False(channel.Active);
        Assert.Empty(zone.Children);
        var own = Assert.Single(channel.LogicalElements);
        await AddThroughTheDialog(panel, EDeviceType.AM_NC, (_, _, _) => { });

        page.SelectedDevice = channel;
        await Run(page.RowDoubleClickCommand, new RoutedEventArgs());
        Assert.Equal((true, 11, "1.11", "1.11"), (channel.Active, channel.Address, channel.AddressString, own.AddressString));
        Manager.Save();
        Assert.DoesNotContain(new CheckConfigurationViewModel([panel], []).Elements, item => item.Name == channel.Name);
    }
}
