/*
 * View model for the access-key grid. It shows the repository's access keys and keyboards, and
 * keeps lists of entry and exit devices, zones, groups, keyboard elements and panels that
 * RefreshCollection rebuilds from the repository. Add, remove and edit go through the element
 * service. SelectedAccessKey decides which commands are enabled, while SelectedAccessKeys is the
 * multi-selection that removal acts on. The grid layout is saved into
 * WindowSettings.AccessKeyLayout, restored when the window loads if it is not empty, and cleared
 * by RestoreSettingsControl.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Settings;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Microsoft.Extensions.Options;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed partial class AccessKeysGridViewModel : ElementNavBarViewModel, IAddElement, IRemoveElement, ILightElement, IEditElement
{
    private readonly IElementService _elementService;
    private readonly ISearchService _searchService;
    private readonly IOptions<WindowSettings> _windowSettings;

    /// <summary>
    /// Any change to the single selection makes the remove, light and edit commands re-check
    /// whether they can run.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(RemoveElementCommand), nameof(LightElementCommand), nameof(EditElementCommand))]
    private AccessKey? _selectedAccessKey;

    [ObservableProperty]
    private ObservableCollection<AccessKey> _selectedAccessKeys;
    
    /// <summary>
    /// Both properties return the manager's own collections, so changes the manager makes show up
    /// in the grid directly.
    /// </summary>
    public ObservableCollection<AccessKey> AccessKeys => Manager.AllAccessKeys;
    public ObservableCollection<Keyboard> Keyboards => Manager.Keyboards;
    public GridUpdateService GridUpdateService { get; }
    /// <summary>
    /// These lists are emptied and refilled by RefreshCollection, and the element service uses them
    /// as choices when an access key is added.
    /// </summary>
    public SilentObservableCollection<LogicalElement> EntryDevices { get; }
    public SilentObservableCollection<LogicalElement> ExitDevices { get; }
    public SilentObservableCollection<LogicalElement> RaysElements { get; }
    public SilentObservableCollection<KeyboardElement> KeyboardElements { get; }
    public SilentObservableCollection<LogicalElement> GroupsElements { get; }
    public SilentObservableCollection<Panel> Panels { get; }

    public override string Name { get; set; }

    public AccessKeysGridViewModel(IRepositoryManager manager, IElementService elementService, ISearchService searchService,
        IOptions<WindowSettings> windowSettings) : base(manager)
    {
        _elementService = elementService;
        _searchService = searchService;
        _windowSettings = windowSettings;
        Name = ResManager.AccessKeys;
        SelectedAccessKeys = new ObservableCollection<AccessKey>();
        GridUpdateService = new GridUpdateService();
        EntryDevices = new SilentObservableCollection<LogicalElement>();
        ExitDevices = new SilentObservableCollection<LogicalElement>();
        RaysElements = new SilentObservableCollection<LogicalElement>();
        KeyboardElements = new SilentObservableCollection<KeyboardElement>();
        GroupsElements = new SilentObservableCollection<LogicalElement>();
        Panels = new SilentObservableCollection<Panel>();
    }

    public async Task OnShowAddElementCommandExecuted()
    {
        // The service returns false when the dialog does not complete. Only on success is its
        // AccessKey read, added to the manager and selected.
        if (!await _elementService.AddAccessKeyElement(RaysElements, GroupsElements, EntryDevices, ExitDevices,
                _searchService))
            return;

        Manager.AddAccessKey(_elementService.AccessKey!);
        SelectedAccessKey = _elementService.AccessKey;
    }

    public bool CanAddElementViewCommandExecute()
    {
        return true;
    }

    public bool CanRemoveElementViewCommandExecute()
    {
        return SelectedAccessKey != null;
    }

    public void OnShowRemoveElementCommandExecuted()
    {
        if (!_elementService.AskConfirmForRemoveElement(ResManager.AreYouSureDeleteAccessKey))
            return;

        // Every key in the multi-selection is removed, not only SelectedAccessKey. ToList passes
        // the manager a separate list.
        Manager.RemoveAccessKey(SelectedAccessKeys.ToList());
    }

    public string RemoveString => ResManager.Remove;

    public override Entity? GetSelected()
    {
        return SelectedAccessKey;
    }

    /// <summary>
    /// This is true whenever IsLight is set, even when nothing is selected.
    /// </summary>
    public bool CanLightElement => IsLight || SelectedAccessKey != null;

    internal override void ClearGridsSelection()
    {
        SelectedAccessKeys.Clear();
        SelectedAccessKey = null;
    }

    public override void RefreshCollection()
    {
        // The derived lists are rebuilt before the base refresh runs.
        UpdateDevices();
        UpdateZones();
        UpdateKeyboards();

        base.RefreshCollection();
    }

    private void UpdateDevices()
    {
        EntryDevices.Clear();
        ExitDevices.Clear();
        Panels.Clear();

        // Each device is represented by its first logical element, and First throws if a device
        // has none.
        var ls = Manager.AllDevices.Select(item => item.LogicalElements.First()).ToList();

        // Only active devices are listed. A device whose type has both flags set appears in both
        // lists.
        EntryDevices.AddRange(ls.Where(item => item.Device.DeviceType.EntryAccessKeyDevice && item.Device.Active));
        ExitDevices.AddRange(ls.Where(item => item.Device.DeviceType.ExitAccessKeyDevice && item.Device.Active));

        Panels.AddRange(Manager.Panels);
    }

    private void UpdateZones()
    {
        RaysElements.Clear();
        GroupsElements.Clear();
        // An element counts as a ray element if it has a Ray or if its device type is in Control
        // mode. An element with no device needs a Ray.
        RaysElements.AddRange(
            Manager.AllLogicalElements.Where(item => item.Ray != null ||
                                                     item.Device?.DeviceType.Mode == EDeviceMode.Control)
        );
        // Elements in the general group are excluded unless their device is in Control mode.
        GroupsElements.AddRange(Manager.AllLogicalElements.Where(item => 
            item.Group is { IsGeneralGroup: false } || item.Device?.DeviceType.Mode == EDeviceMode.Control));
    }

    private void UpdateKeyboards()
    {
        // Keyboards come first, then all sections, then all keys, so the list is ordered by level
        // rather than by keyboard.
        KeyboardElements.Clear();
        KeyboardElements.AddRange(Keyboards);
        KeyboardElements.AddRange(Keyboards.SelectMany(item => item.Sections));
        KeyboardElements.AddRange(Keyboards.SelectMany(item => item.Keys));
    }

    public override void SaveLayout(WindowSettings settings)
    {
        settings.AccessKeyLayout = GridUpdateService.SaveLayout();
    }

    protected override void WindowLoaded()
    {
        // A null or empty saved layout leaves the grid's default layout in place.
        if (!string.IsNullOrEmpty(_windowSettings.Value.AccessKeyLayout))
            GridUpdateService.RestoreLayout(_windowSettings.Value.AccessKeyLayout);
    }

    internal override UserControl RestoreSettingsControl(WindowSettings settings)
    {
        // Both the settings being saved and the live options value are cleared, so a later
        // WindowLoaded does not restore the old layout. A new control is returned, bound to this
        // same view model.
        settings.AccessKeyLayout = _windowSettings.Value.AccessKeyLayout = string.Empty;
        return new AccessKeysGridUserControl { DataContext = this };
    }

    [RelayCommand]
    private void RowDoubleClick(RoutedEventArgs e)
    {
        if (SelectedAccessKey == null)
            return;

        // The editor opens only when the focused column is Code or Name. In every other column the
        // double-click does nothing more, but it is still marked handled.
        var column = (GridUpdateService.GetFocusedColumn() as ColumnBase)?.FieldName;
        switch (column)
        {
            case nameof(AccessKey.Code):
            case nameof(AccessKey.Name):
                EditElementCommand.Execute(null);
                break;
        }

        e.Handled = true;
    }

    public Task OnShowEditElementCommandExecuted()
    {
        // The null-forgiving operator relies on CanEditElementCommandExecute requiring a
        // selection.
        return _elementService.EditAccessKey(SelectedAccessKey!, _searchService);
    }

    public bool CanEditElementCommandExecute()
    {
        return SelectedAccessKey != null;
    }
}
