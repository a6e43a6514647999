/*
 * Exports device configurations to a folder. Loaded fills the tree with top-level elements, and
 * GetPath sets the target folder. SaveConfiguration splits the selected devices by mode and writes
 * one configuration per device through the build service, then closes the dialog with true. Panels
 * and keyboards first go through ExportXML.IsNeedReturn, which can stop the export before anything
 * is written.
 */
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;
using System.Collections.ObjectModel;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Configurator.BuilderXML;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class ExportConfigurationViewModel : ViewModelBase
{
    private readonly IDialogService _dialogService;
    private readonly IRepositoryManager _manager;
    private readonly IBuildXMLService _buildXmlService;

    /// <summary>
    /// Changing Path or SelectedElements re-checks CanSaveConfiguration, so the save command is
    /// enabled or disabled at once.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveConfigurationCommand))]
    private string path;

    [ObservableProperty] 
    private ObservableCollection<LogicalElement> rootElements;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveConfigurationCommand))]
    private List<object> selectedElements;

    public ExportConfigurationViewModel(IDialogService dialogService, IRepositoryManager manager, IBuildXMLService buildXMLService)
    {
        _dialogService = dialogService;
        _manager = manager;
        _buildXmlService = buildXMLService;
        path = string.Empty;
        rootElements = new();
        selectedElements = new();
    }

    [RelayCommand]
    private void Loaded()
    {
        RootElements.Clear();
        // A root has no parent and a device whose State is true. Elements without a device drop
        // out, because null == true is false. A keyboard-mode device is kept only if its Keyboard
        // is set.
        RootElements.AddRange(_manager.AllLogicalElements.Where(item => item.Parent is null && item.Device?.State == true && (item.Device.DeviceType.Mode != Common.Enums.EDeviceMode.Keyboard || item.Device.Keyboard != null)));
    }

    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs e)
    {
        CustomSortDeviceGrid.CustomSort(e);
    }

    [RelayCommand]
    private async Task GetPath(Window window)
    {
        var result = await _dialogService.OpenFolderDialog(window);
        // If no folder is chosen, the previous Path is kept.
        if (!result.Any())
        {
            return;
        }

        // Only the first chosen folder is used, as a local file-system path.
        Path = result.First().Path.LocalPath;
    }

    [RelayCommand(CanExecute = nameof(CanSaveConfiguration))]
    private async Task SaveConfiguration(Window window)
    {
        // Every selected item is taken to be a LogicalElement with a device; panel-mode devices
        // are taken to be Panel instances.
        var panels = SelectedElements.Select(item => ((LogicalElement)item).Device).Where(item => item.DeviceType.Mode == Common.Enums.EDeviceMode.Panel).Select(item => (Panel)item).ToList();
        var kbds = SelectedElements.Select(item => ((LogicalElement)item).Device).Where(item => item.DeviceType.Mode == Common.Enums.EDeviceMode.Keyboard).ToList();
        var modbuses = SelectedElements.Select(item => ((LogicalElement)item).Device).Where(item => item.DeviceType.Mode == Common.Enums.EDeviceMode.Modbus).ToList();
        var pooDevices = SelectedElements.Select(item => ((LogicalElement)item).Device).Where(item => item.DeviceType.Mode == Common.Enums.EDeviceMode.POO).ToList();
        // If Item1 is true, nothing is written and the dialog stays open. Otherwise the panels and
        // keyboards exported are those in Item2 and Item3, not the local lists.
        var result = await ExportXML.IsNeedReturn(panels, kbds, _dialogService);
        if (result.Item1)
        {
            return;
        }

        result.Item2.ForEach(panel => _buildXmlService.CreatePanelConfig(panel, Path));
        result.Item3.ForEach(keyboard => _buildXmlService.CreateKeyboardConfig(keyboard, Path));
        // Modbus and POO devices are exported as selected, with no prior check.
        modbuses.ForEach(modbus => _buildXmlService.CreateModbusConfig(modbus, Path, false));
        pooDevices.ForEach(poo => _buildXmlService.CreatePooConfig(poo, Path));

        window.Close(true);
    }

    private bool CanSaveConfiguration()
    {
        // An empty Path or an empty selection gives false. A null selection also gives false,
        // because null == true is false.
        return !string.IsNullOrEmpty(Path) && SelectedElements?.Any() == true;
    }
}
