/*
 * Drives the entry-device grid tree: it decides which devices belong in the grid, manages the grid
 * selection, persists the grid layout and the optional-column flag, and copies settings from one
 * entry device to others. SaveLayout writes the layout into a caller's WindowSettings, while
 * WindowLoaded reads it back from the injected options, so a layout only comes back once it has
 * reached those options. Copy and paste share CopyElement: copy stores the selected entry device
 * there, and paste applies it to each selected device of the same device type.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Options;
using Avalonia.Controls;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using EntryDevice = TallaRen.Vesta.Vesta.DB.Entities.Devices.EntryDevice;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed partial class EntriesGridTreeUserControlViewModel : DeviceViewModel
    , ICopyPasteSettingsElement<EntryDevice>
{
    private readonly IRepositoryManager manager;
    private readonly IOptions<WindowSettings> settings;

    [ObservableProperty] private bool willCopySettings;
    [ObservableProperty] private EVisibleCategory? entryCategory;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(PasteSettingsElementCommand))]
    private EntryDevice copyElement;

    public override string Name { get; set; }

    public ObservableCollection<Panel> Devices => manager.Panels;

    public EntriesGridTreeUserControlViewModel(IRepositoryManager manager, Services.Interfaces.IElementService elementService,
        IOptions<WindowSettings> settings) : base(manager, elementService)
    {
        this.manager = manager;
        this.settings = settings;
        Name = ResManager.Entry;
    }

    public override void RefreshCollection()
    {
        SelectedDevices.Clear();

        // When the refresh is not a highlight, only the selection is reset. Otherwise all nodes
        // are expanded so the highlighted device can be seen, and the first highlighted element
        // that is contained in Devices becomes selected, or null when there is none.
        if (!IsLight)
        {
            return;
        }

        GridUpdateService.ExpandAllNodes();
        SelectedDevice = Entity.GetLightElements()
            .FirstOrDefault(item => item is Device device && Devices.Contains(device)) as Device;
    }

    internal override void ClearGridsSelection()
    {
        SelectedDevices.Clear();
        SelectedDevice = null;
    }

    public override void SaveLayout(WindowSettings settings)
    {
        settings.EntryDeviceGridLayout = GridUpdateService.SaveLayout();
        settings.EntriesOptionalColumnsShown = IsShown;
    }

    protected override void WindowLoaded()
    {
        // An empty layout, such as the one RestoreSettingsControl leaves behind, keeps the grid's
        // default columns.
        if (!string.IsNullOrEmpty(this.settings.Value.EntryDeviceGridLayout))
        {
            GridUpdateService.RestoreLayout(this.settings.Value.EntryDeviceGridLayout);
        }

        IsShown = this.settings.Value.EntriesOptionalColumnsShown;
        EntryCategory = EVisibleCategory.Entry;
    }

    internal override UserControl RestoreSettingsControl(WindowSettings settings)
    {
        // Clears the layout both in the caller's settings and in the held options, so a later
        // WindowLoaded skips the restore and the grid starts with default columns.
        settings.EntryDeviceGridLayout = this.settings.Value.EntryDeviceGridLayout = string.Empty;
        settings.EntriesOptionalColumnsShown = this.settings.Value.EntriesOptionalColumnsShown = IsShown = false;

        return new EntriesGridTreeUserControl
        {
            DataContext = this
        };
    }

    /// <summary>
    /// True only for an active device whose mode is one of the five entry-related modes and whose
    /// type is none of the three excluded types. All three conditions must hold.
    /// </summary>
    public override bool IsNeedDevice(Device device)
        => device.Active &&
           device.DeviceType.Mode is EDeviceMode.EntryAndExit
               or EDeviceMode.Entry
               or EDeviceMode.Combined
               or EDeviceMode.JamSafe
               or EDeviceMode.Mado &&
           device.Type is not EDeviceType.NotActive
               and not EDeviceType.EEntry
               and not EDeviceType.EEntryAndExit;

    public void OnCopySettingsElementCommandExecuted()
    {
        CopyElement = SelectedDevice as EntryDevice;
        // True exactly when a source was captured. A selection that is not an entry device leaves
        // CopyElement null and this flag false.
        WillCopySettings = GetCopyState() == ECopyState.DuplicationToFew;
    }

    public bool CanCopySettingsElementViewCommandExecute() => SelectedDevice is EntryDevice;

    public void OnPasteSettingsElementCommandExecuted()
        => SelectedDevices.Where(CanPasteSettingsElementCommandExecute)
            .ForEach(item => (item as EntryDevice)?.CopySetting(CopyElement));

    public bool CanPasteSettingsElementCommandExecute() => CanPasteSettingsElementCommandExecute(SelectedDevice);

    private bool CanPasteSettingsElementCommandExecute(Device device) =>
        CopyElement is not null && device is EntryDevice && CopyElement?.DeviceType == device.DeviceType;

    private ECopyState GetCopyState() => CopyElement == null ? ECopyState.Wait : ECopyState.DuplicationToFew;
}
