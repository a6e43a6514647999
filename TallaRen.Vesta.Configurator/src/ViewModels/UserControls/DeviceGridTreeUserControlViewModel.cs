/*
 * View model behind a device grid tree. It exposes every device held by the repository manager,
 * follows the grid selection and implements the add, remove, copy, cut, paste, hide, edit, version
 * and settings commands, each paired with a predicate that decides whether it can run. When the
 * selection changes, the free-address, root-device and panel lists are rebuilt, the counter flags
 * are updated and the computed texts are re-notified. Commands hand their work to the element,
 * copy-paste, device and configuration services and to the repository manager, and most of them
 * read or reset the shared SelectedDevice and SelectedDevices state. The grid layout and the
 * optional-columns flag are saved into window settings and restored from them.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls
{
    /// <summary>
    /// Модель для DeviceGridTreeUserControl
    /// </summary>
    public sealed partial class DeviceGridTreeUserControlViewModel : DeviceViewModel,
        IAddElement,
        IRemoveElement,
        ICopyPasteElement,
        IHideElement,
        IEditElement,
        IGetVersion,
        IShowSettings,
        ISystemDevices
    {
        /// <summary>
        /// Сервис элементов
        /// </summary>
        private readonly IElementService _elementService;

        /// <summary>
        /// Сервис копирования-вставки
        /// </summary>
        private readonly ICopyPasteDeviceService _copyPasteService;

        /// <summary>
        /// Сервис конфигурации
        /// </summary>
        private readonly IConfigurationService _configurationService;

        /// <summary>
        /// Модель для GetVersionWindow.
        /// </summary>
        private readonly GetVersionViewModel _getVersionViewModel;

        /// <summary>
        /// Менеджер репозиториев
        /// </summary>
        private readonly IRepositoryManager _repositoryManager;

        /// <summary>
        /// Сервис устройств
        /// </summary>
        private readonly IDeviceService _deviceService;

        /// <summary>
        /// Настройки окна
        /// </summary>
        private readonly IOptions<WindowSettings> _settings;

        /// <summary>
        /// Refilled from the device's GetFreeAddress only when a non-null device is selected, so it
        /// keeps its previous contents while the selection is empty.
        /// </summary>
        [ObservableProperty] private ObservableCollection<string> freeAddress;
        
        /// <summary>
        /// Rebuilt on every selection change from all devices whose type is a root device.
        /// Multi-input module activation passes it to DeviceHelper.GetAddress.
        /// </summary>
        [ObservableProperty] private ObservableCollection<Device> rootDevices;
        
        /// <summary>
        /// Rebuilt on every selection change from all devices whose type mode is Panel.
        /// </summary>
        [ObservableProperty] private ObservableCollection<Device> panels;
        
        /// <summary>
        /// Refilled in RefreshCollection from DeviceHelper.GetFloors for the general setting.
        /// </summary>
        [ObservableProperty] private ObservableCollection<string> floors;
        
        /// <summary>
        /// Shown only for a selected Vesta detector type. The generated setter calls the change
        /// hook only when the value actually differs, and the hook forces the legend visible.
        /// </summary>
        [ObservableProperty] private bool isVisibleMcDeviceCount;
        
         /// <summary>
         /// Shown for any selected device except those in Zone, Fake or VestaFire2 mode. A real
         /// change also forces the legend visible.
         /// </summary>
         [ObservableProperty] private bool isVisibleDeviceCount;
        
        /// <summary>
        /// When true, IsNeedDevice lets only active devices through the grid filter. A multi-input
        /// module deactivated by double-click is then also taken out of Devices.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HideElementString), nameof(HideElementString), nameof(HideImagePath),
            nameof(HideElementItem), nameof(MenuItems))]
        private bool isHidden;

        /// <inheritdoc />
        public AutoHideGroupService AutoHideGroupService { get; }
        
        /// <inheritdoc />
        public DockLayoutManagerService DockLayoutManagerService { get; }

        /// <inheritdoc />
        public override string Name { get; set; }
        
        /// <summary>
        /// Коллекция всех устройств
        /// </summary>
        public ObservableCollection<Device> Devices => _repositoryManager.AllDevices;

        /// <summary>
        /// Two of the services are stored here and also passed to the base class. The four lists
        /// start empty and are only filled by selection changes and RefreshCollection, so bindings
        /// never see null collections.
        /// </summary>
        public DeviceGridTreeUserControlViewModel(IRepositoryManager repositoryManager, IElementService elementService,
            ICopyPasteDeviceService copyPasteService, IConfigurationService configurationService,
            GetVersionViewModel getVersionViewModel, IDeviceService deviceService, IOptions<WindowSettings> settings)
            : base(repositoryManager, elementService)
        {
            _repositoryManager = repositoryManager;
            _elementService = elementService;
            _copyPasteService = copyPasteService;
            _configurationService = configurationService;
            _getVersionViewModel = getVersionViewModel;
            _deviceService = deviceService;
            _settings = settings;
            freeAddress = [];
            rootDevices = [];
            panels = [];
            floors = [];
            AutoHideGroupService = new AutoHideGroupService();
            DockLayoutManagerService = new DockLayoutManagerService();
            Name = ResManager.Systems;
        }

        /// <summary>
        /// Ширина колонки с описанием выбранного устройства.
        /// </summary>
        protected override int LegendControlDefaultWidth => 400;

        /// <summary>
        /// При изменении видимости счётчика устройств показывает легенду.
        /// </summary>
        partial void OnIsVisibleMcDeviceCountChanged(bool value) => IsLegendVisible = true;

        /// <summary>
        /// При изменении видимости счётчика устройств показывает легенду.
        /// </summary>
        partial void OnIsVisibleDeviceCountChanged(bool value) => IsLegendVisible = true;

        /// <summary>
        /// The free-address list is taken from the incoming value, while the name, the lists, the
        /// counters and the notifications below read the SelectedDevice property.
        /// </summary>
        protected override void OnGridSelectedDeviceChanged(Device value)
        {
            // A null value leaves FreeAddress untouched.
            if (value != null)
            {
                FreeAddress.Clear();
                FreeAddress.AddRange(value.GetFreeAddress());
            }

            // Falls back to the generic device caption when nothing is selected.
            ElementName = SelectedDevice?.Name ?? ResManager.Device;

            // Both lists are cleared and rebuilt from the whole device collection on every call,
            // so additions and removals made since the last selection show up.
            RootDevices.Clear();
            Panels.Clear();

            // ForEach with Add keeps the same collection instances, which lets existing bindings
            // stay attached.
            Devices.Where(item => item.DeviceType.IsRootDevice).ForEach(RootDevices.Add);
            Devices.Where(item => item.DeviceType.Mode == EDeviceMode.Panel).ForEach(Panels.Add);

            // Null-guarded, so clearing the selection hides both counters.
            IsVisibleMcDeviceCount = SelectedDevice != null && SelectedDevice.Type.IsVestaDetector();
            IsVisibleDeviceCount =
                SelectedDevice != null && SelectedDevice.DeviceType.Mode is not (EDeviceMode.Zone or EDeviceMode.Fake
                    or EDeviceMode.VestaFire2);
            // These are computed properties with no backing field. They are re-announced here so
            // the tooltip and the counter texts follow the new selection.
            OnPropertiesChanged(nameof(AddElementToolTip), nameof(PanelProgressText), nameof(DetectorProgressText),
                nameof(IsPanelCounterEnable), nameof(IsDetectorCounterEnable));
        }

        /// <summary>
        ///  Выполняет обновление коллекции
        /// </summary>
        public override void RefreshCollection()
        {
            // Only descriptions that have a parent are shown.
            Descriptions.Clear();
            Descriptions.AddRange(FullDescriptions.Where(item => item.Parent != null));

            Floors.Clear();
            // Floors depend on GeneralSetting, so they are recalculated on each refresh.
            Floors.AddRange(DeviceHelper.GetFloors(GeneralSetting));

            // The multi-selection is dropped first. SelectedDevice then becomes the first light
            // element of Entity that is a Device still present in Devices, or null if there is
            // none.
            SelectedDevices.Clear();
            SelectedDevice = Entity.GetLightElements().FirstOrDefault(item => item is Device dev
                                                                              && Devices.Contains(dev)) as Device;
        }

        /// <inheritdoc />
        internal override void ClearGridsSelection()
        {
            // Clears both the multi-selection and the single selection.
            SelectedDevices.Clear();
            SelectedDevice = null;
        }

        /// <summary>
        /// Номер панели с единицей в начале
        /// </summary>
        public string PanelProgressText
        {
            get
            {
                // Uses the parent panel's address. If there is no parent panel and the device is
                // itself a panel, its own address is used; otherwise the result is empty. For
                // example, a device under the panel at address "3" yields "3".
                var str = SelectedDevice?.ParentPanel?.AddressString ??
                          (SelectedDevice?.DeviceType.Mode == EDeviceMode.Panel
                              ? SelectedDevice.AddressString
                              : string.Empty);
                // An empty or null string is returned as is, without the "№" prefix. Otherwise "3"
                // becomes "№3".
                return string.IsNullOrEmpty(str) ? str : $"№{str}";
            }
        }
        
        /// <summary>
        /// Операция будет доступна если есть дочерние элементы
        /// </summary>
        public bool IsPanelCounterEnable => (SelectedDevice?.ChildrenCount ?? 0) != 0;

        /// <summary>
        /// Номер детектора с единицей в начале
        /// </summary>
        public string DetectorProgressText =>
            SelectedDevice?.Type == EDeviceType.VestaDetector
                ? $"№{SelectedDevice.AddressString}"
                : SelectedDevice?.Type.IsVestaDetector() == true
                    ? $"№{SelectedDevice?.Parent.AddressString}"
                    : string.Empty;
        
        /// <summary>
        /// Операция будет доступна если есть дочерние элементы
        /// </summary>
        public bool IsDetectorCounterEnable => (SelectedDevice?.DetectorChildrenCount ?? 0) != 0;

        /// <inheritdoc />
        public override void SaveLayout(WindowSettings settings)
        {
            // Stores the serialized grid layout from GridUpdateService and whether the optional
            // columns are shown.
            settings.DeviceGridLayout = GridUpdateService.SaveLayout();
            settings.DevicesOptionalColumnsShown = IsShown;
        }

        /// <inheritdoc />
        protected override void WindowLoaded()
        {
            // With no saved layout this returns early, so IsShown keeps its current value and is
            // not read from settings.
            if (string.IsNullOrEmpty(_settings.Value.DeviceGridLayout))
                return;

            // The layout is restored before IsShown is applied.
            GridUpdateService.RestoreLayout(_settings.Value.DeviceGridLayout);
            IsShown = _settings.Value.DevicesOptionalColumnsShown;
        }

        /// <inheritdoc />
        internal override UserControl RestoreSettingsControl(WindowSettings settings)
        {
            // Clears the saved layout both in the passed settings and in the injected options
            // value, and sets the columns flag to false in both places and on IsShown.
            // WindowLoaded will then skip restoration.
            settings.DeviceGridLayout = _settings.Value.DeviceGridLayout = string.Empty;
            settings.DevicesOptionalColumnsShown = _settings.Value.DevicesOptionalColumnsShown = IsShown = false;

            // A new control is built with this same view model as its data context.
            return new DeviceGridTreeUserControl { DataContext = this };
        }

        /// <summary>
        /// Показать настройки.
        /// </summary>
        public void OnShowSettings()
        {
            // Docks the auto-hide group returned by AutoHideGroupService through the dock layout
            // manager.
            DockLayoutManagerService.Dock(AutoHideGroupService.GetAutoHideGroup());
        }

        /// <inheritdoc />
        public bool CanShowSettings() => SelectedDevice is not null
                                         && !SelectedDevice.Type.IsFakeDevice()
                                         && SelectedDevice.Type is not EDeviceType.VestaDetector;

        /// <summary>
        /// Открыть окно с информацией по устройству.
        /// </summary>
        public void GetDeviceTypeReport()
        {
            // Delegates entirely to the device service.
            _deviceService.GetDeviceTypeReport();
        }
        
         /// <summary>
        /// Команда открытыть окно по двойному нажатию
        /// </summary>
        /// <param name="e">Событие</param>
        [RelayCommand]
        private async Task RowDoubleClick(RoutedEventArgs e)
        {
            // With no selection the event is left unhandled.
            if (SelectedDevice == null)
                return;

            // The action depends on the focused grid column. Any other column only marks the event
            // handled.
            switch (GridUpdateService.GetFocusedColumn()?.FieldName)
            {
                // In the Name column there are three outcomes: a fake device opens the editor, a
                // multi-input module toggles its Active state, and any other device opens the add
                // dialog.
                case nameof(Device.Name):
                    // Fake devices are edited through the command rather than through the add
                    // dialog.
                    if (SelectedDevice.Type.IsFakeDevice() && CanEditElementCommandExecute())
                    {
                        EditElementCommand.Execute(null);
                        break;
                    }

                    // Multi-input modules outside VestaStorage mode are switched on and off here
                    // instead of being edited.
                    if (SelectedDevice.Type.IsMultiInputModule() &&
                        SelectedDevice.DeviceType.Mode != EDeviceMode.VestaStorage)
                    {
                        // Activation is refused while the parent panel's ChildrenBusyAddressCount
                        // is below 1. ParentPanel is dereferenced without a null check, so it must
                        // exist.
                        if (!SelectedDevice.Active &&
                            SelectedDevice.ParentPanel!.ChildrenBusyAddressCount < 1)
                            return;

                        // An active module cannot be switched off while the sibling of its next
                        // type is active, so modules are turned off from the end of the chain
                        // backwards. Single needs exactly one sibling of that type and throws
                        // otherwise.
                        if (SelectedDevice.Active
                            && SelectedDevice.Type.GetNextDevice().HasValue
                            && SelectedDevice.Parent.Children.Single(item =>
                                    item.Type == SelectedDevice.Type.GetNextDevice()!.Value)
                                .Active)
                            return;

                        // An inactive module cannot be switched on while the sibling of its
                        // previous type is inactive, so modules are turned on in chain order.
                        if (!SelectedDevice.Active
                            && SelectedDevice.Type.GetPreviousDevice().HasValue
                            && !SelectedDevice.Parent.Children.Single(item =>
                                    item.Type == SelectedDevice.Type.GetPreviousDevice()!.Value)
                                .Active)
                            return;

                        // An address is assigned before activation and is computed from the
                        // parent, the root devices and the device type.
                        if (!SelectedDevice.Active)
                            SelectedDevice.Address = DeviceHelper.GetAddress(SelectedDevice.Parent, RootDevices,
                                SelectedDevice.DeviceType);

                        // After the toggle, a deactivated module releases its address. In hidden
                        // mode it also leaves Devices, and it is removed from its zone.
                        SelectedDevice.Active = !SelectedDevice.Active;
                        if (!SelectedDevice.Active)
                        {
                            SelectedDevice.Address = null;
                            if (IsHidden)
                                Devices.Remove(SelectedDevice);
                            _repositoryManager.RemoveDeviceInZone(SelectedDevice);
                        }

                        // Raised by hand so that bindings on the selected device re-read its
                        // changed Active state and address.
                        OnPropertyChanged(nameof(SelectedDevice));
                        break;
                    }

                    // Every other device in the Name column opens the add dialog, but only when
                    // adding is currently allowed.
                    if (!CanAddElementViewCommandExecute())
                        break;

                    await OnShowAddElementCommandExecuted();

                    break;
                // The serial editor opens only for editable devices whose type is not edited
                // through device configuration.
                case nameof(Device.SerialNumber):
                    if (!CanEditElementCommandExecute()
                        || SelectedDevice.Type.IsEditDeviceConfig())
                        break;

                    // Opens the device editor limited to the serial-number part.
                    await _deviceService.EditDeviceSettings(EEditFormShow.Serial, SelectedDevice);

                    break;
                // && binds tighter than ||. The editor therefore opens either for an editable,
                // non-config device whose serial number is not editable, or for any device whose
                // type has read-only children.
                case nameof(Device.TextForLoading):
                    if (CanEditElementCommandExecute() &&
                        !SelectedDevice.Type.IsEditDeviceConfig() &&
                        !SelectedDevice.DeviceType.IsSerialNumberEditable ||
                        SelectedDevice.DeviceType.IsChildrenReadOnly)
                    {
                        // The text is marked unique before the editor opens, so the edited value
                        // belongs to this device.
                        SelectedDevice.IsUniqTextForLoading = true;
                        await _deviceService.EditDeviceSettings(EEditFormShow.TextForLoading, SelectedDevice);
                    }

                    break;
            }

            // Reached by every column branch after it finishes, including the ones that do
            // nothing.
            e.Handled = true;
        }

        /// <summary>
        /// Получить корневой элемент.
        /// </summary>
        /// <returns>Корневой элемент.</returns>
        private Device GetRootElement()
        {
            // Returns null with no selection and the selection itself for a root device. A device
            // without children gives its parent panel, which may be null. A device with children
            // gives itself, so a detector with sensors is returned, while a lone sensor gives its
            // panel.
            if (SelectedDevice is null)
                return null;

            if (SelectedDevice.DeviceType.IsRootDevice)
                return SelectedDevice;

            if (!SelectedDevice.HasChildren)
                return SelectedDevice.ParentPanel;

            return SelectedDevice;
        }

        /// <summary>
        /// Команда показа окна добавления элемента.
        /// </summary>
        public async Task OnShowAddElementCommandExecuted()
        {
            // в addElement передаём элемент к которому будем добавлять новые устройства
            var actualDevice = GetRootElement() ?? SelectedDevice;

            // AddDevice reports whether the dialog produced changes. On false nothing below runs.
            if (await _elementService.AddDevice(actualDevice))
            {
                // The special cleanup below applies only when the target is a PwM or PwM_4A device
                // in VestaStorage mode.
                var isPowerModule = actualDevice?.DeviceType.Mode == EDeviceMode.VestaStorage &&
                                    actualDevice.Type is EDeviceType.PwM or EDeviceType.PwM_4A;
                if (isPowerModule)
                {
                    // Iterates over a copy because items are removed from Children during the
                    // loop. Children left without an address are dropped from the parent and from
                    // the repository.
                    actualDevice?.Children.ToList().ForEach(item =>
                    {
                        if (!item.Address.HasValue)
                        {
                            actualDevice.Children.Remove(item);
                            _repositoryManager.RemoveDevices(new List<Device> { item });
                            return;
                        }

                        // Children that already have a non-empty ElementGuid are kept as they are.
                        // New ones get the general setting and are registered in the repository.
                        if (item.ElementGuid != Guid.Empty)
                            return;
                        item.Setting = _repositoryManager.GeneralSetting;

                        _repositoryManager.AddDevice(item);
                    });
                    // Recomputes the address string of the first child. First throws if the
                    // cleanup left no children.
                    actualDevice.Children.First().ChangeAddressString();
                }

                try
                {
                    // Registers the devices created by the dialog. A failure anywhere in this
                    // block is only logged, so the selection may be left partly updated.
                    _repositoryManager.AddNewDevices(_elementService.Devices);
                    SelectedDevices.Clear();
                    // When the target was null or in Panel, Zone, Fake or VestaFire2 mode, the
                    // first created device is selected; otherwise the target stays selected. The
                    // multi-selection is then reset to that single device.
                    SelectedDevice = actualDevice is null || actualDevice.DeviceType.Mode is EDeviceMode.Panel
                        or EDeviceMode.Zone or EDeviceMode.Fake or EDeviceMode.VestaFire2
                        ? _elementService.Devices.First()
                        : actualDevice;
                    SelectedDevices.Add(SelectedDevice);
                    // Validates every created device and then the target.
                    _elementService.Devices.ForEach(device => { device.Validate(); });
                    actualDevice?.Validate();
                }
                catch (Exception e)
                {
                    // Only the exception message is logged; the stack trace is not kept.
                    App.Logger.Error(e.Message);
                }
            }
        }

        /// <summary>
        /// Позволяет ли команда добавления объекта быть выполненной
        /// </summary>
        public bool CanAddElementViewCommandExecute()
            => SelectedDevice is null || SelectedDevice.DeviceType.Mode is EDeviceMode.Zone or EDeviceMode.Fake
                or EDeviceMode.VestaFire2
                ? Devices.Count(item => item.DeviceType.IsRootDevice) < 127
                : SelectedDevices.Count <= 1 && GetRootElement() is not null && CanAddChildren();

        /// <summary>
        /// Можем ли добавить дочерние элементы.
        /// </summary>
        /// <returns>Bool-значение, показывающее, можем ли.</returns>
        private bool CanAddChildren()
        {
            // Must only be called with a selected device. For a panel it compares busy addresses
            // with the type limit, so with MaxChildrenDevice 10, nine busy addresses allow another
            // child and ten do not.
            if (SelectedDevice.DeviceType.Mode is EDeviceMode.Panel)
                return SelectedDevice.BusyAddressCount < SelectedDevice.DeviceType.MaxChildrenDevice;

            // The panel must have a free address, and a detector or storage must also have room
            // for another child; detector children are checked against their detector's limit.
            // A root device with no panel (an IC-MB) takes no children here.
            return SelectedDevice.ParentPanel?.BusyAddressCount < SelectedDevice.ParentPanel?.DeviceType.MaxChildrenDevice
                   && (SelectedDevice.Type is EDeviceType.VestaDetector or EDeviceType.VestaStorage
                       ? SelectedDevice.Children.Count < SelectedDevice.DeviceType.MaxChildrenDevice
                       : !SelectedDevice.Type.IsVestaDetectorChild() ||
                         SelectedDevice.Parent.BusyAddressCount < SelectedDevice.Parent.DeviceType.MaxChildrenDevice);
        }

        /// <inheritdoc />
        public override string AddElementToolTip => CanAddElementViewCommandExecute()
            ? ResManager.AddDevice
            : ResManager.NoMoreDevicesCanBeAdded;

        /// <summary>
        /// Команда удаления объекта
        /// </summary>
        public void OnShowRemoveElementCommandExecuted()
        {
            // If the user declines the confirmation, nothing is changed.
            if (!_elementService.AskConfirmForRemoveElement(ResManager.AreYouSureDeleteDevice))
            {
                return;
            }

            // The removal runs inside UpdateData, so the grid applies it as one batch.
            GridUpdateService.UpdateData(() =>
            {
                try
                {
                    // Given the devices about to be removed, the grid selection is moved one
                    // element back before they go.
                    GridUpdateService.MoveSelectionOneElementBack(SelectedDevices.ToList());
                    // Logs each removed device by name and serial number, joined with commas.
                    App.Logger.Info($"Remove devices " + string.Join(", ", SelectedDevices
                        .Select(item => item.Name + " " + item.SerialNumber)));
                    // A snapshot list is passed because SelectedDevices is cleared right after.
                    _repositoryManager.RemoveDevices(SelectedDevices.ToList());
                    SelectedDevices.Clear();
                    // Whatever SelectedDevice is after the move becomes the only selected item.
                    if (SelectedDevice is not null)
                        SelectedDevices.Add(SelectedDevice);
                    // Removing root devices can bring the count back under the add limit, so the
                    // add command's availability is re-checked.
                    AddElementCommand.NotifyCanExecuteChanged();
                }
                catch (Exception e)
                {
                    // Errors are logged by message and the grid update continues.
                    App.Logger.Error(e.Message);
                }
            });
        }

        /// <inheritdoc />
        public string RemoveString => ResManager.Remove;

        /// <summary>
        /// Позволяет ли команда удаления объекта быть выполненной
        /// </summary>
        public bool CanRemoveElementViewCommandExecute()
            => SelectedDevice is not null
               && !(SelectedDevice.DeviceType.Mode == EDeviceMode.VestaStorage &&
                    SelectedDevice.Parent?.DeviceType.Mode == EDeviceMode.VestaStorage)
               && !SelectedDevice.Type.IsMultiInputModule();

        /// <inheritdoc />
        public override string RemoveElementToolTip => ResManager.RemoveDevice;

        /// <summary>
        /// Команда копирования объекта
        /// </summary>
        public void OnCopyElementCommandExecuted()
        {
            // With a single selection and an empty multi-selection, the device is wrapped in a new
            // collection. Otherwise the live SelectedDevices collection itself is handed over.
            var selectedDevices = SelectedDevice is not null && !SelectedDevices.Any()
                ? new Collection<Device> { SelectedDevice }
                : SelectedDevices;

            // The copy-paste service keeps the buffer, and CopyDevices is what the paste checks
            // read later.
            _copyPasteService.OnCopyDevice(selectedDevices);

            // Copy and cut are exclusive: copying clears the cut flag.
            WillCut = false;
            WillCopy = true;
            // A filled buffer changes whether cancel and paste are available.
            CancelCopyingElementCommand.NotifyCanExecuteChanged();
            PasteElementCommand.NotifyCanExecuteChanged();
        }


        /// <summary>
        /// Позволяет ли команда копирования объекта быть выполненной
        /// </summary>
        public bool CanCopyElementViewCommandExecute()
            => SelectedDevice is not null || SelectedDevices.Any();

        /// <inheritdoc />
        public bool CopyElementVisible => true;

        /// <summary>
        /// Команда вырезания объекта
        /// </summary>
        public void OnCutElementCommandExecuted()
        {
            // Chooses which devices to cut the same way copying does.
            var selectedDevices = SelectedDevice is not null && !SelectedDevices.Any()
                ? new Collection<Device> { SelectedDevice }
                : SelectedDevices;

            // Cutting fills the same buffer. Devices marked IsCut are then left out of the
            // capacity counts in the paste checks.
            _copyPasteService.OnCutDevice(selectedDevices);
            // Cutting clears the copy flag, keeping the two modes exclusive.
            WillCopy = false;
            WillCut = true;
            // Refreshes cancel and paste availability for the new buffer.
            CancelCopyingElementCommand.NotifyCanExecuteChanged();
            PasteElementCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Позволяет ли команда вырезания объекта быть выполненной
        /// </summary>
        public bool CanCutElementViewCommandExecute()
            => SelectedDevices.Any() switch
            {
                true => !SelectedDevices.Any(item => item.DeviceType.IsRootDevice),
                _ => SelectedDevice is not null && !SelectedDevice.DeviceType.IsRootDevice
            };

        /// <inheritdoc />
        public bool CutElementVisible => true;

        /// <summary>
        /// Команда отмены копирования объекта
        /// </summary>
        public void OnCancelCopyingElementCommandExecuted()
        {
            // Empties the buffer, so the cancel and paste checks report false afterwards.
            _copyPasteService.OnCancelCopying();
            WillCopy = false;
            WillCut = false;
            // Only paste is re-notified here.
            PasteElementCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Позволяет ли команда  отмены копирования объекта быть выполненной
        /// </summary>
        public bool CanCancelCopyingElementCommandExecute()
            => _copyPasteService.CopyDevices.Any();

        /// <inheritdoc />
        public bool CancelElementVisible => true;

        /// <summary>
        /// Команда вставки объекта
        /// </summary>
        public void OnPasteElementCommandExecuted()
        {
            // Pastes the whole buffer under the selected device inside one grid update, passing
            // the repository manager to the service.
            GridUpdateService.UpdateData(() =>
                _copyPasteService.OnPasteDevice(SelectedDevice, _copyPasteService.CopyDevices, _repositoryManager));
            // Only the cut flag is cleared after pasting; WillCopy stays set.
            WillCut = false;
        }

        /// <summary>
        /// Позволяет ли команда вставки объекта быть выполненной
        /// </summary>
        public bool CanPasteElementViewCommandExecute()
        {
            // Pasting needs a non-empty buffer and a target device.
            if (!_copyPasteService.CopyDevices.Any() || SelectedDevice == null)
                return false;

            // If the buffer holds root devices, only the root total is checked. For example, 60
            // non-cut roots plus 4 buffered roots gives 64 and is allowed, while 5 buffered roots
            // gives 65 and is refused.
            var rootInBuffer = _copyPasteService.CopyDevices.Count(item => item.DeviceType.IsRootDevice);
            if (rootInBuffer != 0)
            {
                return Devices.Count(item => item.DeviceType.IsRootDevice && !item.IsCut) + rootInBuffer <= 64;
            }

            // Counts the active address-taking children the paste will add under the target panel.
            var actualCount = 0;

            // Picks buffered items that have a parent and are either multi-input modules or
            // children of one. For a module, the active children of its parent are counted; for
            // any other item, its own active children are counted.
            var cmMultiInputDevices = _copyPasteService.CopyDevices
                .Where(item => item.Parent is not null
                               && (item.Type.IsMultiInputModule() || item.Parent.Type.IsMultiInputModule())).ToList();
            if (cmMultiInputDevices.Any())
            {
                actualCount += cmMultiInputDevices
                    .Select(item => item.Type.IsMultiInputModule() ? item.Parent : item)
                    .SelectMany(item => item.Children).Count(item => item.Active);
            }

            // For buffered power items, a PwM or PwM_4A counts its own active children and any
            // other power supply counts its parent's active children.
            var cmPowerSupplies = _copyPasteService.CopyDevices.Where(item =>
                    item.Type.IsPowerSupply() || item.Type is EDeviceType.PwM or EDeviceType.PwM_4A).ToList();
            if (cmPowerSupplies.Any())
            {
                var powers = cmPowerSupplies.Select(item =>
                    item.Type is EDeviceType.PwM or EDeviceType.PwM_4A ? item : item.Parent);
                actualCount += powers.SelectMany(item => item.Children).Count(item => item.Active);
            }

            // Buffered detector children whose parents are all in the buffer too are counted one
            // each. Otherwise the target must be a Vesta detector type or the paste is refused.
            var cmVestaDetectorChild = _copyPasteService.CopyDevices.Where(item => item.Type.IsVestaDetectorChild()).ToList();
            if (cmVestaDetectorChild.Any())
            {
                if (cmVestaDetectorChild.Select(item => item.Parent).All(cmDevice =>
                        _copyPasteService.CopyDevices.Contains(cmDevice)))
                {
                    actualCount += cmVestaDetectorChild.Count;
                }
                else if (SelectedDevice.Type.IsVestaDetector())
                {
                    // The limit check uses the target's own children for a VestaDetector and the
                    // parent's children for other detector types, and adds the whole buffer size.
                    // For example, with a limit of 8, five non-cut children plus three buffered
                    // items pass, but four buffered items fail.
                    var maxCount = SelectedDevice.Type == EDeviceType.VestaDetector
                        ? SelectedDevice.Children.Count(item => !item.IsCut) + _copyPasteService.CopyDevices.Count
                        : SelectedDevice.Parent.Children.Count(item => !item.IsCut) +
                          _copyPasteService.CopyDevices.Count;
                    var maxChildren = SelectedDevice.Type == EDeviceType.VestaDetector
                        ? SelectedDevice.DeviceType.MaxChildrenDevice
                        : SelectedDevice.Parent.DeviceType.MaxChildrenDevice;
                    if (maxCount > maxChildren)
                        return false;
                }
                else
                    return false;
            }

            // Every other buffered item counts as one more child.
            actualCount += _copyPasteService.CopyDevices.Count(item =>
            {
                return !item.Type.IsMultiInputModule() && !item.Type.IsPowerSupply() && !item.Type.IsVestaDetectorChild();
            });

            // Capacity is measured against the target's parent panel, or against the target itself
            // when it has no parent panel.
            var panel = SelectedDevice.ParentPanel ?? SelectedDevice;
            
            // Expand walks the panel's whole subtree. Active, addressed, non-cut descendants whose
            // type differs from the panel's are added to actualCount, and the sum must not exceed
            // the panel limit. For example, 240 existing plus 10 pasted is allowed at a limit of
            // 250.
            return EnumerableEx.Return(panel).Expand(item => item.Children)
                       .Where(item => item.DeviceType != panel.DeviceType
                                      && item is { Address: not null, IsCut: false })
                       .Count(item => item.Active) + actualCount <=
                   panel.DeviceType.MaxChildrenDevice;
        }

        /// <inheritdoc />
        public bool PasteElementVisible => true;

        /// <inheritdoc />
        public string HideString => IsHidden
            ? ResManager.ShowDevice
            : ResManager.HideDevice;

        /// <summary>
        /// Команда скрытия объекта
        /// </summary>
        public void OnHideElementCommandExecuted()
        {
            // Toggling the flag alone does not refilter, so RefreshData makes the grid re-run
            // IsNeedDevice.
            IsHidden = !IsHidden;
            GridUpdateService.RefreshData();
            OnPropertiesChanged(nameof(HideElementString), nameof(HideImagePath), nameof(HideElementItem),
                nameof(MenuItems));
        }

        /// <inheritdoc />
        public override bool IsNeedDevice(Device device) => !IsHidden || device.Active;

        /// <summary>
        /// Команда для показа окна редактирования объекта
        /// </summary>
        public async Task OnShowEditElementCommandExecuted()
        {
            // SelectedDevice is dereferenced without a null check here. Types edited through
            // device configuration reopen the add dialog; all others get the full settings editor.
            if (SelectedDevice.Type.IsEditDeviceConfig())
                await OnShowAddElementCommandExecuted();
            else
                await _deviceService.EditDeviceSettings(EEditFormShow.All, SelectedDevice);

            // After editing, the device is validated and the selection moves to its root element,
            // so a lone sensor leaves its panel selected.
            SelectedDevice?.Validate();
            SelectedDevice = GetRootElement();
        }

        /// <summary>
        /// Позволяет ли команда редактирования объекта быть выполненной
        /// </summary>
        public bool CanEditElementCommandExecute() =>
            SelectedDevice is { Active: true, Type: not(EDeviceType.IQUWKa
                or EDeviceType.Sk002 or EDeviceType.VestaFire2) } &&
            !SelectedDevice.DeviceType.IsChildrenReadOnly;

        /// <summary>
        /// Получить версию.
        /// </summary>
        public Task GetVersion()
        {
            // Delegates to the configuration service and passes it the shared GetVersionViewModel
            // instance.
            return _configurationService.GetVersion(_getVersionViewModel);
        }

        /// <summary>
        /// Позволяет ли команда получения версии объекта быть выполненной
        /// </summary>
        public bool CanGetVersion() => SelectedDevice?.DeviceType.IsRootDevice ?? false;
    }
}
