/*
 * Drives the exit-device grid tree: it filters active devices to those in exit-capable modes,
 * manages the grid selection, and saves the grid layout and optional-column flag under the
 * exit-specific settings keys. WindowLoaded restores from the injected options, and
 * RestoreSettingsControl blanks those options so the grid falls back to defaults. Copy stores the
 * selected exit device in CopyElement. Paste then applies it to every selected exit device of the
 * same device type.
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

public sealed partial class ExitsGridTreeUserControlViewModel : DeviceViewModel
    , ICopyPasteSettingsElement<ExitDevice>
{
    private readonly IRepositoryManager manager;
    private readonly IOptions<WindowSettings> settings;

    [ObservableProperty] private bool willCopySettings;
    [ObservableProperty] private EVisibleCategory? exitCategory;

    [ObservableProperty]
    private ExitDevice copyElement;

    public override string Name { get; set; }

    public ObservableCollection<Panel> Devices => manager.Panels;

    public ExitsGridTreeUserControlViewModel(IRepositoryManager manager, Services.Interfaces.IElementService elementService,
        IOptions<WindowSettings> settings) : base(manager, elementService)
    {
        this.manager = manager;
        this.settings = settings;
        Name = ResManager.Exits;
    }

    public override void RefreshCollection()
    {
        // Every refresh drops the multi-selection. Only a highlight refresh expands the tree and
        // selects the first highlighted element contained in Devices, or null when none matches.
        SelectedDevices.Clear();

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
        settings.ExitDeviceGridLayout = GridUpdateService.SaveLayout();
        settings.ExitsOptionalColumnsShown = IsShown;
    }

    protected override void WindowLoaded()
    {
        if (!string.IsNullOrEmpty(this.settings.Value.ExitDeviceGridLayout))
        {
            GridUpdateService.RestoreLayout(this.settings.Value.ExitDeviceGridLayout);
        }

        IsShown = this.settings.Value.ExitsOptionalColumnsShown;
        ExitCategory = EVisibleCategory.Entry;
    }

    internal override UserControl RestoreSettingsControl(WindowSettings settings)
    {
        // Resets the layout and the optional-column flag in the caller's settings and in the held
        // options alike, so the next load restores nothing.
        settings.ExitDeviceGridLayout = this.settings.Value.ExitDeviceGridLayout = string.Empty;
        settings.ExitsOptionalColumnsShown = this.settings.Value.ExitsOptionalColumnsShown = IsShown = false;

        return new ExitsGridTreeUserControl
        {
            DataContext = this
        };
    }

    /// <summary>
    /// No device type is excluded here: any active device in EntryAndExit or Exit mode is listed,
    /// so an EntryAndExit device can appear in both the entry and exit grids.
    /// </summary>
    public override bool IsNeedDevice(Device device)
        => device.Active &&
           device.DeviceType.Mode is EDeviceMode.EntryAndExit or EDeviceMode.Exit;

    public void OnCopySettingsElementCommandExecuted()
    {
        CopyElement = SelectedDevice as ExitDevice;
        WillCopySettings = GetCopyState() == ECopyState.DuplicationToFew;
    }

    public bool CanCopySettingsElementViewCommandExecute() => SelectedDevice is ExitDevice;

    /// <summary>
    /// Each selected device that passes the predicate below receives CopySetting from the source.
    /// To pass, a source must have been captured, and the device must be an exit device of the same
    /// device type. Devices that fail the predicate are skipped without notice.
    /// </summary>
    public void OnPasteSettingsElementCommandExecuted()
        => SelectedDevices.Where(CanPasteSettingsElementCommandExecute)
            .ForEach(item => (item as ExitDevice)?.CopySetting(CopyElement));

    private ECopyState GetCopyState() => CopyElement == null ? ECopyState.Wait : ECopyState.DuplicationToFew;

    public bool CanPasteSettingsElementCommandExecute() => CanPasteSettingsElementCommandExecute(SelectedDevice);

    private bool CanPasteSettingsElementCommandExecute(Device device) =>
        CopyElement is not null && device is ExitDevice && CopyElement?.DeviceType == device.DeviceType;
}
