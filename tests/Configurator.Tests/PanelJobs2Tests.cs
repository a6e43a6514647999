using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Extensions.DependencyInjection;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.Templates;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace Configurator.Tests;

/// <summary>
/// Panel jobs, second part: the search window's step 2 (devices and their types), the device
/// pick of the get-version window, the drop-down grids of the export window, and the texts of the write job.
/// </summary>
public sealed partial class PanelJobsTests
{
    [AvaloniaFact]
    public async Task Device_and_type_search_lists_the_panels_modules_by_their_catalogue_types()
    {
        var config = Path.Combine(dir, "panel.json");
        File.WriteAllText(config, """
            {"panels":[{"address":1,"serial":10300101,"devices":[
              {"address":1,"type":25,"serial":500101},{"address":2,"type":11,"serial":14000102},{"address":3,"type":30,"serial":10100001}]}]}
            """);
        var port = await StartPanel($" --config \"{config}\"");
        var services = await Open("types");
        var listed = new List<(string, EDeviceType)>();
        Control.LoadedEvent.AddClassHandler<DeviceListWindow>((window, _) =>
        {
            listed.AddRange(((DeviceListViewModel)window.DataContext!).Items.Select(item => (item.Serial, item.DeviceType)));
            window.Close();
        });

        // The ribbon's search window: step 1 finds the panel, step 2 lists its modules.
        await Search(services, port);

        Assert.Equal([("00500101", EDeviceType.IPD), ("10100001", EDeviceType.IC_MB), ("14000102", EDeviceType.AMR_1)], listed.Order());
    }

    [AvaloniaFact]
    public async Task A_found_power_supply_gets_its_parts_and_an_IC_MB_is_added_as_a_root_device_on_apply()
    {
        var config = Path.Combine(dir, "ps.json");
        File.WriteAllText(config, """
            {"panels":[{"address":1,"serial":10300101,"devices":[
              {"address":1,"type":11,"serial":11412340},{"address":2,"type":11,"serial":11412341},{"address":3,"type":11,"serial":11412342},
              {"address":4,"type":11,"serial":11412343},{"address":5,"type":11,"serial":11412344},{"address":6,"type":30,"serial":10100001},
              {"address":7,"type":25,"serial":500101}]}]}
            """);
        var port = await StartPanel($" --config \"{config}\"");
        var services = await Open("ps");
        var manager = services.GetRequiredService<IRepositoryManager>();
        List<(string, EDeviceSearchState)> listed = [];
        using var apply = Control.LoadedEvent.AddClassHandler<DeviceListWindow>((window, _) =>
        {
            var list = (DeviceListViewModel)window.DataContext!;
            listed = [.. list.Items.Select(item => (item.Serial, item.DeviceSearchState))];
            list.ApplyCommand.Execute(window);
        });

        // Step 1 finds the panel, step 2 lists its modules, Применить adds them.
        await Search(services, port);

        var panel = manager.Panels.Single();
        var ps = panel.Children.Single(item => item.Type == EDeviceType.PS);
        Assert.Equal([EDeviceType.PS_220, EDeviceType.PS_AKB, EDeviceType.PS_Out, EDeviceType.PS_General, EDeviceType.PS_Vzlom], ps.Children.Select(item => item.Type));
        // Each part keeps its own serial (the supply's plus the part's offset), its own address, and is active as found.
        Assert.Equal(["11412340", "11412341", "11412342", "11412343", "11412344"], ps.Children.Select(item => item.SerialNumber));
        Assert.Equal(5, ps.Children.Select(item => item.Address).Distinct().Count());
        Assert.All(ps.Children, item => Assert.True(item.Active && item.Address is > 0));
        // The IC-MB is a station of its own on the line (as Monitoring lists it): a root device, not the panel's child.
        Assert.Null(Assert.Single(manager.AllDevices, item => item.Type == EDeviceType.IC_MB).Parent);

        // The list opens again on the supply's and the ИПД's serials (as a second search gives them): the supply, which holds its
        // parts' serial with X and none of theirs, is listed with its parts as already added, the ИПД (a serial of its own, not an
        // offset to the panel's) once as already added, and Применить adds no other.
        List<(uint, byte)> serials = [(11412340, 11), (11412341, 11), (11412342, 11), (11412343, 11), (11412344, 11), (500101, 25)];
        new DeviceListWindow { DataContext = new DeviceListViewModel(serials, panel.SerialNumber, manager, false) }.Show();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal("1141234X", ps.SerialNumber);
        Assert.Equal(Enumerable.Repeat(EDeviceSearchState.AlreadyAddedDevices, 7), listed.Select(item => item.Item2));
        Assert.Single(manager.AllDevices, item => item.Type == EDeviceType.PS);
        Assert.Single(manager.AllDevices, item => item.Type == EDeviceType.IPD);
    }

    [AvaloniaFact]
    public async Task A_configuration_read_from_the_panel_gives_its_devices_names_and_addresses()
    {
        var port = await StartPanel();
        var first = await Open("named");
        var panel = Seed(first.GetRequiredService<IRepositoryManager>());
        await Write(first, [panel], port);

        var second = await Open("read");
        await Read(second, port, _ => true);

        // The configuration carries no names: each device is named after its model, and gets its dotted address.
        var devices = second.GetRequiredService<IRepositoryManager>().AllDevices.OrderBy(item => item.AddressString).ToList();
        Assert.Equal(["1", "1.1", "1.2"], devices.Select(item => item.AddressString));
        Assert.All(devices, item => Assert.Equal(item.Type.GetDisplayValue(), item.Name));
        Assert.DoesNotContain(devices, item => string.IsNullOrEmpty(item.Name) || item.Name == item.Type.ToString());
    }

    [AvaloniaFact]
    public async Task A_written_then_read_line_gives_the_panel_the_IC_MB_and_the_power_supply_with_its_parts()
    {
        var port = await StartPanel();
        var first = await Open("line");
        var manager = first.GetRequiredService<IRepositoryManager>();
        var panel = Seed(manager);
        // An IC-MB on the line, and a power supply whose five parts are registers 3..7 (serials its own plus the part's offset).
        var icmb = TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(EDeviceType.IC_MB);
        icmb.Address = 2;
        icmb.SerialNumber = "10100001";
        var ps = TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(EDeviceType.PS);
        ps.Parent = panel;
        panel.Children.Add(ps);
        foreach (var (type, i) in TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceHelper.GetMultiModulesList(EDeviceType.PS).Select((type, i) => (type, i)))
        {
            var part = TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(type);
            (part.Active, part.Address, part.Parent, part.ParentPanel) = (true, 3 + i, ps, panel);
            part.SerialNumber = (11412340 + TallaRen.Vesta.Common.Helpers.DeviceInfoHelper.DeviceInfos[type].MinSerialNumber).ToString();
            ps.Children.Add(part);
        }

        manager.AddNewDevices([icmb, ps, .. ps.Children]);
        manager.Save();

        // Записать, then Считать конфигурацию into a new project.
        await Write(first, [panel], port);
        var second = await Open("line-read");
        await Read(second, port, _ => true);

        var devices = second.GetRequiredService<IRepositoryManager>().AllDevices;
        Assert.Equal(EDeviceMode.Panel, devices.Single(item => item.SerialNumber == Serial).DeviceType.Mode);
        Assert.Null(Assert.Single(devices, item => item.Type == EDeviceType.IC_MB).Parent);
        var readPs = Assert.Single(devices, item => item.Type == EDeviceType.PS);
        Assert.Equal([EDeviceType.PS_220, EDeviceType.PS_AKB, EDeviceType.PS_Out, EDeviceType.PS_General, EDeviceType.PS_Vzlom], readPs.Children.Select(item => item.Type));
    }

    [AvaloniaFact]
    public async Task The_panel_settings_grid_and_its_password_rows_show_for_a_panel()
    {
        var services = await Open("settings");
        var panel = Seed(services.GetRequiredService<IRepositoryManager>());
        var grid = new PanelPropertyGrid { DataContext = new SelectedDeviceHolder(panel) };
        var window = new Window { Content = grid };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        Assert.True(grid.IsVisible);
        Assert.True(grid.GetLogicalDescendants().OfType<PropertyGridRow>().Single(row => row.FieldName == "Password2").IsVisible);
        window.Close();
    }

    /// <summary>The devices page as the panel's settings grid sees it (its SelectedDevice).</summary>
    private sealed record SelectedDeviceHolder(TallaRen.Vesta.Vesta.DB.Entities.Devices.Device SelectedDevice);

    [AvaloniaFact]
    public async Task A_panel_ticked_in_the_get_version_window_becomes_its_selection()
    {
        var services = await Open("pick");
        var panel = Seed(services.GetRequiredService<IRepositoryManager>());
        var versions = services.GetRequiredService<GetVersionViewModel>();
        versions.ComPort = "/dev/ttyS0";
        var window = new GetVersionWindow { DataContext = versions };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        var devices = window.GetVisualDescendants().OfType<GridComboBoxEditor>().Single();
        devices.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        var grid = ((GridComboBoxPopupControl)devices.PopupContent!).GetVisualDescendants().OfType<TreeListControl>().Single();
        grid.Nodes.Single(node => node.Content == panel).IsChecked = true;
        devices.ClosePopupCommand.Execute(PopupCloseMode.Apply);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal([panel], versions.SelectedElements);
        Assert.True(versions.GetVersionsCommand.CanExecute(window));
        window.Close();
    }

    [AvaloniaFact]
    public async Task The_multi_select_drop_downs_OK_button_commits_the_ticked_rows()
    {
        var services = await Open("ok");
        var panel = Seed(services.GetRequiredService<IRepositoryManager>());
        var versions = services.GetRequiredService<GetVersionViewModel>();
        var window = new GetVersionWindow { DataContext = versions };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        var devices = window.GetVisualDescendants().OfType<GridComboBoxEditor>().Single();
        devices.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        ((GridComboBoxPopupControl)devices.PopupContent!).GetVisualDescendants().OfType<TreeListControl>().Single()
            .Nodes.Single(node => node.Content == panel).IsChecked = true;
        var popup = devices.GetVisualDescendants().OfType<Popup>().Single(item => item.Name == "PART_EditorPopup");
        var ok = popup.Child!.GetVisualDescendants().OfType<Button>().Single(item => item.Name == "PART_PopupOkButton");
        Assert.True(ok.IsEffectivelyVisible);
        ok.Command!.Execute(ok.CommandParameter);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal([panel], versions.SelectedElements);
        window.Close();
    }

    [AvaloniaFact]
    public async Task The_export_windows_device_grid_lists_the_projects_devices()
    {
        var services = await Open("grid");
        Seed(services.GetRequiredService<IRepositoryManager>());
        var export = services.GetRequiredService<ExportConfigurationViewModel>();
        var window = new ExportConfigurationWindow { DataContext = export };
        window.Show();
        Dispatcher.UIThread.RunJobs();

        // The grid's rows come from its editor's items ($parent binding in the drop-down's template).
        var devices = window.GetVisualDescendants().OfType<GridComboBoxEditor>().Single();
        devices.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        var grid = ((GridComboBoxPopupControl)devices.PopupContent!).GetVisualDescendants().OfType<TreeListControl>().Single();

        Assert.Equal(export.RootElements, grid.Nodes.Select(node => node.Content));
        window.Close();
    }

    [AvaloniaFact]
    public async Task Xml_export_of_an_IC_MB_writes_its_Modbus_file()
    {
        var services = await Open("icmb");
        var manager = services.GetRequiredService<IRepositoryManager>();
        var modbus = TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(EDeviceType.IC_MB);
        modbus.Name = "IC-MB";
        modbus.SerialNumber = "10100001";
        modbus.Address = 1;
        modbus.Setting = manager.GeneralSetting;
        manager.AddNewDevices([modbus]);
        manager.AddLogicalElements([new TallaRen.Vesta.Vesta.DB.Entities.LogicalElement { Device = modbus, Name = modbus.Name }]);
        manager.Save();
        var folder = Directory.CreateDirectory(Path.Combine(dir, "icmb-out")).FullName;

        // The ribbon's Экспортировать в XML-файл with the IC-MB ticked and a folder picked.
        var export = services.GetRequiredService<ExportConfigurationViewModel>();
        export.LoadedCommand.Execute(null);
        export.Path = folder;
        export.SelectedElements = export.RootElements.Cast<object>().ToList();
        await export.SaveConfigurationCommand.ExecuteAsync(new Window());

        var xml = System.Xml.Linq.XElement.Load(Path.Combine(folder, "SaveDoc10100001.xml"));
        Assert.Equal(EDeviceMode.IC, TallaRen.Vesta.Common.BuilderXML.ImportXML.GetTypeConfig(xml));
    }

    [AvaloniaFact]
    public async Task A_keyboard_found_by_search_is_added_with_its_model()
    {
        var config = Path.Combine(dir, "kbd.json");
        File.WriteAllText(config, """{"panels":[{"address":1,"serial":10300101},{"address":2,"serial":10200005,"type":18}]}""");
        var port = await StartPanel($" --config \"{config}\"");
        var services = await Open("kbd");
        var manager = services.GetRequiredService<IRepositoryManager>();
        var search = new SearchDeviceViewModel(manager, services.GetRequiredService<ISearchService>()) { ComPort = port };
        Control.LoadedEvent.AddClassHandler<KeyboardListWindow>((window, _) => ((KeyboardListViewModel)window.DataContext!).AddDevicesCommand.Execute(window));

        // The search lists the keyboard (its serial in the keyboards' range); ticked and read, its window adds it.
        _ = search.SearchDeviceCommand.ExecuteAsync(null);
        await Until(() => search.Panels.Any(item => item.SerialNumber == "10200005"), "the keyboard in the search list");
        search.Panels.Single(item => item.SerialNumber == "10200005").IsNeedRead = true;
        var window = new Window();
        window.Show();
        await search.ReadConfigurationCommand.ExecuteAsync(window);
        search.CloseMutex();

        var keyboard = Assert.Single(manager.AllDevices, item => item.SerialNumber == "10200005");
        Assert.Equal(EDeviceType.DCWF, keyboard.Type);
        Assert.NotNull(keyboard.Keyboard);
        window.Close();
    }

    [AvaloniaFact]
    public async Task A_keyboard_and_an_IC_MB_ticked_in_the_read_window_are_read_through_D2_read_into_the_project()
    {
        var config = Path.Combine(dir, "kbd-line.json");
        File.WriteAllText(config, """{"panels":[{"address":1,"serial":10300101},{"address":2,"serial":10200005,"type":18},{"address":3,"serial":10100002,"type":30}]}""");
        var port = await StartPanel($" --config \"{config}\"");
        var first = await Open("kbd-written");
        var manager = first.GetRequiredService<IRepositoryManager>();
        // The DCWF as the search adds it (its type byte 0x12) and an IC-MB, then Записать.
        new KeyboardListViewModel(0x12, "10200005", manager).AddDevicesCommand.Execute(new Window());
        var icmb = TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(EDeviceType.IC_MB);
        (icmb.Address, icmb.SerialNumber) = (3, "10100002");
        manager.AddNewDevices([icmb]);
        await Write(first, [manager.AllDevices.Single(item => item.SerialNumber == "10200005"), icmb], port);

        // Считать конфигурацию in a new project: the search lists both, ticked they are read (the read waited on them for ever before).
        var second = await Open("kbd-read");
        await Read(second, port, item => item.SerialNumber is "10200005" or "10100002", 2);

        Assert.Contains(ResManager.ReadSuccess, messages);
        var devices = second.GetRequiredService<IRepositoryManager>().AllDevices;
        var keyboard = Assert.Single(devices, item => item.SerialNumber == "10200005");
        Assert.Equal(EDeviceType.DCWF, keyboard.Type);
        Assert.NotNull(keyboard.Keyboard);
        Assert.Equal(EDeviceType.IC_MB, Assert.Single(devices, item => item.SerialNumber == "10100002").Type);
    }

    [AvaloniaFact]
    public async Task An_IC_MB_switched_to_transparent_mode_by_the_RS_485_window_reads_back_into_the_project()
    {
        var config = Path.Combine(dir, "rs.json");
        File.WriteAllText(config, """{"panels":[{"address":1,"serial":10300101},{"address":3,"serial":10100002,"type":30}]}""");
        var port = await StartPanel($" --config \"{config}\"");
        var services = await Open("rs485");

        // The ribbon's RS-485 modes change: the IC-MB's serial, Записать (its XML carries an empty panel id).
        var rs = services.GetRequiredService<WriteICRS485ConfigurationViewModel>();
        (rs.ComPort, rs.SerialNumber) = (port, 10100002);
        var window = new Window();
        window.Show();
        await rs.WriteConfigurationCommand.ExecuteAsync(window).WaitAsync(TimeSpan.FromSeconds(60));
        Assert.Contains(ResManager.WriteSuccess, messages);

        // Считать конфигурацию with the IC-MB ticked.
        await Read(services, port, item => item.SerialNumber == "10100002");

        Assert.Contains(ResManager.ReadSuccess, messages);
        var icmb = Assert.Single(services.GetRequiredService<IRepositoryManager>().AllDevices, item => item.SerialNumber == "10100002");
        Assert.Equal(EDeviceType.IC_MB, icmb.Type);
        Assert.Null(icmb.Address);
    }

    [AvaloniaFact]
    public async Task An_IC_MBs_parity_reads_back_as_written()
    {
        var services = await Open("parity");
        var modbus = (TallaRen.Vesta.Vesta.DB.Entities.Devices.Modbus)TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.CreateDevice(EDeviceType.IC_MB);
        (modbus.SerialNumber, modbus.Address, modbus.Parity) = ("10100001", 1, EParity.Even);

        // The file D2_write gets, as the read parses it (ReadProgressViewModel.GetConfig).
        var xml = services.GetRequiredService<IBuildXMLService>().CreateModbusConfig(modbus, dir + "/");
        var config = TallaRen.Vesta.Common.BuilderXML.ImportXML.GetModbusConfig(System.Xml.Linq.XElement.Parse(xml.DocumentElement!.OuterXml)).config!;

        Assert.Equal("even", config.ModbusParity);
    }

    [AvaloniaFact]
    public async Task The_compare_window_of_a_read_keyboard_shows_each_rows_type()
    {
        var services = await Open("kbd-compare");
        var manager = services.GetRequiredService<IRepositoryManager>();
        new KeyboardListViewModel(0x12, "10200005", manager).AddDevicesCommand.Execute(new Window());
        var device = manager.AllDevices.Single(item => item.SerialNumber == "10200005");

        // What the read makes of the keyboard's file, against the project's keyboard (ReadProgressViewModel.NeedCompareConfig).
        var xml = services.GetRequiredService<IBuildXMLService>().CreateKeyboardConfig(device, dir + "/").XmlDocument;
        var config = TallaRen.Vesta.Common.BuilderXML.ImportXML.GetKeyboardConfig(System.Xml.Linq.XElement.Parse(xml.DocumentElement!.OuterXml)).config!;
        var read = new TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration.KeyboardBuilderConfiguration(manager).GetCompareKeyboard(config, true).Keyboard;
        var compare = new CompareTreeViewModel(read, device.Keyboard);

        // The "Тип" column shows each row's Name: LEDs, keys, sections and general LEDs each have one.
        var rows = compare.NewCollection.Concat(compare.OldCollection).Where(item => item.KeyboardElement is not TallaRen.Vesta.Vesta.DB.Entities.Keyboard).ToList();
        Assert.NotEmpty(rows);
        Assert.All(rows, item => Assert.False(string.IsNullOrEmpty(item.Name), item.Id));
        read.Clear();
    }

    /// <summary>
    /// The configuration password (Общие) goes into the panel's and the keyboard's files as two bytes of two digits each,
    /// which the import and the read take back as the password they ask for.
    /// </summary>
    [AvaloniaFact]
    public async Task The_configuration_password_goes_into_the_panels_and_keyboards_files_and_reads_back()
    {
        var services = await Open("password");
        var manager = services.GetRequiredService<IRepositoryManager>();
        var xml = services.GetRequiredService<IBuildXMLService>();
        manager.GeneralSetting.PasswordConfig = "1234";
        var panel = Seed(manager);
        new KeyboardListViewModel(0x12, "10200005", manager).AddDevicesCommand.Execute(new Window());
        var keyboard = manager.AllDevices.Single(item => item.SerialNumber == "10200005");

        var panelFile = System.Xml.Linq.XElement.Parse(xml.CreatePanelConfig(panel, dir + "/").Item1.DocumentElement!.OuterXml);
        var keyboardFile = System.Xml.Linq.XElement.Parse(xml.CreateKeyboardConfig(keyboard, dir + "/").Item1.DocumentElement!.OuterXml);

        Assert.Equal("1234", TallaRen.Vesta.Common.BuilderXML.ImportXML.GetPanelConfig(panelFile).DeviceVersion);
        Assert.Equal("1234", TallaRen.Vesta.Common.BuilderXML.ImportXML.GetKeyboardConfig(keyboardFile).existFirmware);
    }

    /// <summary>
    /// A zone key and a device key go into the panel's file with their own zones and devices, and a contacts-for-alarm
    /// tactic whose input is a partition links each of the partition's zones to its output zone.
    /// </summary>
    [AvaloniaFact]
    public async Task Access_keys_and_a_partitions_links_go_into_the_panels_file_with_their_own_elements()
    {
        var services = await Open("keys");
        var manager = services.GetRequiredService<IRepositoryManager>();
        var panel = Seed(manager);
        var zone = manager.AllLogicalElements.Single(item => item.Ray?.Name == "Zone 1");
        var siren = manager.AllLogicalElements.Single(item => item.Device?.Name == "Siren");
        (zone.AddressString, siren.AddressString) = ("1.1", "1.2");
        panel.AccessKeys.Add(new AccessKey { Code = "00AB12CD", Action = EAccessKeyAction.ResetZone, ZoneLogicalElements = [zone] });
        panel.AccessKeys.Add(new AccessKey { Code = "00AB12CE", Action = EAccessKeyAction.BlockDeviceOn, DeviceLogicalElements = [siren] });
        var remote = new LogicalElement { Ray = new Ray { Address = 3, AddressString = "2.3", ERayType = ERayType.X }, AddressString = "2.3" };
        var partition = new LogicalElement { Ray = new Ray { ERayType = ERayType.Partition }, AddressString = "2.9", Children = [remote] };
        var tactic = new Tactic { GlobalTactic = EGlobalTactic.ContactsForAlarm };
        tactic.TacticElements.AddRange([new TacticElement { Type = ETypeTacticElement.Input, LogicalElement = partition }, new TacticElement { Type = ETypeTacticElement.Output, LogicalElement = zone }]);
        manager.GlobalTactics.Add(tactic);

        var config = services.GetRequiredService<IBuildXMLService>().CreatePanelConfig(panel, dir + "/").Item2;

        Assert.Equal(["00AB12CD 1.1", "00AB12CE 1.2"], config.Buttons.Select(item => item.Code + " " + string.Join(" ", item.Elements)));
        var link = Assert.Single(config.Links);
        Assert.Equal(("2.3", "1"), (link.ExtZone, link.LocalZone));
    }

    /// <summary>
    /// A fire input and two outputs (one added through the add dialog) dropped into a zone's entry and exit folders, and a
    /// smoke detector added through the add dialog dropped into a ray, export with their zone's or ray's number, and the XML
    /// imported into another project exports the same.
    /// </summary>
    [AvaloniaFact]
    public async Task Xml_export_of_a_zones_devices_carries_the_zones_number_and_imports_back()
    {
        var first = await Open("members");
        var manager = first.GetRequiredService<IRepositoryManager>();
        var panel = Seed(manager);
        foreach (var (type, serial) in new[] { (EDeviceType.IPD, "00100005"), (EDeviceType.AMR_1, "14000005") })
        {
            var add = new AddDeviceWindowViewModel(panel, manager);
            add.SelectedDeviceType = add.DeviceTypes.First(item => item.Type == type);
            add.DeviceSettings.Single().Serial = serial;
            add.SaveDevicesSettingsCommand.Execute(null);
            manager.AddNewDevices(add.Devices);
        }

        var panelElement = manager.AllLogicalElements.First(item => item.Device == panel);
        var ray = new Ray { Name = "Ray 3", Address = 3, ERayType = ERayType.Tree, ParentPanel = panel };
        var rayElement = new LogicalElement { Ray = ray, Name = ray.Name, Parent = panelElement };
        panel.Rays.Add(ray);
        manager.AddRays([ray], [rayElement]);
        var zone = new Group { Name = "Zone 2", Address = 2, Type = EZoneExitType.APT, ParentPanel = panel };
        var element = new LogicalElement { Group = zone, Name = zone.Name, Parent = panelElement };
        element.Children.AddRange([new() { Name = "In", GroupDevice = EGroupDevice.EntryDevices, Parent = element }, new() { Name = "Out", GroupDevice = EGroupDevice.ExitDevices, Parent = element }]);
        panel.Groups.Add(zone);
        manager.AddGroups([zone], [element, .. element.Children]);
        new TallaRen.Vesta.Configurator.Services.RayDragAndDropService(manager).OnDropElements([.. panel.Children.Where(item => item.Type == EDeviceType.IPD)], rayElement);
        new TallaRen.Vesta.Configurator.Services.GroupDragAndDropService(manager).OnDropElements([.. panel.Children.Where(item => item.Type != EDeviceType.IPD)], element);
        manager.Save();
        var xml = await Export(first, Path.Combine(dir, "out1"));

        var second = await Open("members2");
        var import = second.GetRequiredService<ImportConfigurationViewModel>();
        import.Paths = [Path.Combine(dir, "out1", $"SaveDoc{Serial}.xml")];
        await import.ImportConfigCommand.ExecuteAsync(null);

        Assert.Equal(3, System.Text.RegularExpressions.Regex.Count(xml, "serial=\"(0190010[12]|14000005)\"[^>]* zone=\"2\""));
        Assert.Matches("serial=\"00100005\"[^>]* zone=\"3\"", xml);
        // The imported members of the zone and the ray show their devices' addresses, as those dropped in by hand do.
        var members = second.GetRequiredService<IRepositoryManager>().AllLogicalElements.Where(item => item.Device != null && (item.Parent?.Ray != null || item.Parent?.Parent?.Group is { IsGeneralGroup: false })).ToList();
        Assert.Equal(4, members.Count);
        Assert.All(members, item => Assert.StartsWith("1.", item.AddressString));
        Assert.All(members, item => Assert.Equal(item.Device!.AddressString, item.AddressString));
        Assert.Equal(xml, await Export(second, Path.Combine(dir, "out2")));
    }

    [AvaloniaFact]
    public async Task A_POO_found_by_search_is_added_as_a_root_device_on_apply()
    {
        var config = Path.Combine(dir, "poo.json");
        File.WriteAllText(config, """
            {"panels":[{"address":1,"serial":10300101,"devices":[{"address":1,"type":22,"serial":10400001},
              {"address":2,"type":0,"serial":16100010},{"address":3,"type":0,"serial":16100011},{"address":4,"type":0,"serial":16100012},{"address":5,"type":0,"serial":16100013}]}]}
            """);
        var port = await StartPanel($" --config \"{config}\"");
        var services = await Open("poo");
        var manager = services.GetRequiredService<IRepositoryManager>();
        DeviceListViewModel list = null!;
        using var apply = Control.LoadedEvent.AddClassHandler<DeviceListWindow>((window, _) => (list = (DeviceListViewModel)window.DataContext!).ApplyCommand.Execute(window));

        await Search(services, port);

        // Применить adds it: a POO, with no parent.
        Assert.Null(Assert.IsType<TallaRen.Vesta.Vesta.DB.Entities.Devices.PooDevice>(Assert.Single(manager.AllDevices, item => item.SerialNumber == "10400001")).Parent);
        // The АМР-104 found on the panel's line is added under the panel with its four channels, each at its own address.
        var module = Assert.Single(manager.AllDevices, item => item.Type == EDeviceType.AMR1_04);
        Assert.Equal(EDeviceMode.Panel, module.Parent!.DeviceType.Mode);
        Assert.Equal(["16100010", "16100011", "16100012", "16100013"], module.Children.Select(item => item.SerialNumber));
        Assert.Equal(4, module.Children.Select(item => item.Address).Distinct().Count());

        // A second search lists the POO and the module (it holds its channels' serial with X) as already
        // added, and Применить adds nothing.
        var count = manager.AllDevices.Count;
        await Search(services, port);
        Assert.Equal([EDeviceSearchState.AlreadyAddedDevices, EDeviceSearchState.AlreadyAddedDevices],
            list.Items.Where(item => item.Serial is "10400001" or "1610001X").Select(item => item.DeviceSearchState));
        Assert.Equal(count, manager.AllDevices.Count);
    }

    /// <summary>Найти устройства с адресом: the search window finds the panel on the line, ticks it and reads it; its device list window opens.</summary>
    private async Task Search(IServiceProvider services, string port)
    {
        var search = new SearchDeviceViewModel(services.GetRequiredService<IRepositoryManager>(), services.GetRequiredService<ISearchService>()) { ComPort = port };
        _ = search.SearchDeviceCommand.ExecuteAsync(null);
        await Until(() => search.Panels.Count > 0, "the panel in the search list");
        search.Panels[0].IsNeedRead = true;
        var window = new Window();
        window.Show();
        await search.ReadConfigurationCommand.ExecuteAsync(window);
        search.CloseMutex();
    }
}
