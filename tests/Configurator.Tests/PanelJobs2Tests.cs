using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Extensions.DependencyInjection;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;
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
