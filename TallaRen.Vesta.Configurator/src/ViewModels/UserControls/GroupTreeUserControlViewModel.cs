/*
 * View model for the zones tree: it decides which devices and logical elements appear, adds a zone
 * under the selected element's panel, removes selected zones or device rows, and copies one zone's
 * settings onto other zones of the same type. The base class's filters are overridden by
 * IsNeedDevice and IsNeedLogicalElement. Add and remove ask the user through ElementService and
 * change the data through Manager. Grid layouts come from WindowSettings when the window loads,
 * are written back by SaveLayout, and are cleared by RestoreSettingsControl. Copy must run before
 * paste, because paste reads the group that copy stores in CopyElement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using NLog;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls
{
    public sealed partial class GroupTreeUserControlViewModel : ZonesViewModel, ICopyPasteSettingsElement<Group>
    {
        private readonly IOptions<WindowSettings> _windowSettings;
        [ObservableProperty]
        private Group? copyElement;

        public override string Name { get; set; } = ResManager.Zones;

        public GroupTreeUserControlViewModel(IElementService elementService, IRepositoryManager manager,
            IOptions<WindowSettings> windowSettings) : base(elementService, manager)
        {
            _windowSettings = windowSettings;
        }

        protected override IZoneDragAndDropService ZoneDragAndDropService { get; } = App.Host.Services.GetRequiredService<IZoneDragAndDropService>();

        /// <summary>
        /// Excludes inactive devices, nodes, children of a parent whose type is dragged together
        /// with its children, and video cameras; any other device is shown unless the check below
        /// hides it.
        /// </summary>
        public override bool IsNeedDevice(Device device)
        {
            if (!device.Active)
                return false;

            if (device.DeviceType.Mode is EDeviceMode.BranchNode or EDeviceMode.Node)
                return false;

            if (device.Parent is not null && device.Parent.Type.IsDragDeviceAndChildren())
                return false;

            if (device.Type == EDeviceType.VideoCam)
                return false;

            // For modes other than Mixing and Output: a device that is neither a siren or strobe
            // exit nor a zone entry, but has an active exit child or an active non-zone entry
            // child, is shown only if its own type is dragged with its children. For example, an
            // input device with one active ExitDevice child is hidden unless
            // IsDragDeviceAndChildren is true for its type.
            if (device.DeviceType.Mode is not EDeviceMode.Mixing and not EDeviceMode.Output)
            {
                if (device is not ExitDevice { Signal: EExitTypeSignal.Siren or EExitTypeSignal.Strobe } && device is not EntryDevice { TypeEntry: ETypeEntry.Zone })
                {
                    if (device.Children.Any(it => it.Active && (it is ExitDevice || it is EntryDevice { TypeEntry: not ETypeEntry.Zone })))
                    {
                        return device.Type.IsDragDeviceAndChildren();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Element-tree filter: a device element is shown for mixing devices and a panel's own row,
        /// hidden for nodes, and otherwise only under an alarm-command or guard parent.
        /// </summary>
        public override bool IsNeedLogicalElement(LogicalElement logicalElement)
        {
            if (logicalElement.Device is not null)
            {
                return logicalElement.Device.DeviceType.Mode switch
                {
                    EDeviceMode.Mixing => true,
                    EDeviceMode.Node => false,
                    // The panel's row is where a zone is added (GetLogicalPanelParent), so it shows even with no zones yet.
                    EDeviceMode.Panel => logicalElement.Parent is null,
                    _ => logicalElement.Parent?.GroupDevice is EGroupDevice.AlarmCmd or EGroupDevice.Guard
                };
            }

            // An element with no device is shown when it is an alarm-command or guard row, or when
            // it carries a Group.
            return logicalElement.GroupDevice is EGroupDevice.AlarmCmd or EGroupDevice.Guard || logicalElement.Group is not null;
        }

        /// <summary>
        /// Fills Groups with every zone of the element's parent panel except the element itself,
        /// matched by address string. FilteredGroups is the same list without Terminal zones. If
        /// the element, its group or its panel is null, both collections stay empty.
        /// </summary>
        protected override void BuildCollection(LogicalElement element)
        {
            Groups.Clear();
            FilteredGroups.Clear();

            element?.Group?.ParentPanel?.Groups
                .Where(item => item.AddressString != element.AddressString)
                .ForEach(Groups.Add);

            FilteredGroups.AddRange(Groups.Where(group => group.Type != EZoneExitType.Terminal));
        }

        protected override void WindowLoaded()
        {
            // An empty string means no layout was saved, so the grid keeps its default layout.
            if (!string.IsNullOrEmpty(_windowSettings.Value.GroupDeviceGridLayout))
                DeviceGridUpdateService.RestoreLayout(_windowSettings.Value.GroupDeviceGridLayout);

            if (!string.IsNullOrEmpty(_windowSettings.Value.GroupLogicGridLayout))
                ZoneGridUpdateService.RestoreLayout(_windowSettings.Value.GroupLogicGridLayout);
        }

        public override void SaveLayout(WindowSettings settings)
        {
            settings.GroupDeviceGridLayout = DeviceGridUpdateService.SaveLayout();
            settings.GroupLogicGridLayout = ZoneGridUpdateService.SaveLayout();
        }

        internal override UserControl RestoreSettingsControl(WindowSettings settings)
        {
            // Clears both layouts in the passed settings and in the injected options, so the new
            // control starts with default grids, because WindowLoaded skips empty strings.
            settings.GroupDeviceGridLayout = _windowSettings.Value.GroupDeviceGridLayout = string.Empty;
            settings.GroupLogicGridLayout = _windowSettings.Value.GroupLogicGridLayout = string.Empty;
            return new GroupTreeUserControl() { DataContext = this };
        }

        public override async Task OnShowAddElementCommandExecuted()
        {
            // Requires SelectedLogicalElement to be non-null. Nothing changes if there is no panel
            // parent or if AddGroupElement returns false.
            var parentPanelLogicalElement = GetLogicalPanelParent(SelectedLogicalElement!);
            if (parentPanelLogicalElement == null)
                return;

            if (!await ElementService.AddGroupElement(parentPanelLogicalElement))
                return;

            try
            {
                // The service's Groups and LogicalElements are passed to the repository. Any
                // exception is logged by its message only and is not rethrown, so the UI stays as
                // it was.
                Manager.AddGroups(ElementService.Groups, ElementService.LogicalElements);
                parentPanelLogicalElement.ValidateName();
            }
            catch (System.Exception e)
            {
                App.Logger.Error(e.Message);
            }
        }

        protected override void OnDrag(object item)
        {
            if (item is not Device device)
                return;
            
            DragElements.Add(new DragInfos(device));
        }

        protected override void OnDragElement(object item)
        {
            if (item is not LogicalElement logicalElement)
                return;

            // Only device rows that have a parent are added to the drag; root rows are ignored.
            if (logicalElement is { Parent: not null, Device: not null })
            {
                DragElements.Add(new DragInfos(logicalElement));
            }
        }

        public override bool CanRemoveElementViewCommandExecute() => CanRemoveElementCommandExecute(SelectedLogicalElement);

        /// <summary>
        /// A row is removable when it has no group-device role and has a parent, or when its Group
        /// is a non-general group. A general group, or a missing Group in the second test, gives
        /// false.
        /// </summary>
        private static bool CanRemoveElementCommandExecute(LogicalElement? logicalElement) => (logicalElement is not null 
                && logicalElement.GroupDevice == EGroupDevice.None 
                && logicalElement.Parent is not null)
                || (logicalElement is not null && logicalElement.Group?.IsGeneralGroup == false);


        public override void OnShowRemoveElementCommandExecuted()
        {
            var mess = SelectedLogicalElement!.Device is not null ? ResManager.AreYouSureDeleteDevice : ResManager.AreYouSureDeleteZone;
            if (!ElementService.AskConfirmForRemoveElement(mess))
                return;

            // The selection is moved back one element before the rows are removed.
            ZoneGridUpdateService.MoveSelectionOneElementBack(SelectedLogicalElements!.ToList());

            ZoneGridUpdateService.UpdateData(() =>
            {
                try
                {
                    // The selection is filtered again so rows that cannot be removed, such as the
                    // general group, are skipped even when they were selected with others.
                    var list = SelectedLogicalElements!.Where(CanRemoveElementCommandExecute).ToList();

                    Manager.RemoveGroups(list);
                    // After removal the multi-selection is reset to the single current element, or
                    // left empty if there is none.
                    SelectedLogicalElements!.Clear();

                    if (SelectedLogicalElement is not null)
                        SelectedLogicalElements.Add(SelectedLogicalElement);
                }
                catch (System.Exception e)
                {
                    App.Logger.Error(e.Message);
                }
            });

            base.OnShowRemoveElementCommandExecuted();
        }

        #region ICopyPasteSettingsElement())

        public void OnCopySettingsElementCommandExecuted()
        {
            // WillCopySettings becomes true only if the selected element had a Group to copy.
            CopyElement = SelectedLogicalElement!.Group;
            WillCopySettings = GetCopyState() == ECopyState.NotNull;
        }

        public bool CanCopySettingsElementViewCommandExecute() => SelectedLogicalElement?.Group is { IsGeneralGroup: false };

        public void OnPasteSettingsElementCommandExecuted()
        {
            // Every selected element that passes the check below receives the copied settings.
            // Others are skipped without notice.
            SelectedLogicalElements!
                .Where(CanPasteSettingsElementCommandExecute)
                .ForEach(item => item.Group!.CopySetting(CopyElement));
        }

        private bool CanPasteSettingsElementCommandExecute(LogicalElement? logicalElement)
        {
            if(CopyElement is not null 
               && logicalElement is not null 
               && logicalElement.Group is not null 
               && !logicalElement.Group.IsGeneralGroup)
            {
                // Settings move only between zones of the same type. For example, a Terminal
                // zone's settings paste only onto other Terminal zones.
                return CopyElement.Type == logicalElement.Group.Type;
            }

            return false;
        }

        public bool CanPasteSettingsElementCommandExecute() => CanPasteSettingsElementCommandExecute(SelectedLogicalElement);
        
        private ECopyState GetCopyState() => CopyElement == null ? ECopyState.IsNull : ECopyState.NotNull;

        #endregion
    }
}
