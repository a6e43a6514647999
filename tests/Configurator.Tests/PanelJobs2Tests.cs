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
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.Templates;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace Configurator.Tests;

/// <summary>
/// Panel jobs of issue 12, second part: the search window's step 2 (devices and their types), the device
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
        var search = new SearchDeviceViewModel(services.GetRequiredService<IRepositoryManager>(), services.GetRequiredService<ISearchService>()) { ComPort = port };
        var listed = new List<(string, EDeviceType)>();
        Control.LoadedEvent.AddClassHandler<DeviceListWindow>((window, _) =>
        {
            listed.AddRange(((DeviceListViewModel)window.DataContext!).Items.Select(item => (item.Serial, item.DeviceType)));
            window.Close();
        });

        // The ribbon's search window: step 1 finds the panel, step 2 lists its modules.
        _ = search.SearchDeviceCommand.ExecuteAsync(null);
        await Until(() => search.Panels.Count > 0, "the panel in the search list");
        search.Panels[0].IsNeedRead = true;
        var window = new Window();
        window.Show();
        await search.ReadConfigurationCommand.ExecuteAsync(window);
        search.CloseMutex();

        Assert.Equal([("00500101", EDeviceType.IPD), ("10100001", EDeviceType.IC_MB), ("14000102", EDeviceType.AMR_1)], listed.Order());
    }

    [AvaloniaFact]
    public async Task A_found_power_supply_gets_its_parts_and_an_IC_MB_is_added_as_a_root_device_on_apply()
    {
        var config = Path.Combine(dir, "ps.json");
        File.WriteAllText(config, """
            {"panels":[{"address":1,"serial":10300101,"devices":[
              {"address":1,"type":11,"serial":11412340},{"address":2,"type":11,"serial":11412341},{"address":3,"type":11,"serial":11412342},
              {"address":4,"type":11,"serial":11412343},{"address":5,"type":11,"serial":11412344},{"address":6,"type":30,"serial":10100001}]}]}
            """);
        var port = await StartPanel($" --config \"{config}\"");
        var services = await Open("ps");
        var manager = services.GetRequiredService<IRepositoryManager>();
        var search = new SearchDeviceViewModel(manager, services.GetRequiredService<ISearchService>()) { ComPort = port };
        Control.LoadedEvent.AddClassHandler<DeviceListWindow>((window, _) => ((DeviceListViewModel)window.DataContext!).ApplyCommand.Execute(window));

        // Step 1 finds the panel, step 2 lists its modules, Применить adds them.
        _ = search.SearchDeviceCommand.ExecuteAsync(null);
        await Until(() => search.Panels.Count > 0, "the panel in the search list");
        search.Panels[0].IsNeedRead = true;
        var window = new Window();
        window.Show();
        await search.ReadConfigurationCommand.ExecuteAsync(window);
        search.CloseMutex();

        var panel = manager.Panels.Single();
        var ps = panel.Children.Single(item => item.Type == EDeviceType.PS);
        Assert.Equal([EDeviceType.PS_220, EDeviceType.PS_AKB, EDeviceType.PS_Out, EDeviceType.PS_General, EDeviceType.PS_Vzlom], ps.Children.Select(item => item.Type));
        // The IC-MB is a station of its own on the line (as Monitoring lists it): a root device, not the panel's child.
        Assert.Null(Assert.Single(manager.AllDevices, item => item.Type == EDeviceType.IC_MB).Parent);
    }

    [AvaloniaFact]
    public async Task A_configuration_read_from_the_panel_gives_its_devices_names_and_addresses()
    {
        var port = await StartPanel();
        var first = await Open("named");
        var panel = Seed(first.GetRequiredService<IRepositoryManager>());
        var write = first.GetRequiredService<WriteProgressViewModel>();
        write.WriteElements = new ObservableCollection<WriteElement>(
            first.GetRequiredService<IBuildXMLService>().CreateConfigs([panel], port, false).Select(item => item.write));
        write.LoadedCommand.Execute(new RoutedEventArgs { Source = new Window() });
        await Until(() => messages.Contains(ResManager.WriteSuccess), "the write");

        var second = await Open("read");
        var read = second.GetRequiredService<ReadConfigurationDeviceViewModel>();
        read.ComPort = port;
        _ = read.SearchDeviceCommand.ExecuteAsync(null);
        await Until(() => read.Panels.Count > 0, "the panel in the read window");
        read.Panels[0].IsNeedRead = true;
        var window = new Window();
        window.Show();
        await read.ReadConfigurationCommand.ExecuteAsync(window);

        // The configuration carries no names: each device is named after its model, and gets its dotted address.
        var devices = second.GetRequiredService<IRepositoryManager>().AllDevices.OrderBy(item => item.AddressString).ToList();
        Assert.Equal(["1", "1.1", "1.2"], devices.Select(item => item.AddressString));
        Assert.All(devices, item => Assert.Equal(item.Type.GetDisplayValue(), item.Name));
        Assert.DoesNotContain(devices, item => string.IsNullOrEmpty(item.Name) || item.Name == item.Type.ToString());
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
    public void The_write_and_search_messages_have_texts_not_their_key_names()
    {
        string[] keys = [nameof(ResManager.WriteSuccess), nameof(ResManager.WriteFail), nameof(ResManager.DeviceVersion), nameof(ResManager.DevicesNotFound), nameof(ResManager.ComPortNoConnect)];
        Assert.All(keys, key => Assert.NotEqual(key, typeof(ResManager).GetProperty(key)!.GetValue(null)));
    }
}
