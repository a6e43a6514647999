/*
 * Supplies the ray tree view: it filters which devices and logical elements appear, fills the
 * fire, attention and defect exit-device lists for the selected ray, and adds or removes rays and
 * partitions through the element service and repository manager. Grid layouts are read from the
 * injected window settings when the window loads, written back on save, and cleared when settings
 * are reset. Ray settings are copied by holding a reference to the source ray in CopyElement and
 * applying it to each selected ray that qualifies. After partitions change, UpdatePartition raises
 * a change notification for GlobalTacticCount.
 */
using Avalonia.Controls;
using Microsoft.Extensions.Options;
using CommunityToolkit.Mvvm.ComponentModel;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls
{
    public sealed partial class RayGridTreeUserControlViewModel : ZonesViewModel, IAddGroupElement, ICopyPasteSettingsElement<Ray>
    {
        /// <summary>
        /// Layout strings are read in WindowLoaded and cleared in RestoreSettingsControl, so a
        /// reset also affects later loads through these options.
        /// </summary>
        private readonly IOptions<WindowSettings> windowSettings;

        public override string Name { get; set; } = ResManager.Rays;

        public RayGridTreeUserControlViewModel(
            IElementService elementService,
            IRepositoryManager manager,
            IOptions<WindowSettings> windowSettings) : base(elementService, manager)
        {
            // Built from the Manager exposed by the base class, which the base constructor call
            // has already received.
            ZoneDragAndDropService = new RayDragAndDropService(Manager);
            this.windowSettings = windowSettings;

        }

        protected override IZoneDragAndDropService ZoneDragAndDropService { get; }

        /// <summary>
        /// The checks run in order and the first match decides. Inactive devices, loop and repeater
        /// devices, and devices under MpLs, SpLs or RS_485 parents are hidden. A non-relay NcNo or
        /// inverted entry and any local input or output are shown. A device with an active NcNo or
        /// inverted entry child is shown only when DeviceTypeHelper.IsDragDeviceAndChildren allows
        /// its type. All other devices are shown.
        /// </summary>
        public override bool IsNeedDevice(Device device)
        {
            if (!device.Active)
                return false;

            if (device.DeviceType.Mode == EDeviceMode.Loop || device.DeviceType.Mode == EDeviceMode.Repeater)
                return false;

            if (device.Parent?.Type == EDeviceType.MpLs || device.Parent?.Type == EDeviceType.SpLs ||
                device.Parent?.Type == EDeviceType.RS_485)
                return false;

            if (device.DeviceType.Mode != EDeviceMode.Relay &&
                device is EntryDevice && (((EntryDevice)device).TypeEntry == ETypeEntry.NcNo || ((EntryDevice)device).TypeSignal == EEntryTypeSignal.Invert))
                return true;

            if (device.DeviceType.Mode == EDeviceMode.LocalOutput || device.DeviceType.Mode == EDeviceMode.LocalInput)
                return true;

            if (device.Children.Any(it => it.Active && it is EntryDevice && (((EntryDevice)it).TypeEntry == ETypeEntry.NcNo || ((EntryDevice)it).TypeSignal == EEntryTypeSignal.Invert)))
            {
                return DeviceTypeHelper.IsDragDeviceAndChildren(device.Type);
            }

            return true;
        }

        /// <summary>
        /// Rows bound to a device are filtered by device mode, and other device rows show only when
        /// their parent row carries a ray. Rows without a device show only when they carry a ray
        /// themselves.
        /// </summary>
        public override bool IsNeedLogicalElement(LogicalElement logicalElement)
        {
            if (logicalElement.Device != null)
            {
                return logicalElement.Device.DeviceType.Mode switch
                {
                    EDeviceMode.LocalOutput => true,
                    EDeviceMode.InputHangingAdr => false,
                    EDeviceMode.AnalogInput => false,
                    EDeviceMode.AnalogOutput => false,
                    // The panel's row is where a ray is added (GetLogicalPanelParent), so it shows even with no rays yet.
                    EDeviceMode.Panel => logicalElement.Parent is null,
                    _ => logicalElement.Parent!.Ray != null,
                };
            }

            return logicalElement.Ray != null;
        }

        protected override void BuildCollection(LogicalElement element)
        {
            // The lists are cleared first, so a row rejected below leaves all three empty rather
            // than showing the previous ray's devices.
            FireDevices.Clear();
            AttentionDevices.Clear();
            DefectDevices.Clear();

            // The && binds tighter than the ||, so this returns for a row with no ray, for a
            // simple output ray with more than four children, or for any logical output ray.
            if (element?.Ray == null || element.Ray.ERayType == ERayType.SimpleOutput && element.Children.Count > 4 || element.Ray.ERayType == ERayType.LogicalOutput)
                return;

            // Evacuation exits are offered in the fire list together with Fire exits.
            UpdateExitCollection(FireDevices, new List<EExitTypeSignal> { EExitTypeSignal.Fire, EExitTypeSignal.Evacuation }, element);
            UpdateExitCollection(AttentionDevices, new List<EExitTypeSignal> { EExitTypeSignal.Warring }, element);
            UpdateExitCollection(DefectDevices, new List<EExitTypeSignal> { EExitTypeSignal.Failure }, element);
        }

        /// <summary>
        /// Candidates are the exit devices of the ray's parent panel that have an address and one
        /// of the wanted signals. Each device is treated as having four slots.
        /// </summary>
        private static void UpdateExitCollection(ICollection<Device> collection, ICollection<EExitTypeSignal> needSignal, LogicalElement element)
        {
            List<Device>? devices = element.Ray!.ParentPanel?.ChildrenDevices
                .Where(item => item.Address != null && item is ExitDevice && needSignal.Contains(((ExitDevice)item).Signal))
                .ToList();

            // When no candidate exists, the method returns before the ray's own exits are merged
            // in.
            if (!devices!.Any())
                return;

            devices.ForEach(item =>
            {
                // Slots already used: logical elements under a Level group, plus simple output
                // rays the device drives.
                int altElementCount = item.LogicalElements.Count(e => e.Parent?.GroupDevice == EGroupDevice.Level) +
                                      item.ExitsRays.Count(it => it.ERayType == ERayType.SimpleOutput);

                // Further slots are used by every child of each logical output ray the device
                // drives.
                int groupElementCount = item.ExitsRays.Where(it => it.ERayType == ERayType.LogicalOutput)
                    .Select(it => it.LogicalElement).SelectMany(it => it.Children).Count();

                // A simple output ray needs one free slot per child. With one slot used by each
                // count and a two-child row, 4-1-1 = 2 >= 2, so the device is added; a three-child
                // row would exclude it. For other rays, one free slot is enough.
                if (element.Ray.ERayType == ERayType.SimpleOutput)
                {
                    if (4 - altElementCount - groupElementCount >= element.Children.Count)
                    {
                        collection.Add(item);
                    }
                }
                else if (altElementCount + groupElementCount < 4)
                {
                    collection.Add(item);
                }
            });

            // The ray's own exits with a wanted signal are added even when their slots are full,
            // so devices already assigned stay listed.
            element.Ray.ExitsDevices.ForEach(
                item =>
                {
                    if (item is not ExitDevice exitDevice || !needSignal.Contains(exitDevice.Signal))
                        return;

                    // The ElementGuid match keeps a device that passed the slot check from
                    // appearing twice.
                    if (collection.ToList().Find(it => it.ElementGuid == item.ElementGuid) == null)
                        collection.Add(item);
                });
        }

        public override void RefreshCollection()
        {
            // GlobalTacticCount is notified before the base refresh runs.
            UpdatePartition();
            base.RefreshCollection();
        }

        protected override void WindowLoaded()
        {
            // Empty saved layouts are skipped, so the grids keep the layout they were created
            // with.
            if (!string.IsNullOrEmpty(windowSettings.Value.RayDeviceGridLayout))
            {
                DeviceGridUpdateService.RestoreLayout(windowSettings.Value.RayDeviceGridLayout);
            }

            if (!string.IsNullOrEmpty(windowSettings.Value.RayLogicGridLayout))
            {
                ZoneGridUpdateService.RestoreLayout(windowSettings.Value.RayLogicGridLayout);
            }
        }

        public override void SaveLayout(WindowSettings settings)
        {
            settings.RayDeviceGridLayout = DeviceGridUpdateService.SaveLayout();
            settings.RayLogicGridLayout = ZoneGridUpdateService.SaveLayout();
        }

        internal override UserControl RestoreSettingsControl(WindowSettings settings)
        {
            // Both the passed settings and the injected options are cleared, so the next
            // WindowLoaded on the new control skips restoring.
            settings.RayDeviceGridLayout = windowSettings.Value.RayDeviceGridLayout = string.Empty;
            settings.RayLogicGridLayout = windowSettings.Value.RayLogicGridLayout = string.Empty;

            return new RayGridTreeUserControl
            {
                DataContext = this
            };
        }

        public override async Task OnShowAddElementCommandExecuted()
        {
            // New rays attach to the panel row found from the selection; without one there is
            // nothing to add to.
            LogicalElement parentPanelLogicalElement = GetLogicalPanelParent(SelectedLogicalElement);

            if (parentPanelLogicalElement == null)
                return;

            // A false result from the service means nothing was added and no repository change is
            // made.
            if (!await ElementService.AddRayElement(parentPanelLogicalElement))
                return;

            ZoneGridUpdateService.UpdateData(() =>
            {
                try
                {
                    // Repository errors are logged by message only and do not propagate to the
                    // command.
                    Manager.AddRays(ElementService.Rays, ElementService.LogicalElements);
                    parentPanelLogicalElement.ValidateName();
                }
                catch (Exception exc)
                {
                    App.Logger.Error(exc.Message);
                }
            });
        }

        public override void OnShowRemoveElementCommandExecuted()
        {
            // The prompt wording depends on whether the selected row is a device or a zone.
            if (!ElementService.AskConfirmForRemoveElement(SelectedLogicalElement.Device != null ? ResManager.AreYouSureDeleteDevice : ResManager.AreYouSureDeleteZone))
                return;

            // The selection is moved before the selected rows are removed by the update below.
            ZoneGridUpdateService.MoveSelectionOneElementBack(SelectedLogicalElements.ToList());

            ZoneGridUpdateService.UpdateData(() =>
            {
                try
                {
                    // Only rows that pass the removal check are passed to RemoveRays; others in a
                    // mixed selection are silently kept.
                    List<LogicalElement> elements = SelectedLogicalElements.Where(CanRemoveElementCommandExecute).ToList();
                    Manager.RemoveRays(elements);

                    // The multi-selection is reset to the single current element, if one remains.
                    SelectedLogicalElements.Clear();
                    if (SelectedLogicalElement != null)
                        SelectedLogicalElements.Add(SelectedLogicalElement);
                }
                catch (Exception exc)
                {
                    App.Logger.Error(exc.Message);
                }
            });

            UpdatePartition();
            base.OnShowRemoveElementCommandExecuted();
        }

        public override bool CanRemoveElementViewCommandExecute()
        {
            return CanRemoveElementCommandExecute(SelectedLogicalElement);
        }

        /// <summary>
        /// Child rows can be removed, and so can top-level rows whose ray is a logical output (a
        /// partition); top-level rows of other kinds cannot.
        /// </summary>
        private static bool CanRemoveElementCommandExecute(LogicalElement logicalElement)
        {
            return logicalElement?.Parent != null || logicalElement?.Ray?.ERayType == ERayType.LogicalOutput;
        }

        /// <summary>
        /// Adds a partition the same way rays are added, but the repository change is not wrapped
        /// in UpdateData and the partition count is notified afterwards.
        /// </summary>
        public async Task OnShowAddGroupElementCommandExecuted()
        {
            LogicalElement parentPanelLogicalElement = GetLogicalPanelParent(SelectedLogicalElement);

            if (parentPanelLogicalElement == null)
                return;

            if (!await ElementService.AddPartition(parentPanelLogicalElement))
                return;

            try
            {
                Manager.AddRays(ElementService.Rays, ElementService.LogicalElements);
                UpdatePartition();
                parentPanelLogicalElement.ValidateName();
            }
            catch (Exception exc)
            {
                App.Logger.Error(exc.Message);
            }
        }

        private void UpdatePartition()
        {
            OnPropertiesChanged(nameof(GlobalTacticCount));
        }

        public bool CanAddGroupElementCommandExecute()
        {
            // Partitions can be added only when the selection's panel row is bound to a Panel
            // device.
            return GetLogicalPanelParent(SelectedLogicalElement)?.Device is Panel;
        }

        public string Description => ResManager.Partition;

        protected override void OnDrag(object item)
        {
            if (item is not Device device)
                return;

            // Only inputs (entries and detectors, the devices a zone takes), local outputs other than the
            // local alarm, and fake devices can be dragged from the device list.
            if (device.DeviceType.Mode is EDeviceMode.Entry or EDeviceMode.Detector || (device.DeviceType.Mode == EDeviceMode.LocalOutput && device.Type != EDeviceType.LocalAlarm) || DeviceTypeHelper.IsFakeDevice(device.Type))
            {
                DragElements.Add(new DragInfos(device));
            }
        }

        /// <summary>
        /// Only child rows are draggable: any device row, or a row without a device whose ray is a
        /// logical output.
        /// </summary>
        protected override void OnDragElement(object item)
        {
            if (item is not LogicalElement logicalElement)
                return;

            if (logicalElement.Parent != null)
            {
                if ((logicalElement.Device == null && logicalElement.Ray?.ERayType == ERayType.LogicalOutput) ||
                    logicalElement.Device != null)
                {
                    DragElements.Add(new DragInfos(logicalElement));
                }
            }
        }

        public void OnCopySettingsElementCommandExecuted()
        {
            // Keeps a reference to the selected row's ray; its settings are read only when
            // pasting.
            CopyElement = SelectedLogicalElement!.Ray!;
            // CopyElement was just set, so GetCopyState returns Settings here whenever a ray was
            // selected.
            WillCopySettings = GetCopyState() == ECopyState.Settings;
        }

        public bool CanCopySettingsElementViewCommandExecute()
        {
            // The property pattern requires a non-null ray that is neither a simple nor a logical
            // output; a parent with no ray passes the second test.
            return SelectedLogicalElement is { Ray.ERayType: not (ERayType.SimpleOutput or ERayType.LogicalOutput) } && SelectedLogicalElement.Parent?.Ray?.ERayType
                 is not (ERayType.LogicalOutput or ERayType.SimpleOutput);
        }

        public void OnPasteSettingsElementCommandExecuted()
        {
            // Each qualifying selected row's ray receives the copied settings; rows that fail the
            // check are skipped.
            SelectedLogicalElements.Where(CanPasteSettingsElementCommandExecute)
                .ForEach(item => item.Ray!.CopySetting(CopyElement!));
        }

        private bool CanPasteSettingsElementCommandExecute(LogicalElement logicalElement)
        {
            if (CopyElement != null && logicalElement?.Ray != null)
            {
                ERayType? eRayType = logicalElement.Ray?.ERayType;

                // Differs from the copy check: only a parent whose ray is a logical output blocks
                // the paste, so a row under a simple output ray qualifies.
                return eRayType != ERayType.LogicalOutput && eRayType != ERayType.SimpleOutput && logicalElement.Parent.Ray?.ERayType != ERayType.LogicalOutput;
            }

            return false;
        }

        public bool CanPasteSettingsElementCommandExecute()
        {
            return CanPasteSettingsElementCommandExecute(SelectedLogicalElement);
        }

        private ECopyState GetCopyState()
        {
            // Settings are the only copy mode; without a source ray nothing is copied.
            if (CopyElement == null)
                return ECopyState.None;

            return ECopyState.Settings;
        }

        #region Копирование настроек

        /// <summary>
        /// The CommunityToolkit source generator turns this field into a CopyElement property that
        /// raises change notifications.
        /// </summary>
        [ObservableProperty] private Ray? copyElement;

        #endregion
    }
}
