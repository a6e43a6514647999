/*
 * Applies batches of panel, device, zone, flag and analog-signal events to the displayed element
 * list, and supplies the commands and properties for hiding elements, expanding or collapsing the
 * tree and totalling element states. ReadEvent finds each element in elementsDictionary by a key
 * built from its type and address, and adds any new element to both that dictionary and Elements
 * so the two hold the same items. Device and analog-signal events build the same key, so both
 * update one DeviceElement. UpdateCounters, the Hide commands and ClearSelections read the
 * Elements collection that ReadEvent fills. ElementAction runs a given action on a background
 * thread behind a splash screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Media;
using TallaRen.Vesta.Common;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common.UI.Icons;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;
using Zenlavo.AvaloniaUI.Controls.Common;
using NLog;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using Command = TallaRen.Vesta.Monitoring.Models.Command;
using IconCommand = TallaRen.Vesta.Common.UI.Icons.Command;
using Event = TallaRen.Vesta.VestaSdk.Event.Event;

namespace TallaRen.Vesta.Monitoring.ViewModels;

internal sealed partial class MainWindowViewModel
{
    #region Event

    /// <summary>
    /// Processes one batch of events. Each event type is handled by its own case, and the state,
    /// flag, counter and text fields of the element objects are overwritten or merged in place
    /// rather than replaced.
    /// </summary>
    private void ReadEvent(IEnumerable<(EEventType EventType, Event Event)> events)
    {
        // Grid updates are bracketed so all changes in the batch reach the grid together; the
        // finally block ends the bracket even when a case throws.
        GridUpdateServiceElements.BeginDataUpdate();
        try
        {
            // GroupBy yields groups in the order each type first appears in the batch, not in
            // event order. For the batch Panel, State, Panel, the whole Panel group runs first and
            // the State group then clears what it added.
            events.GroupBy(item => item.EventType).ForEachM(item =>
            {
                switch (item.Key)
                {
                    case EEventType.State:
                        // A State event resets the model: the element list, the lookup dictionary
                        // and the event list are cleared, and hidden elements are shown again.
                        Elements.Clear();
                        elementsDictionary.Clear();
                        Events.Clear();
                        HideElement = false;
                        break;
                    case EEventType.Flags:
                        // Every FlagEvent in the group is assigned in turn, so the last one in the
                        // batch sets Flags.
                        foreach (var item1 in
                                 item.Select(a => a.Event).OfType<FlagEvent>())
                        {
                            Flags = item1.Flags;
                        }
                        break;
                    case EEventType.Panel:
                        item.Select(s => s.Event as PanelEvent)
                            .ForEachM(panelEvent =>
                            {
                                if (panelEvent is null) return;
                                // Panels are keyed by address alone, e.g. address 3 gives
                                // "Panel3". A panel reporting a different serial at that address
                                // updates the existing element.
                                var key = $"Panel{panelEvent.Address}";
                                elementsDictionary.TryGetValue(key, out var element);
                                if (element is null)
                                {
                                    var panelElement = new PanelElement(panelEvent.Address)
                                    {
                                        Serial = $"{panelEvent.Serial}",
                                        AlarmCount = panelEvent.AlarmCount,
                                        DefectCount = panelEvent.DefectCount,
                                        BlockedCount = panelEvent.BlockedCount,
                                        PowerOn = panelEvent.PowerOnNew,
                                        TextForLoaded = panelEvent.TextForLoaded,
                                        State = panelEvent.NewStates
                                    };
                                    elementsDictionary[key] = panelElement;
                                    Elements.Add(panelElement);
                                }
                                else
                                {
                                    var panelElement = (PanelElement)element;
                                    // The serial is compared as text. For example, a stored "120"
                                    // and an incoming serial 121 differ, so the element takes
                                    // "121".
                                    if (panelElement.Serial is var serial && serial != $"{panelEvent.Serial}")
                                    {
                                        // A stored serial of "0" is replaced without being
                                        // recorded. Any other change adds both the old and the new
                                        // serial to the list of serials seen at this address.
                                        if (panelElement.Serial != "0")
                                        {
                                            // The list is created on first use for an address and
                                            // written back afterwards, so repeated changes keep
                                            // adding pairs to the same list.
                                            if (!manyPanelsOneAddress.TryGetValue((int)panelEvent.Address, out var listPanels))
                                                listPanels = [];
                                            listPanels.Add(panelElement.Serial);
                                            listPanels.Add($"{panelEvent.Serial}");
                                            manyPanelsOneAddress[(int)panelEvent.Address] = listPanels;
                                        }

                                        panelElement.Serial = $"{panelEvent.Serial}";
                                    }

                                    panelElement.State = panelEvent.NewStates;
                                    panelElement.AlarmCount = panelEvent.AlarmCount;
                                    panelElement.DefectCount = panelEvent.DefectCount;
                                    panelElement.BlockedCount = panelEvent.BlockedCount;
                                    panelElement.PowerOn = panelEvent.PowerOnNew;
                                    // The loaded text is set once. Later non-empty values do not
                                    // overwrite a panel text that is already filled.
                                    if (string.IsNullOrEmpty(panelElement.TextForLoaded) &&
                                        !string.IsNullOrEmpty(panelEvent.TextForLoaded))
                                    {
                                        panelElement.TextForLoaded = panelEvent.TextForLoaded;
                                    }
                                }
                            });
                        break;
                    case EEventType.Device:
                        item.Select(@is => @is.Event as DeviceEvent).ForEachM(deviceEvent =>
                        {
                            if (deviceEvent is null) return;
                            // Device keys combine panel and device address, e.g. panel 2 and
                            // device 15 give "Device2.15". Analog-signal events build the same
                            // key.
                            var key = $"Device{deviceEvent.PanelAddress}.{deviceEvent.DeviceAddress}";
                            elementsDictionary.TryGetValue(key, out var element);
                            if (element is null)
                            {
                                // The serial is zero-padded to eight digits, so 1234 becomes
                                // "00001234". A missing serial leaves an empty string.
                                var deviceElement = new DeviceElement(deviceEvent.PanelAddress, deviceEvent.DeviceAddress)
                                {
                                    State = deviceEvent.NewState,
                                    Flag = deviceEvent.NewFlag,
                                    TextForLoaded = deviceEvent.TextForLoaded,
                                    Serial = deviceEvent.Serial?.ToString("00000000") ?? string.Empty,
                                    DeviceType = deviceEvent.DeviceType
                                };

                                elementsDictionary[key] = deviceElement;
                                Elements.Add(deviceElement);
                            }
                            else
                            {
                                var deviceElement = (DeviceElement)element;
                                deviceElement.State = deviceEvent.NewState;
                                deviceElement.Flag = deviceEvent.NewFlag;

                                // The serial is filled only while the element has none. A later
                                // event with a different serial does not change a serial that is
                                // already stored.
                                if (deviceEvent.Serial != null && String.IsNullOrEmpty(deviceElement.Serial))
                                {
                                    deviceElement.Serial = deviceEvent.Serial?.ToString("00000000") ?? string.Empty;
                                }
                            
                                deviceElement.DeviceType = deviceEvent.DeviceType;
                                // An empty or null text in the event keeps the existing text, so
                                // events that omit the text do not blank it.
                                if (!string.IsNullOrEmpty(deviceEvent.TextForLoaded))
                                {
                                    if (deviceElement.TextForLoaded != deviceEvent.TextForLoaded)
                                    {
                                        deviceElement.TextForLoaded = deviceEvent.TextForLoaded;
                                    }
                                }
                                // The check is on the type of the selected element, not on whether
                                // it is this device. Any device update therefore refreshes the
                                // block/unblock availability and the turn button while a device is
                                // selected.
                                if (SelectedElement is DeviceElement)
                                {
                                    OnPropertyChanged(nameof(CanUnblock));
                                    OnPropertyChanged(nameof(CanBlock));

                                    UnblockCommand.NotifyCanExecuteChanged();
                                    BlockCommand.NotifyCanExecuteChanged();

                                    OnPropertyChanged(nameof(VisibleTurnButton));
                                }

                          
                            }
                        });
                        break;
                    case EEventType.Zone:
                        item.Select(ql => ql.Event as ZoneEvent)
                            .ForEachM(zoneEvent =>
                            {
                                if (zoneEvent is null) return;
                                var key = $"Zone{zoneEvent.PanelAddress}.{zoneEvent.ZoneAddress}";
                                elementsDictionary.TryGetValue(key, out var element);
                                if (element is null)
                                {
                                    var zoneElement = new ZoneElement(zoneEvent.PanelAddress, zoneEvent.ZoneAddress)
                                    {
                                        State = zoneEvent.NewState,
                                        IsDefect = zoneEvent.IsDefect,
                                        TextForLoaded = zoneEvent.TextForLoaded
                                    };
                                    elementsDictionary[key] = zoneElement;
                                    Elements.Add(zoneElement);
                                }
                                else
                                {
                                    var zoneElement = (ZoneElement)element;
                                    zoneElement.State = zoneEvent.NewState;
                                    zoneElement.IsDefect = zoneEvent.IsDefect;
                                    if (!string.IsNullOrEmpty(zoneEvent.TextForLoaded))
                                    {
                                        if (zoneElement.TextForLoaded != zoneEvent.TextForLoaded)
                                        {
                                            zoneElement.TextForLoaded = zoneEvent.TextForLoaded;
                                        }
                                    }

                                    // While a zone is selected, every zone update re-evaluates the
                                    // auto-on/off, block/unblock, delayed-start, suspend and start
                                    // availability, so the commands follow the latest zone state.
                                    if (SelectedElement is ZoneElement)
                                    {
                                        OnPropertyChanged(nameof(CanAutoOn));
                                        OnPropertyChanged(nameof(CanAutoOff));

                                        AutoOnCommand.NotifyCanExecuteChanged();
                                        AutoOffCommand.NotifyCanExecuteChanged();

                                        OnPropertyChanged(nameof(CanUnblock));
                                        OnPropertyChanged(nameof(CanBlock));

                                        UnblockCommand.NotifyCanExecuteChanged();
                                        BlockCommand.NotifyCanExecuteChanged();

                                        OnPropertyChanged(nameof(CanDelayedStart));
                                        OnPropertyChanged(nameof(CanSuspendLaunch));
                                        OnPropertyChanged(nameof(CanStartFireZone));

                                        DelayedStartCommand.NotifyCanExecuteChanged();
                                        SuspendLaunchCommand.NotifyCanExecuteChanged();
                                        StartFireZoneCommand.NotifyCanExecuteChanged();
                                    }
                                }
                            });
                        break;
                    case EEventType.AnalogSignal:
                        // Collects the analog events of this group that are to be written to the
                        // log; it is passed to CollectLogs once, after the whole group is
                        // processed.
                        var analogSignalEvents = new List<AnalogSignalEvent>();
                        item.Select(qo => qo.Event as AnalogSignalEvent).ForEachM(analogSignalEvent =>
                        {
                            if (analogSignalEvent is null) return;
                            // Uses the device key, so signals are attached to the DeviceElement
                            // created by device events, or to a new element that a later device
                            // event will fill.
                            var key = $"Device{analogSignalEvent.PanelAddress}.{analogSignalEvent.DeviceAddress}";
                            elementsDictionary.TryGetValue(key, out var element);
                            if (element is null)
                            {
                                var deviceElement = new DeviceElement(analogSignalEvent.PanelAddress,
                                    analogSignalEvent.DeviceAddress);
                                analogSignalEvent.AnalogSignals
                                    .ForEachM(it => { deviceElement.AnalogSignals[it.Key] = it.Value; });
                                // A device seen for the first time is always logged when log
                                // collection is on.
                                if(IsCollectLogs)
                                    analogSignalEvents.Add(analogSignalEvent);
                                deviceElement.UpdateStateString();
                                elementsDictionary[key] = deviceElement;
                                Elements.Add(deviceElement);
                            }
                            else
                            {
                                var deviceElement = (DeviceElement)element;

                                // Проверяем, изменились ли данные перед сохранением в лог
                                bool hasChanged = IsCollectLogs &&
                                                  !deviceElement.AnalogSignals.SequenceEqual(
                                                      analogSignalEvent.AnalogSignals);

                                // For an existing device, hasChanged is true only when logging is
                                // on and the stored signal pairs differ from the incoming ones,
                                // compared in sequence order. Unchanged readings are not logged.
                                if (hasChanged)
                                {
                                    analogSignalEvents.Add(analogSignalEvent);
                                }

                                // Обновляем данные
                                if (analogSignalEvent.AnalogSignals.Any())
                                {
                                    analogSignalEvent.AnalogSignals
                                        .ForEachM(it => { deviceElement.AnalogSignals[it.Key] = it.Value; });
                                }
                                else
                                {
                                    // An event with no signals clears all stored signals.
                                    // Otherwise incoming keys are overwritten or added, and keys
                                    // absent from the event keep their old values.
                                    deviceElement.AnalogSignals.Clear();
                                }

                                deviceElement.UpdateStateString();
                            }
                        });
                        // Logging happens once per batch, and only when at least one event was
                        // selected above.
                        if (IsCollectLogs && analogSignalEvents.Any())
                        {
                            CollectLogs(analogSignalEvents);
                        }

                        break;
                    default:
                        // Any event type not handled above aborts the rest of the batch, but the
                        // finally block still ends the grid update.
                        throw new ArgumentOutOfRangeException();
                }
            });
        }
        finally
        {
            // Pairs with the BeginDataUpdate above.
            GridUpdateServiceElements.EndDataUpdate();
        }
    }

    #endregion

    #region Command

    private void ElementAction(Action action)
    {
        // The action runs on a thread-pool task that is not awaited. ElementAction returns at
        // once, and exceptions from the action do not reach the caller.
        Task.Run(() =>
        {
            try
            {
                SplashScreenService.ShowSplashScreen();
                // The splash screen is hidden in finally, so it closes even when the action
                // throws.
                action.Invoke();
            }
            finally
            {
                SplashScreenService.HideSplashScreen();
            }
        });
    }

    #endregion

    /// <summary>
    /// Totals come from every element with a non-None state. Each flag adds the element's
    /// StateCount, so one element can add to several totals. For example, Fire|Defect with
    /// StateCount 3 adds 3 to alarms and 3 to defects.
    /// </summary>
    private void UpdateCounters()
    {
        var alarmCount = 0;
        var launchCount = 0;
        var defectCount = 0;
        var disableCount = 0;
        var autoOffCount = 0;
        int suspendLaunchCount = 0;
        foreach (var item in Elements)
        {
            if (item.ElementState is not EElementState.None)
            {
                int count = item.StateCount;

                if (item.ElementState.HasFlag(EElementState.Fire))
                    alarmCount += count;
                if (item.ElementState.HasFlag(EElementState.Launch))
                    launchCount += count;
                if (item.ElementState.HasFlag(EElementState.Defect))
                    defectCount += count;
                if (item.ElementState.HasFlag(EElementState.Disable))
                    disableCount += count;
                if (item.ElementState.HasFlag(EElementState.AutoOff))
                    autoOffCount += count;
                if (item.ElementState.HasFlag(EElementState.SuspendLaunch))
                    suspendLaunchCount += count;
            }
        }

        // The totals are built in locals and assigned once at the end, so each counter property is
        // set only once per call.
        AlarmCount = alarmCount;
        LaunchCount = launchCount;
        DefectCount = defectCount;
        DisableCount = disableCount;
        AutoOffCount = autoOffCount;
        SuspendLaunchCount = suspendLaunchCount;
    }

    #region Hide

    [RelayCommand(CanExecute = nameof(CanHide))]
    private void Hide()
    {
        // Toggles between hiding and showing marked elements, then refreshes the grid so it
        // reapplies the Hide flags.
        HideElement = !HideElement;
        GridUpdateServiceElements.RefreshData();
    }

    private bool CanHide()
    {
        // While elements are shown, the command is enabled only if at least one element is marked
        // Hide. While they are hidden it is always enabled, so they can be shown again.
        if (!HideElement)
        {
            return !HideElement && Elements.Any(item => item.Hide);
        }

        return true;
    }

    [RelayCommand]
    private void OnHideVisible()
    {
        // Toggles the flag that HideGlyph uses to choose its icon.
        HideVisible = !HideVisible;
    }

    #endregion

    #region Icon

    /// <summary>
    /// Chosen from HideVisible, so it changes when OnHideVisible toggles that flag.
    /// </summary>
    public IImage HideGlyph => HideVisible ? IconCommand.MasterFilter : IconCommand.MultipleMasterFilter;

    /// <summary>
    /// Получает иконку для скрытия элемента HideElement
    /// </summary>
    public IImage HideElementGlyph =>
        !HideElement ? IconCommand.ItemVisibilityHide : IconCommand.ItemVisibilityShow;

    /// <summary>
    /// Содержимое для скрытия элемента
    /// </summary>
    public string HideElementContent => !HideElement ? ResManager.HideElement : ResManager.ShowHideElement;

    #endregion

    #region ExpandAllNodesCommand

    /// <summary>
    /// Разворачивает ветки дерева 
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanExpandAllNodes))]
    private void ExpandAllNodes()
    {
        // Expands every node of the element tree held by the grid service.
        GridUpdateServiceElements.ExpandAllNodes();
    }

    /// <summary>
    /// Проверяет доступность разворачивания дерева
    /// </summary>
    private bool CanExpandAllNodes()
    {
        // Available only while connected and in the Monitoring state; CanCollapseAllNodes applies
        // the same rule.
        return IsConnect && State is EMonitoringState.Monitoring;
    }

    /// <summary>
    /// Комманда развернуть все дерево
    /// </summary>
    public Command ExpandAllNodesCommandElement => new(ResManager.ExpandTree,
        ResManager.ExpandTreeDescription,
        IconCommand.ExpandFieldPivotTableMono, ExpandAllNodesCommand, [ECommandType.ConfigClear]);

    #endregion

    #region CollapseAllNodesCommand

    /// <summary>
    /// Закрывает ветки дерева 
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCollapseAllNodes))]
    private void CollapseAllNodes()
    {
        GridUpdateServiceElements.CollapseAllNodes();
    }

    /// <summary>
    /// Проверяет доступность закрытия дерева
    /// </summary>
    private bool CanCollapseAllNodes()
    {
        // Same condition as CanExpandAllNodes, so expand and collapse are enabled and disabled
        // together.
        return IsConnect && State is EMonitoringState.Monitoring;
    }

    /// <summary>
    /// Комманда закрыть все дерево
    /// </summary>
    public Command CollapseAllNodesCommandElement => new(ResManager.CollapseTree,
        ResManager.CollapseTreeDescription,
        IconCommand.CollapseFieldPivotTableMono, CollapseAllNodesCommand, [ECommandType.SystemOff]);

    #endregion

    #region ClearSelections

    /// <summary>
    /// Показывает скрытые элементы
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanClearSelections))]
    private void ClearSelections()
    {
        // Unmarks every element and leaves hide mode, so all elements show again after the refresh
        // below.
        Elements.ForEachM(item => { item.Hide = false; });
        HideElement = false;
        // The refresh makes the grid reapply the cleared Hide flags.
        GridUpdateServiceElements.RefreshData();
    }

    #endregion
}
