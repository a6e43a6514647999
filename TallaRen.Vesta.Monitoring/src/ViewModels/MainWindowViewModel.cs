using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.VestaSdk.Elements;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;

using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Avalonia.Threading;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Zenlavo.AvaloniaUI.Controls.TreeList;
using EMessageType = TallaRen.Vesta.VestaSdk.Messages.EMessageType;

namespace TallaRen.Vesta.Monitoring.ViewModels
{
    internal sealed partial class MainWindowViewModel : ViewModelBase
    {
        internal static int Index;

        #region Свойства

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConnectCommand))]
        private string comPort;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConnectCommand))]
        private string ip;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConnectCommand))]
        private int port;

        [ObservableProperty]
        private int address;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ConnectCommand)), NotifyPropertyChangedFor(nameof(RSConnectVisible))]
        private EConnect eConnect;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(CheckDuplicateCommand)),
            NotifyCanExecuteChangedFor(nameof(ExpandAllNodesCommand)),
            NotifyCanExecuteChangedFor(nameof(CollapseAllNodesCommand)),
            NotifyCanExecuteChangedFor(nameof(ImportFilterCommand)),
            NotifyCanExecuteChangedFor(nameof(OpenAutoRequestOptionsCommand)),
            NotifyCanExecuteChangedFor(nameof(SaveDeviceStatesReportCommand))]
        private bool isConnect;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(CanAutoOn)), NotifyPropertyChangedFor(nameof(CanAutoOff)),
            NotifyCanExecuteChangedFor(nameof(AutoOnCommand)),
            NotifyCanExecuteChangedFor(nameof(AutoOffCommand)),
            NotifyPropertyChangedFor(nameof(CanBlock)),
            NotifyPropertyChangedFor(nameof(CanUnblock)),
            NotifyCanExecuteChangedFor(nameof(BlockCommand)),
            NotifyCanExecuteChangedFor(nameof(UnblockCommand)),
            NotifyPropertyChangedFor(nameof(CanReset)),
            NotifyCanExecuteChangedFor(nameof(ResetCommand)),
            NotifyPropertyChangedFor(nameof(CanDelayedStart)),
            NotifyCanExecuteChangedFor(nameof(DelayedStartCommand)),
            NotifyPropertyChangedFor(nameof(CanSuspendLaunch)),
            NotifyCanExecuteChangedFor(nameof(SuspendLaunchCommand)),
            NotifyPropertyChangedFor(nameof(CanStartWithoutDelay)),
            NotifyCanExecuteChangedFor(nameof(StartWithoutDelayCommand)),
            NotifyPropertyChangedFor(nameof(CanDisableNotification)),
            NotifyCanExecuteChangedFor(nameof(DisableNotificationCommand)),
            NotifyPropertyChangedFor(nameof(CanSetTime)),
            NotifyCanExecuteChangedFor(nameof(SetTimeCommand)),
            NotifyPropertyChangedFor(nameof(CanGetVersion)),
            NotifyCanExecuteChangedFor(nameof(GetVersionCommand)),
            NotifyPropertyChangedFor(nameof(CanStartFireZone)),
            NotifyCanExecuteChangedFor(nameof(StartFireZoneCommand)),
            NotifyPropertyChangedFor(nameof(CanGetAnalogSignal)),
            NotifyCanExecuteChangedFor(nameof(GetAnalogSignalCommand)),
            NotifyPropertyChangedFor(nameof(VisibleUpdateNameButton)),
            NotifyCanExecuteChangedFor(nameof(UpdateNameConfigurationCommand)),
            NotifyPropertyChangedFor(nameof(VisibleTurnButton)),
            NotifyCanExecuteChangedFor(nameof(TurnOnCommand)),
            NotifyCanExecuteChangedFor(nameof(TurnOffCommand)),
            NotifyCanExecuteChangedFor(nameof(CollectEventsCommand))]
        private VestaElement? selectedElement;

        private readonly DispatcherTimer timer;

        // Буфер для событий
        private readonly ConcurrentQueue<(EEventType, VestaSdk.Event.Event)> eventBuffer = new();
        // Буфер для сообщений (в архиве события... как сообщения)
        private readonly ConcurrentQueue<(EMessageType, Message)> messageBuffer = new();
        // Буфер для сообщений из файла csv (импорт)
        private readonly ConcurrentQueue<(EMessageType, Message)> archiveBuffer = new();

        /// <summary>
        /// Upper limit on the number of buffered items taken in one pass.
        /// </summary>
        private const int MaxBatchSize = 1000; // Максимальный размер пакета

        // Для стриминга
        private CancellationTokenSource? streamCts;
        private Task? eventReaderTask;
        private Task? messageReaderTask;
        private Task? flushTask;

        [ObservableProperty]
        private ThemeVariant selectedThemeVariant;

        [ObservableProperty]
        private string monitoringStatusText;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(CanCollectLogs)),
            NotifyCanExecuteChangedFor(nameof(ExpandAllNodesCommand)),
            NotifyCanExecuteChangedFor(nameof(CollapseAllNodesCommand)),
            NotifyCanExecuteChangedFor(nameof(CollectLogsCommand)),
            NotifyCanExecuteChangedFor(nameof(CollectEventsCommand)),
            NotifyCanExecuteChangedFor(nameof(CollectDeviceTypeCommand)),
            NotifyCanExecuteChangedFor(nameof(UpdateNameConfigurationCommand)),
            NotifyCanExecuteChangedFor(nameof(SaveDeviceStatesReportCommand))]
        private EMonitoringState state = EMonitoringState.UnInit;

        [ObservableProperty]
        private uint flags;

        private int number = 0, archiveNumber = 0;
        private readonly CollectEventViewModel collectEvent = new CollectEventViewModel();
        private readonly Dictionary<string, VestaElement> elementsDictionary;
        /// <summary>
        /// Keyed by loop number, this lists the property names that hold device addresses, for
        /// panels that store addresses in several places.
        /// </summary>
        private readonly Dictionary<int, List<string>> manyPanelsOneAddress = [];
        #endregion

        #region Свойства класса

        [ObservableProperty]
        private List<ThemeVariantInfo> themeVariants;

        [ObservableProperty]
        private ObservableCollection<string>? comPorts;

        [ObservableProperty]
        private SilentObservableCollection<VestaElement>? elements;

        [ObservableProperty]
        private ObservableCollection<VestaElement>? selectedElements;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ImportFilterCommand))]
        private SolidColorBrush monitoringStatus;

        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(UnselectCommand))]
        private Models.Event? selectedEvent;

        [ObservableProperty]
        private Models.Event? selectedArchiveEvent;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(AlarmCountFill))]
        private int alarmCount;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(LaunchCountFill))]
        private int launchCount;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(DefectCountFill))]
        private int defectCount;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(DisableCountFill))]
        private int disableCount;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(AutoOffCountFill))]
        private int autoOffCount;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(SuspendCountFill))]
        private int suspendLaunchCount;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(HideGlyph))]
        private bool hideVisible = false;

#if ALTERNATE_VERSION // another version of these fields; MainWindowViewModel.DisplaySettings.cs holds the built ones
        [ObservableProperty, NotifyPropertyChangedFor(nameof(HideElementGlyph)),
            NotifyPropertyChangedFor(nameof(HideElementContent))]
        private bool hideElement = false;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(UpdateNameText)),
            NotifyPropertyChangedFor(nameof(UpdateGlyph))]
        private bool isUpdateName = false;

        [ObservableProperty]
        private bool isCollectLogs = false;

        [ObservableProperty]
        private bool showError;

        [ObservableProperty]
        private bool showWarning;

        [ObservableProperty]
        private bool showInfo;

        [ObservableProperty]
        private bool showCommand;
#endif

        private bool getElementsNamesOnConnection = false;
        private bool getElementsTypesOnConnection = false;

#if ALTERNATE_VERSION // another version of these fields; MainWindowViewModel.DisplaySettings.cs holds the built ones
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(CollectEventsCommand)), NotifyPropertyChangedFor(nameof(CollectEventContent)),
            NotifyPropertyChangedFor(nameof(CollectEventsGlyph))]
        private bool isCollectEvent = false;

        [ObservableProperty, NotifyPropertyChangedFor(nameof(VisibleCollectDeviceType)), NotifyCanExecuteChangedFor(nameof(CollectDeviceTypeCommand))]
        private bool isCollectDeviceType = false;
#endif

        #endregion

#if ALTERNATE_VERSION // the rest of this file is another version of the view model (VestaConnection, AppSettings); the built one is in the other MainWindowViewModel.*.cs files
        #region Команды

        [RelayCommand(CanExecute = nameof(CanConnect))]
        private void Connect()
        {
            if (IsConnect)
                return;

            // Если получение адресов установлено вручную, то не будет выполняться команда получения от устройств адресов, на начальном этапе подключения
            if (VestaSettings.GetSettings().IdentifyingAddress == EIdentifyingAddress.ManualSetting || VestaSettings.GetSettings().ObtainingName == EObtainingName.ManualSetting)
                Start(EStart.GetCompleteList);
            else
                Task.Run(() => DoingRequest());
        }

        [RelayCommand(CanExecute = nameof(CanDisconnect))]
        private void Disconnect()
        {
            if (!IsConnect)
                return;

            // IsConnect is cleared first. The Disconnected branch in OnStateChanged needs
            // IsConnect to be true, so OnDisconnect is not called a second time from there.
            IsConnect = false;
            OnStateChanged(
                (int)EMonitoringState.UnInit,
                (int)EConnectionState.Disconnected);
        }

        [RelayCommand()]
        private void Hide()
        {
            // The toggle only happens when HideElement differs from the current IsHide. A repeated call
            // with the same state does nothing.
            if (SelectedElement == null || HideElement == SelectedElement.IsHide)
                return;

            SelectedElement.IsHide = !SelectedElement.IsHide;
            SelectedElement.IsChangeHide = HideElement ? EChangeHide.Hide : EChangeHide.ShowAndUpdate;
        }

        /// <summary>
        /// Скрыть или сделать видимыми элементы
        /// </summary>
        [RelayCommand()]
        private void OnHideVisible()
        {
            var element = SelectedElement;
            // Nothing changes when HideVisible already equals the element's IsHide.
            if (element == null || HideVisible == element.IsHide)
                return;

            element.IsHide = !element.IsHide;
            if (element is LoopElement loop)
            {
                loop.IsChangeHide = EChangeHide.Hide;
                if (element.IsHide)
                {
                    foreach (var item in Elements)
                    {
                        switch (item)
                        {
                            // Hiding a loop cascades to every line and device directly under it.
                            // Children already hidden are skipped, so their change mark is not
                            // overwritten.
                            case VestaElement pult when (pult is LineElement || pult is DeviceElement) && pult.Parent == element:
                                // Если ничего менять не нужно, то даже не проверять
                                if (pult.IsHide)
                                    continue;
                                pult.IsHide = true;
                                pult.IsChangeHide = EChangeHide.Hide;
                                break;
                            // Network devices under the loop are hidden through their panel flag,
                            // so their own IsHide stays as it was.
                            case NetDeviceElement netDevice when netDevice.Parent == element:
                                // Если ничего менять не нужно, то даже не проверять
                                if (netDevice.IsHidePanel)
                                    continue;
                                netDevice.IsHidePanel = true;
                                netDevice.IsChangeHide = EChangeHide.Hide;
                                break;
                        }
                    }
                }
                else
                {
                    foreach (var item in Elements)
                    {
                        switch (item)
                        {
                            // When a loop is shown again, only devices not hidden by their own
                            // panel or line flag come back. Lines are left untouched.
                            case DeviceElement pult when pult.Parent == element && !pult.HidePanel && !pult.HideLine:
                                pult.IsHide = false;
                                pult.IsChangeHide = EChangeHide.ShowAndUpdate;
                                break;
                            case NetDeviceElement netDevice when netDevice.Parent == element && !netDevice.IsHidePanel && !netDevice.IsHideLine:
                                netDevice.IsHide = false;
                                netDevice.IsChangeHide = EChangeHide.ShowAndUpdate;
                                break;
                            case LineElement:
                                // Здесь отслеживаются ли панели зависимые от линии или только устройство
                                break;
                        }
                    }
                }
            }
            else
            {
                // Elements other than loops change only themselves; no children are touched.
                element.IsChangeHide = HideVisible ? EChangeHide.Hide : EChangeHide.ShowAndUpdate;
            }

            // Обновляем доступные элементы
            Task.Delay(100);
            // The visible element list is rebuilt after the hide flags change, so it matches the
            // new flags.
            GetVisibleElements();
        }

        [RelayCommand()]
        private void ExpandAllNodes()
        {
            TreeListControl.ExpandAllNodes();
        }

        [RelayCommand()]
        private void CollapseAllNodes()
        {
            TreeListControl.CollapseAllNodes();
        }

        [RelayCommand()]
        private void ClearSelections()
        {
            // SelectedElements must already be set before this command runs. It is only cleared
            // when it has items.
            if (SelectedElements!.Count > 0)
                SelectedElements.Clear();

            SelectedElement = null;
        }

        [RelayCommand()]
        private void CustomSort(TreeListCustomColumnSortEventArgs? e)
        {
            // Скрытые(не выведенные в дерево) панели всегда будут выше
            if (e.ListSourceRowIndex1 > 1000000 && e.ListSourceRowIndex2 < 1000000)
            {
                e.Result = -1;

                e.Handled = true;
            }
            else if (e.ListSourceRowIndex1 < 1000000 && e.ListSourceRowIndex2 > 1000000)
            {
                e.Result = 1;

                e.Handled = true;
            }

            // Свойство 'создан' всегда выше 'не создан'
            else if (e.ListSourceRowIndex1 > 1000000 && e.ListSourceRowIndex2 > 1000000)
            {
                var crt1 = e.ListSourceRowIndex1.ToString();
                crt1 = crt1.Substring(1);
                var intCrt1 = int.Parse(crt1);

                var element_1 = Elements[intCrt1];

                // Only the first row is checked. A created first row sorts up, anything else sorts
                // down.
                if (element_1.Created)
                {
                    e.Result = -1;

                    e.Handled = true;
                }
                else
                {
                    e.Result = 1;

                    e.Handled = true;
                }
            }
        }

        [RelayCommand]
        private void CustomNodeElementFilter(TreeListCustomNodeFilterEventArgs? e)
        {
            // Фильтр для скрытия элемента
            if (e.Handled || !e.Visible.GetValueOrDefault())
                return;

            var element = e.Node.Data as VestaElement;

            if (e.Node.IsRoot)
            {
                // A root node is only decided here when it is a loop; other roots keep their
                // current visibility.
                if (element is LoopElement loop)
                {
                    e.Visible = !loop.IsHide;
                    e.Handled = true;
                }
            }
            else
            {
                var parent = element.Parent;
                var path = new List<VestaElement>();

                // Получаем полный путь к объекту
                while (parent != null)
                {
                    path.Add(parent);
                    parent = parent.Parent;
                }

                // Переворачиваем для удобства обработки сверху вниз
                path.Reverse();

                // Првоеряем есть ли в пути панель, которая не видна
                foreach (var item in path)
                {
                    if (item is LoopElement loop && loop.IsHide)
                    {
                        e.Visible = false;
                        e.Handled = true;
                        break;
                    }
                }

                // Still visible at this point means no ancestor loop is hidden, so the node's own
                // hide flag decides.
                if (e.Visible == false)
                    return;

                e.Visible = !element.IsHide;
                e.Handled = true;
            }
        }

        [RelayCommand]
        private void CustomColumnSort(TreeListCustomColumnSortEventArgs? e)
        {
            // Row indices are only replaced when loops are always expanded, so CustomSort only
            // sees indices above 1000000 in that mode.
            if (!AppSettings.AlwaysExpandLoop)
                return;

            var element_1 = e.Node1.Data as VestaElement;
            var element_2 = e.Node2.Data as VestaElement;

            // Если панелей не созданы, вxместо индекса выбирается число > 1000000
            if (element_1 is LoopElement loop1 && !element_1.Created)
                e.ListSourceRowIndex1 = Elements.IndexOf(loop1) + 1000000;
            if (element_2 is LoopElement loop2 && !element_2.Created)
                e.ListSourceRowIndex2 = Elements.IndexOf(loop2) + 1000000;
        }

        [RelayCommand]
        private async Task ImportFilter()
        {
            // The file picker needs the top level of the main window. That window only exists
            // under the classic desktop lifetime.
            var topLevel = TopLevel.GetTopLevel(App.Current!.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop ? desktop.MainWindow : null);

            /* Файл с фильтрами выбор */
            var options = new FilePickerOpenOptions
            {
                Title = "Выбор входного файла с фильтрами",
                FileTypeFilter = [new FilePickerFileType("Csv Files") { Patterns = ["*.csv"] }],
                AllowMultiple = false
            };
            var result = await topLevel!.StorageProvider.OpenFilePickerAsync(options);

            // If the picker is cancelled or returns no file, no filter is applied.
            if (result == null || result.Count == 0)
                return;

            var uri = result[0].Path;

            // Every loop scans the whole list again, so the work grows with loops times elements.
            foreach (var element in Elements)
            {
                // Панели считываются снизу вверх, чтобы все фильтры выставились корректно (от зависимых к основным)
                if (element is LoopElement loop)
                {
                    LineElement? line;
                    DeviceElement? device;
                    int j;
                    // Lines, devices and network devices belong to the current loop only when
                    // their Parent is that loop.
                    for (int i = Elements.Count - 1; i >= 0; i--)
                    {
                        switch (Elements[i])
                        {
                            case LineElement lin:
                                line = lin;
                                if (line.Parent != loop)
                                    continue;
                                // A stored value of "1" for the element name means hide. Any other
                                // value leaves the element unchanged, so an import never shows
                                // hidden elements again.
                                if (SettingsWork.GetSetSettingsValue(line.Name, 1, flag: uri) == "1")
                                {
                                    line.IsHide = true;
                                    line.IsChangeHide = EChangeHide.Hide;
                                }

                                // The devices of a matching line are checked against the same
                                // file, straight after the line.
                                foreach (var item in Elements)
                                {
                                    if (item is not DeviceElement dev)
                                        continue;
                                    if (dev.Parent != line)
                                        continue;
                                    if (SettingsWork.GetSetSettingsValue(dev.Name, 1, flag: uri) == "1")
                                    {
                                        dev.IsHide = true;
                                        dev.IsChangeHide = EChangeHide.Hide;
                                    }
                                }
                                break;
                            case DeviceElement dev:
                                device = dev;
                                if (device.Parent != loop)
                                    continue;
                                if (SettingsWork.GetSetSettingsValue(device.Name, 1, flag: uri) == "1")
                                {
                                    device.IsHide = true;
                                    device.IsChangeHide = EChangeHide.Hide;
                                }
                                break;
                            case NetDeviceElement netDev:
                                var netDevice = netDev;
                                if (netDevice.Parent != loop)
                                    continue;
                                if (SettingsWork.GetSetSettingsValue(netDevice.Name, 1, flag: uri) == "1")
                                {
                                    netDevice.IsHide = true;
                                    netDevice.IsChangeHide = EChangeHide.Hide;
                                }

                                // Device numbers under a network device start at 1, so k = 0 looks
                                // up device 1.
                                for (int k = 0; k < netDevice.GetDevices().Length; k++)
                                {
                                    // The loop, line and device parts are all built from the loop
                                    // number. The address hash, as a string, is the key into
                                    // elementsDictionary.
                                    DeviceAddress? underAddress = new LoopAddress((AddressType)element.LoopNumber) | new LineAddress((AddressType)element.LoopNumber) | new DeviceAddress((AddressType)element.LoopNumber, Convert.ToUInt32(k) + 1u);
                                    j = underAddress.GetHashCode();
                                    // Devices not yet in the dictionary are skipped, so no entry
                                    // is created for them.
                                    if (!elementsDictionary.ContainsKey(j.ToString()))
                                        continue;
                                    var item = elementsDictionary[j.ToString()] as DeviceElement;

                                    if (SettingsWork.GetSetSettingsValue(item.Name, 1, flag: uri) == "1")
                                    {
                                        item.IsHide = true;
                                        item.IsChangeHide = EChangeHide.Hide;
                                    }
                                }
                                break;
                            default:
                                continue;
                        }
                    }
                }
            }
        }

        [RelayCommand]
        private void UpdateComports()
        {
            // The port list is replaced as a whole collection, so the bound list is refreshed with
            // the current ports.
            ComPorts = new ObservableCollection<string>(VestaConnection.GetPorts());
        }

        #endregion

        /// <summary>
        /// Статус подключения (общее состояние системы)
        /// </summary>
        /// <param name="state">Состояние системы</param>
        /// <param name="flags">Состояние связи</param>
        private void OnStateChanged(int state, int flags)
        {
            // All state changes run through StatusHandle as a StatusChanged step. Property updates
            // from the connection callbacks are applied there.
            StatusHandle(new(() =>
                {
                    State = (EMonitoringState)state;
                    MonitoringStatus = new SolidColorBrush(Tools.GetMonitoringStateColor(State == EMonitoringState.Normal));
                    MonitoringStatusText = Tools.GetMonitoringStateDisplayName(State == EMonitoringState.Normal);

                    // The flags are a bit set; one call can carry several connection states.
                    if ((flags & (uint)EConnectionState.Connected) == (uint)EConnectionState.Connected)
                    {
                        IsConnect = true;
                    }
                    else if ((flags & (uint)EConnectionState.Disconnected) == (uint)EConnectionState.Disconnected && IsConnect && VestaConnection.ConnectionState == EConnect)
                    {
                        OnDisconnect();
                    }

                    // Lost link is handled only when the flags change. A repeated report with the
                    // same flags does not show the error again.
                    if (flags != Flags)
                    {
                        if ((flags & (uint)EConnectionState.LostLink) == (uint)EConnectionState.LostLink)
                        {
                            IsConnect = false;
                            OnDisconnect();
                            ShowErrorMessage("Потеряно соединение, ожидание...");
                        }
                        Flags = (uint)flags;
                    }
                }),
                EStart.StatusChanged);
        }

        /// <summary>
        /// Обработчик события добавления/удаления объекта в архиве
        /// </summary>
        /// <param name="address">Адрес объекта</param>
        /// <param name="number">Количество записей в архиве</param>
        private static void OnNumberChanged(Address address, int number)
        {
            if (address is DeviceAddress adr)
                Debug.WriteLineIf(AppSettings.Debug, $@"[Avalonia] Событие: {adr} ({adr.AddressType}), LP{adr.LoopNumber} #{Convert.ToUInt16(adr.Address) + 1} кол-во={number}");
            else
                Debug.WriteLineIf(AppSettings.Debug, $@"[Avalonia] Событие: {address} кол-во={number}");
        }

        /// <summary>
        /// Обновление элемента
        /// </summary>
        /// <param name="vestaElement">Элемент, который нужно обновить</param>
        /// <param name="getConfiguration">True - установить список свойств</param>
        /// <returns></returns>
        private VestaElement? UpdateElement(VestaElement vestaElement, bool getConfiguration = false)
        {
            // Определение адрессов устройств, в случае если есть панели записавшие адреса попавшие под роль настроек
            if (vestaElement.LoopNumber > 0 && vestaElement.Address < 1 && AppSettings.PropertyConfiguration)
            {
                // Both names are checked, so panels whose properties are named in either language
                // are matched.
                string[] names = ["Address", "Адрес"];
                // Если среди панелей есть с с установленными адресами
                if (manyPanelsOneAddress.TryGetValue(vestaElement.LoopNumber, out var panelNames) && panelNames.Any(name => names.Any(x => vestaElement[name].Contains(x))))
                {
                    var sett = vestaElement[names.Where(x => panelNames.Contains(x)).First()];
                    var adress = VestaConnection.GetProperties(vestaElement, [new VestaProperty { Id = sett, Name = sett, Value = string.Empty }]);
                    OnReceiveAddress(adress.Response.Addresses);
                }
            }

            var key = vestaElement.GetKey();
            DeviceType deviceType = default;
            if (vestaElement is DeviceElement deviceElement)
            {
                deviceType = new DeviceType
                {
                    LoopNumber = deviceElement.LoopNumber,
                    Description = deviceElement.Description,
                    DeviceId = deviceElement.DeviceId,
                    Group = deviceElement.GroupId,
                    Type = deviceElement.TypeId,
                    Revision = deviceElement.Revision,
                    Protocol = deviceElement.Protocol
                };
                // The line and device address types are copied apart from the rest of the fields.
                // The line hash used below depends on both the address and its type.
                deviceType.Line.AddressType = deviceElement.LineAddress.AddressType;
                deviceType.Line.Address = deviceElement.LineAddress.Address;
                deviceType.Address = deviceElement.Address;
                deviceType.Address.AddressType = deviceElement.Address.AddressType;
            }

            VestaElement? tempElement = null;
            /* Проверка существует ли устройство в кеше по деревянному критерию сравнения, 
             * потому что объект класса не меняется, если поменялся в теле vestaElement.Hashcode */
            if (!elementsDictionary.TryGetValue(key, out var value))
            {
                /* проверка устройства - было ранее создано на основе события */
                var i = Elements.Count - 1;
                for (; i >= 0; i--)
                {
                    var element = Elements[i];
                    // Проверяем равенство хэшкода панелей, в панелях равны адреса
                    if (vestaElement is LoopElement && element is LoopElement && element.HashCode == vestaElement.HashCode)
                        break;
                    // Lines and devices match a device row by the line hash, so an element placed
                    // earlier for that line is replaced.
                    if (vestaElement is LineElement && element is DeviceElement && element.HashCode == deviceType.Line.GetHashCode())
                        break;
                    if (vestaElement is DeviceElement && element is DeviceElement && element.HashCode == deviceType.Line.GetHashCode())
                        break;
                    if (vestaElement is NetDeviceElement && element is VestaElement && element.HashCode == vestaElement.HashCode)
                        break;
                }

                // The placeholder is replaced in the same position, so the tree order stays as it
                // was. The new element is also added to the dictionary under its key.
                if (i >= 0)
                {
                    // Обновить и добавить в словарь (панели создавались с адресом 0)
                    tempElement = Elements[i];
                    var index = Elements.IndexOf(tempElement);
                    Elements[index] = vestaElement;
                    elementsDictionary.Add(key, vestaElement);
                }
                else
                {
                    // Нет такого элемента, надо добавлять
                    if (vestaElement.Created)
                    {
                        Elements.Add(vestaElement);
                        vestaElement.IsChangeCreated = EChangeCreated.Created;
                    }
                    else
                    {
                        // Если не создан, то ищем его родителя и добавляем его после родителя
                        for (int j = Elements.Count - 1; j >= 0; j--)
                        {
                            var element = Elements[j];
                            // Для панелей не проверяем только найденные, так как во время выполнения добавили бы его несколько раз
                            // Проверяем равенство хэшкода панелей
                            if (vestaElement is LoopElement && element is LoopElement && element.HashCode == vestaElement.HashCode)
                            {
                                Elements.Insert(j + 1, vestaElement);
                                break;
                            }

                            // Проверяем отношение устройств к линиям
                            if (vestaElement is LineElement && element is DeviceElement && element.HashCode == deviceType.Line.GetHashCode())
                            {
                                Elements.Insert(j + 1, vestaElement);
                                break;
                            }

                            // Проверяем отношение устройств к линиям
                            if (vestaElement is DeviceElement && element is DeviceElement && element.HashCode == deviceType.Line.GetHashCode())
                            {
                                Elements.Insert(j + 1, vestaElement);
                                break;
                            }

                            // Проверяем отношение сетевого устройства к панелям
                            // Здесь адрес не проверяется, так как родителю его не назначили. Так же хэшкод не проверяется, 
                            // узнать адрес родителя можно только в команде получения полной информации
                            if (vestaElement is NetDeviceElement && element is VestaElement)
                            {
                                Elements.Insert(j + 1, vestaElement);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // проверка устройства - добавлено в кэш
                tempElement = value;
                var index = -1;
                // The cached element is found again by key, searching from the end, and replaced
                // in place.
                for (int i = Elements.Count - 1; i >= 0; i--)
                {
                    if (Elements[i].GetKey() != key)
                        continue;
                    index = i;
                    break;
                }
                Elements[index] = vestaElement;
            }

            // Изменение свойств TreeListView происходит в главном потоке
            // SilentObservableCollection<T> - не уведомляет об изменении коллекции, чтобы DataTemplate не перегенерировался и не слетал фокус
            var sw = Stopwatch.StartNew();
            // Counters and events are rebuilt for the incoming element, not the replaced one.
            vestaElement.UpdateStatusCount();
            GetEvents(vestaElement);
            sw.Stop();
            Debug.WriteLineIf(AppSettings.Debug, $"Время выполнения {vestaElement.HashCode} {sw.Elapsed.TotalSeconds} секунд");

            // Свойства для отображения мигающих иконок
            if (tempElement is not null)
            {
                // Each value is assigned to itself so the current values are pushed to the
                // bindings again and the blinking icons stay in sync.
                tempElement.Icon = tempElement.Icon;
                tempElement.Icon1 = tempElement.Icon1;
                tempElement.Icon2 = tempElement.Icon2;

                if (tempElement is DeviceElement dev)
                {
                    dev.DeviceStatus = dev.DeviceStatus;
                    dev.Status = dev.Status;
                    dev.Connect = dev.Connect;
                }
            }

            // The configuration is only requested when asked for and the element is on a loop
            // above 0. The result keeps only properties whose Id or Name holds one of the listed
            // names; a missing Id or Name counts as empty.
            if (getConfiguration && vestaElement.LoopNumber > 0)
            {
                var configurationProperties = VestaConnection.GetProperties(vestaElement, VestaConnection.GetPropertiesTemplate(vestaElement));
                if (configurationProperties != null && configurationProperties.Response.Properties != null)
                    vestaElement.Configuration = configurationProperties.Response.Properties
                        .Where(x =>
                            properties.Any(propety =>
                                (x.Id ?? "").Contains(propety) ||
                                (x.Name ?? "").Contains(propety)
                            )
                        ).ToList();
            }

            // Returns the element that was replaced, or null when the element was new.
            return tempElement;
        }

        /// <summary>
        /// Второй этап проверки адресов
        /// </summary>
        /// <param name="address">Адрес</param>
        /// <param name="manyPanels">Словарь при условии, когда одна панель пишет адреса в нескольких местах</param>
        /// <returns></returns>
        private VestaElement? GetHashCode(int address, Dictionary<int, List<string>> manyPanels)
        {
            for (int i = Elements.Count - 1; i >= 0; i--)
            {
                var element = Elements[i];
                if (element.Address.GetHashCode() != address)
                    continue;

                if (manyPanels.TryGetValue(Elements[i].LoopNumber, out var value))
                {
                    // если есть несколько устройств, записавших свой адрес, то сравнивать по его имени
                    if (value.Any(name => element[name].Contains(value.First())))
                        return element;
                    continue;
                }
                else
                    return element;
            }

            return null;
        }

        #region Размер счётчиков

        /// <summary>
        /// Each count adds 14 units to the bar, e.g. 3 alarms -&gt; 42.0.
        /// </summary>
        public double AlarmCountFill => 14.0d * AlarmCount;

        public double LaunchCountFill => 14.0d * LaunchCount;

        public double DefectCountFill => 14.0d * DefectCount;

        public double DisableCountFill => 14.0d * DisableCount;

        public double AutoOffCountFill => 14.0d * AutoOffCount;

        public double SuspendCountFill => 14.0d * SuspendLaunchCount;

        #endregion
#endif
    }
}
