/*
 * ElementService opens the modal dialogs that add and edit configuration elements. Each method
 * builds a view model, makes it the DataContext of a matching window and awaits
 * _dialogService.ShowDialog. Only an explicit false result counts as cancel. On any other result,
 * the add methods copy the view model's output into one of the public result properties and return
 * true. Callers read those properties after a true return, and the properties keep the last
 * confirmed values until another confirmed dialog replaces them. The edit methods return nothing
 * and do not inspect the result.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Group = TallaRen.Vesta.Vesta.DB.Entities.Group;

namespace TallaRen.Vesta.Configurator.Services;

public sealed class ElementService : IElementService
{
    /// <summary>
    /// These are held for the service's lifetime. The repository manager is passed into most view
    /// models so their dialogs can read and change data, and the dialog and report services are
    /// also forwarded to the Modbus editor.
    /// </summary>
    private IRepositoryManager _repositoryManager;
    private IDialogService _dialogService;
    private ICreateReportService _createReportService;

    public ElementService(IRepositoryManager manager, IDialogService dialogService, ICreateReportService createReportService)
    {
        _repositoryManager = manager;
        _dialogService = dialogService;
        _createReportService = createReportService;
        // The result lists start empty, not null, so a caller reading them before any dialog has
        // been confirmed gets an empty list.
        Devices = [];
        Rays = [];
        LogicalElements = [];
        Groups = [];
    }

    /// <summary>
    /// This is an explicit interface implementation, so it can only be called through an
    /// IElementService reference. It passes the message straight to Ask.RealyAskAreYouSure.
    /// </summary>
    bool IElementService.AskConfirmForRemoveElement(string message)
    {
        return Ask.RealyAskAreYouSure(message);
    }

    public async Task<bool> AddPartition(LogicalElement parent)
    {
        var vm = new AddPartitionWindowViewModel(parent, _repositoryManager);
        var window = new AddPartitionWindow
        {
            DataContext = vm
        };

        var res = await _dialogService.ShowDialog(window, null);
        // On cancel, Rays and LogicalElements keep whatever an earlier confirmed dialog stored, so
        // callers must check the return value before reading them.
        if (res == false)
            return false;
        // A partition replaces both Rays and LogicalElements but leaves Groups and Devices
        // untouched.
        Rays = vm.Rays;
        LogicalElements = vm.LogicalElements;
        return true;
    }

    public async Task<bool> AddDevice(Device? selectedDevice)
    {
        // The null-conditional makes a null selection compare as not true. So no selection, or a
        // device whose type is not fake, opens the add dialog. Only a device whose type reports
        // IsFakeDevice() as true opens the edit dialog instead.
        if (selectedDevice?.Type.IsFakeDevice() == true)
        {
            var editDevice = new EditDeviceViewModel(selectedDevice, _repositoryManager);
            var window = new EditDeviceWindow
            {
                DataContext = editDevice
            };

            var deviceRes = await _dialogService.ShowDialog(window, null);
            if (deviceRes == false)
                return false;
            Devices = editDevice.Devices;
        }
        else
        {
            var addDevice = new AddDeviceWindowViewModel(selectedDevice, _repositoryManager);
            var window = new AddDeviceWindow
            {
                DataContext = addDevice
            };

            var deviceRes = await _dialogService.ShowDialog(window, null);
            if (deviceRes == false)
                return false;
            Devices = addDevice.Devices;
        }

        return true;
    }

    public List<Device> Devices { get; private set; }

    public async Task<bool> AddDescription(Description description)
    {
        var viewModel = new AddDescriptionWindowViewModel(description);
        var window = new AddDescriptionWindow()
        {
            DataContext = viewModel
        };

        var activationResult = await _dialogService.ShowDialog(window, null);
        if (activationResult == false)
            return false;
        // Description is shared with AddGroupDescription, so it holds the result of whichever of
        // the two dialogs was confirmed last.
        Description = viewModel.Description;
        return true;
    }

    public async Task<bool> AddGroupDescription()
    {
        var viewModel = new AddGroupDescriptionViewModel();
        var window = new AddGroupDescriptionWindow()
        {
            DataContext = viewModel
        };

        var activationResult = await _dialogService.ShowDialog(window, null);
        if (activationResult == false)
            return false;
        Description = viewModel.Description;
        return true;
    }

    public Description? Description { get; private set; }

    /// <summary>
    /// The dialog result is discarded. This method only waits for the window to close.
    /// </summary>
    public async Task EditExitSettings(AMKDevice selectedDevice)
    {
        var vm = new EditAdditionalSettingsExitViewModel
        {
            Device = selectedDevice
        };

        var window = new EditAdditionalSettingsExit
        {
            DataContext = vm
        };
        await _dialogService.ShowDialog(window, null);
    }

    public async Task<bool> AddRayElement(LogicalElement parent)
    {
        var viewModel = new AddRayWindowViewModel(parent, _repositoryManager);
        var window = new AddRayWindow()
        {
            DataContext = viewModel
        };

        var activationResult = await _dialogService.ShowDialog(window, null);
        if (activationResult == false)
            return false;
        // Adding a ray replaces Rays and LogicalElements together, so both always come from the
        // same confirmed dialog.
        Rays = viewModel.Rays;
        LogicalElements = viewModel.LogicalElements;
        return true;
    }

    public List<Ray> Rays { get; private set; }
    public List<LogicalElement> LogicalElements { get; private set; }
    public List<Group> Groups { get; private set; }

    public async Task<bool> AddGroupElement(LogicalElement parent)
    {
        var viewModel = new AddGroupWindowViewModel(parent, _repositoryManager);
        var window = new AddGroupWindow()
        {
            DataContext = viewModel
        };

        var activationResult = await _dialogService.ShowDialog(window, null);
        if (activationResult == false)
            return false;
        // Adding a group replaces Groups and LogicalElements, so LogicalElements may now differ
        // from the Rays left by an earlier ray dialog.
        Groups = viewModel.Groups;
        LogicalElements = viewModel.LogicalElements;
        return true;
    }

    public Tactic? Tactic { get; private set; }

    public async Task<bool> AddTacticElement(Panel device, bool isGlobal)
    {
        // One view model serves both windows. isGlobal picks the window below and is also passed
        // into the view model.
        AddTacticViewModel vm = new(device, _repositoryManager, isGlobal);

        Avalonia.Controls.Window window;
        if (!isGlobal)
        {
            window = new AddTacticWindow()
            {
                DataContext = vm
            };
        }
        else
        {
            window = new AddGlobalTacticWindow()
            {
                DataContext = vm
            };
        }

        var activationResult = await _dialogService.ShowDialog(window, null);
        if (activationResult == false)
            return false;
        Tactic = vm.Tactic;
        return true;
    }

    public AccessKey? AccessKey { get; private set; }

    public async Task<bool> AddAccessKeyElement(ObservableCollection<LogicalElement> rays,
        ObservableCollection<LogicalElement> groups, ObservableCollection<LogicalElement> entries,
        ObservableCollection<LogicalElement> exits, ISearchService searchService)
    {
        var vm = new AddAccessKeyViewModel(rays, groups, entries, exits, searchService, _repositoryManager);
        var window = new AddAccessKeyWindow()
        {
            DataContext = vm
        };
        var activationResult = await _dialogService.ShowDialog(window, null);
        // Cancel and CloseMutex run before the result check, so they run on both confirm and
        // cancel.
        vm.Cancel();
        vm.CloseMutex();
        if (activationResult == false)
            return false;

        AccessKey = vm.AccessKey;
        // The null-forgiving operator assumes a confirmed dialog has set AccessKey. Validate is
        // called on the stored key before success is reported.
        AccessKey!.Validate();
        return true;
    }
    
    public async Task<(bool IsSave, double FontSize, EOrientation Orientation)> EditKeyboardFont(Keyboard keyboard)
    {
        var vm = new EditKeyboardViewModel(keyboard);
        var window = new EditKeyboardWindow()
        {
            DataContext = vm
        };
        var res = await _dialogService.ShowDialog(window, null);
        if (res == false)
            return (false, 0d, new EOrientation());
        
        // A null FontSize or Orientation from the view model becomes 0 or the default enum value.
        // For example, confirming with FontSize 12 and no orientation returns (true, 12, default).
        return (true, vm.FontSize ?? 0, vm.Orientation ?? new EOrientation());
    }

    public async Task EditLogicalElement(LogicalElement? selectedLogicalElement, GridUpdateService zoneGridUpdateService)
    {
        // A null selection opens nothing.
        if (selectedLogicalElement != null)
        {
            // The Ray check comes first, so an element with both a Ray and a Group takes the ray
            // path. Elements with neither, or with a general group, open no dialog.
            if (selectedLogicalElement.Ray != null)
            {
                var rayVm = new EditRaySettingsViewModel
                {
                    SelectedLogicalElement = selectedLogicalElement
                };

                var raySettingsViewModel = new EditRaySettingsWindow
                {
                    DataContext = rayVm
                };

                await _dialogService.ShowDialog(raySettingsViewModel, null);
            }
            else if (selectedLogicalElement.Group is { IsGeneralGroup: false })
            {
                var groupVm = new EditGroupSettingsViewModel
                {
                    SelectedLogicalElement = selectedLogicalElement
                };

                var groupSettingsWindow = new EditGroupSettingsWindow()
                {
                    DataContext = groupVm
                };

                await _dialogService.ShowDialog(groupSettingsWindow, null);
                // Only the group path refreshes the zone grid. It does so after the window closes,
                // whatever the dialog result.
                zoneGridUpdateService.RefreshData();
            }
        }
    }

    public async Task EditTactic(Tactic? selectedTactic)
    {
        var tacticVm = new EditTacticSettingsViewModel
        {
            SelectedTactic = selectedTactic
        };

        var tacticSettingsViewModel = new EditTacticSettingsWindow
        {
            DataContext = tacticVm
        };
        await _dialogService.ShowDialog(tacticSettingsViewModel, null);
    }

    public async Task EditModbusRegisters(Modbus modbus)
    {
        // The Modbus editor also receives the dialog and report services, so it can open further
        // dialogs and build reports itself.
        var modbusVm = new ModbusEditorViewModel(modbus, _repositoryManager, _dialogService, _createReportService);

        var modbusModbus = new ModbusEditorWindow
        {
            DataContext = modbusVm
        };
        await _dialogService.ShowDialog(modbusModbus, null);
    }

    public async Task EditPooClients(PooDevice poo)
    {
        var pooVm = new PooClientsEditorViewModel(poo, _repositoryManager);
        var pooModbus = new PooClientsEditorWindow
        {
            DataContext = pooVm
        };
        await _dialogService.ShowDialog(pooModbus, null);
    }

    public async Task EditScript(Script? selectedScript)
    {
        var scriptVm = new ScriptEditorViewModel
        {
            SelectedScript = selectedScript
        };

        var scriptEditor = new ScriptEditorWindow
        {
            DataContext = scriptVm
        };
        await _dialogService.ShowDialog(scriptEditor, null);
    }

    public async Task EditAccessKey(AccessKey? selectedAccessKey, ISearchService searchService)
    {
        // A null selection is passed to the view model as is.
        var accessKeyVm = new EditAccessKeySettingsViewModel(selectedAccessKey, searchService);

        var accessKeyEditor = new EditAccessKeySettingsWindow
        {
            DataContext = accessKeyVm
        };
        await _dialogService.ShowDialog(accessKeyEditor, null);
        // As in AddAccessKeyElement, Cancel and CloseMutex run once the window closes, regardless
        // of how it was closed.
        accessKeyVm.Cancel();
        accessKeyVm.CloseMutex();
    }

    public async Task EditKeyboardElement(Keyboard keyboard)
    {
        // The repository manager is passed here, unlike the ray, group, tactic and script settings
        // editors, which receive only their selected item.
        var vm = new EditKeyboardElementViewModel(keyboard, _repositoryManager);

        var keyboardEditor = new EditKeyboardElementWindow
        {
            DataContext = vm
        };
        await _dialogService.ShowDialog(keyboardEditor, null);
    }
}
