/*
 * A base view model for a grid of devices. It tracks the selected device and a collection of
 * selected devices. It passes grid actions (expand, collapse, toggle the search panel, refresh on
 * load) to its own GridUpdateService and filters rows through an overridable IsNeedDevice.
 * Changing SelectedDevice re-evaluates the listed commands' CanExecute state and calls a hook that
 * subclasses can override. The type-specific edit commands and grid cell edits go to the element
 * service or to EditCellValueChanging, together with the repository manager.
 */
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

public partial class DeviceViewModel : ElementNavBarViewModel, ISearch, IChangeStateNode, IHasOptionalColumns, ILightElement
{
    private readonly IElementService _elementService;

    public DeviceViewModel(IRepositoryManager manager, IElementService element) : base(manager)
    {
        _elementService = element;
        selectedDevices = new ObservableCollection<Device>();

        GridUpdateService = new GridUpdateService();
        Descriptions = new ObservableCollection<Description>();
    }

    public GridUpdateService GridUpdateService { get; }

    public ObservableCollection<Description> Descriptions { get; }

    public ObservableCollection<Description> FullDescriptions => Manager.AllDescriptions;

    public GeneralSetting GeneralSetting => Manager.GeneralSetting;

    public override Entity GetSelected()
    {
        return SelectedDevice;
    }

    /// <summary>
    /// The generated property raises CanExecuteChanged on each listed command whenever the
    /// selection changes, so buttons bound to them re-check their availability.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(
        nameof(CopySettingsElementCommand),
        nameof(PasteSettingsElementCommand),
        nameof(LightElementCommand),
        nameof(CopyElementCommand),
        nameof(PasteElementCommand),
        nameof(CutElementCommand),
        nameof(LightElementCommand),
        nameof(AddElementCommand),
        nameof(RemoveElementCommand),
        nameof(ShowSettingsCommand),
        nameof(GetVersionCommand),
        nameof(EditElementCommand)
    )]
    private Device selectedDevice;

    [ObservableProperty] private ObservableCollection<Device> selectedDevices;

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, IsLight being true is enough on its own. Otherwise
    /// a non-null selection must pass all three type and mode checks, so an AMPC device gives false
    /// while IsLight is false.
    /// </summary>
    public bool CanLightElement =>
        IsLight || SelectedDevice != null &&
        !DeviceTypeHelper.IsNoDragDeviceInZone(SelectedDevice.Type) &&
        !DeviceTypeHelper.IsAMPC(SelectedDevice.Type) &&
        SelectedDevice.DeviceType.Mode != EDeviceMode.None;

    /// <summary>
    /// This is the partial hook generated for selectedDevice, which runs after the new value is
    /// stored. It forwards to a virtual method so derived grids can react to selection.
    /// </summary>
    partial void OnSelectedDeviceChanged(Device value)
    {
        OnGridSelectedDeviceChanged(value);
    }

    protected virtual void OnGridSelectedDeviceChanged(Device value)
    {
    }

    public void OnExpandAllNodes()
    {
        this.GridUpdateService.ExpandAllNodes();
    }

    public void OnCollapseAllNodes()
    {
        this.GridUpdateService.CollapseAllNodes();
    }

    public void Search()
    {
        this.GridUpdateService.SwitchSearchPanelState();
    }

    public void OnShowOptionalColumnsCommandExecuted()
    {
        IsShown = true;
    }

    public void OnHideOptionalColumnsCommandExecuted()
    {
        IsShown = false;
    }

    [RelayCommand]
    private void CustomNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // Nodes whose content is not a Device keep whatever visibility they already had.
        if (e.Node.Content is not Device device)
        {
            return;
        }

        // ANDing with the current visibility means this filter can only hide rows, never show a
        // row that was already hidden. With the base IsNeedDevice, every device row is hidden.
        e.Visible = IsNeedDevice(device) && e.Visible;
    }

    /// <summary>
    /// Derived view models override this to choose which devices their grid shows.
    /// </summary>
    public virtual bool IsNeedDevice(Device device)
    {
        return false;
    }

    [RelayCommand]
    private void Loaded()
    {
        this.GridUpdateService.RefreshData();
    }

    [RelayCommand]
    private Task EditExitSetting()
    {
        // When the selection is not an AMKDevice, the command completes at once without doing
        // anything. The next two commands follow the same pattern.
        if (SelectedDevice is AMKDevice device)
        {
            return _elementService.EditExitSettings(device);
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task EditModbusRegisters()
    {
        if (SelectedDevice is Modbus device)
        {
            return _elementService.EditModbusRegisters(device);
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task EditPooClients()
    {
        if (SelectedDevice is PooDevice device)
        {
            return _elementService.EditPooClients(device);
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private void TreeListCellValueChanged(TreeViewCellValueChangedEventArgs e)
    {
        // A null old value is skipped, so a cell getting its first value never reaches the update
        // helpers.
        if (e.Node.Content is not Device device || e.OldValue == null)
        {
            return;
        }

        // The helper is chosen by the runtime type of the new value. For example, an
        // EExitTypeSignal value goes to OnUpdateExitSignal, and values of any other type are
        // ignored.
        switch (e.Value)
        {
            case ETypeEntry:
                EditCellValueChanging.OnUpdateTypeEntry(e.OldValue, e.Value, device, Manager);

                break;
            case EEntryTypeSignal:
                EditCellValueChanging.OnUpdateEntrySignal(e.OldValue, e.Value, device, Manager);

                break;
            case EExitTypeSignal:
                EditCellValueChanging.OnUpdateExitSignal(e.OldValue, e.Value, device, Manager);

                break;
        }
    }
}
