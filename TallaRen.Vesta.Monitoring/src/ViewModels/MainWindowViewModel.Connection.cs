/*
 * Connects the monitoring SDK to a panel over RS485 or TCP and moves its data into the UI. Connect
 * and Disconnect start and stop three things: a one-second dispatcher timer that polls the
 * monitoring state, two background readers that copy the SDK's event and message streams into
 * concurrent queues, and a flush task. Once a second the flush task also polls archive messages,
 * takes a bounded batch from each queue and hands it to the UI thread, where each message becomes
 * a numbered Event row. The readers, the flush task and StopStreamReaders share one cancellation
 * source, and the queues are cleared only after all three tasks have ended.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.Monitoring.Service;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;
using Zenlavo.AvaloniaUI.Icons;
using Event = TallaRen.Vesta.Monitoring.Models.Event;
using EMessageType = TallaRen.Vesta.VestaSdk.Messages.EMessageType;

namespace TallaRen.Vesta.Monitoring.ViewModels;

internal sealed partial class MainWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Fields are set to defaults and the collections are created before any handler is attached to
    /// them. The timer is created here but is not started; only UpdateSdk starts it.
    /// </summary>
    public MainWindowViewModel(Option option)
    {
        GridUpdateServiceElements = new GridUpdateService();
        GridUpdateServiceEvents = new GridUpdateService();
        GridUpdateServiceArchiveEvents = new GridUpdateService();
        
        comPort = string.Empty;
        // Default TCP endpoint; CanConnect accepts it as it stands because both values are
        // non-empty.
        ip = "192.168.1.202";
        port = 4001;

        timer = new DispatcherTimer()
        {
            Interval = TimeSpan.FromSeconds(1)
        };

        eventBuffer   = new();
        messageBuffer = new();
        archiveBuffer = new();
        
        selectedThemeVariant = ThemeVariant.Light;
        monitoringStatusText = string.Empty;

        collectEvent = new CollectEventViewModel();

        elementsDictionary = new Dictionary<string, VestaElement>();
        manyPanelsOneAddress = new Dictionary<int, List<string>>();
        
        SplashScreenService = new SplashScreenService();

        themeVariants =
        [
            new ThemeVariantInfo("Light", ThemeVariant.Light, Common.ResManager.LightThemeToolTip, Basic.Day),
            new ThemeVariantInfo("Dark", ThemeVariant.Dark, Common.ResManager.DarkThemeToolTip, Basic.Night)
        ];
        
        comPorts = [];
        
        elements = [];
        selectedElements = [];
        
        monitoringStatus = UnknownStatus;

        Events = [];
        ArchiveEvents = [];

        showError   = true;
        showWarning = true;
        showInfo    = true;
        showCommand = true;
        
        Elements.CollectionChanged += Elements_OnCollectionChanged;
        Events.CollectionChanged += Events_OnCollectionChanged;
        // Both event collections share one change handler.
        ArchiveEvents.CollectionChanged += Events_OnCollectionChanged;
        SelectedElements.CollectionChanged += SelectedElements_OnCollectionChanged;

        // Any theme value other than "Dark", including null, gives Light.
        SelectedThemeVariant = option.Theme == "Dark" ? ThemeVariant.Dark : ThemeVariant.Light;
        
        getElementsNamesOnConnection = option.ShouldCollectDeviceNamesAutomatically;
        getElementsTypesOnConnection = option.ShouldCollectDeviceTypesAutomatically;

        timer.Tick += TimerOnTick;
    }
    
    #region Property

    /// <summary>
    /// True only for the RS485 connection kind.
    /// </summary>
    public bool RSConnectVisible => EConnect == EConnect.RS485;
    public SplashScreenService SplashScreenService { get; }
    public IGridUpdateService GridUpdateServiceElements { get; }
    public IGridUpdateService GridUpdateServiceEvents { get; }
    public IGridUpdateService GridUpdateServiceArchiveEvents { get; }
    /// <summary>
    /// Rebuilt on each read from the resource string and the running assembly's version.
    /// </summary>
    public static string Title => $"{Common.ResManager.Poller} - {Assembly.GetExecutingAssembly().GetName().Version}";
    #endregion

    #region Command

    /// <summary>
    /// UpdateSdk runs before IsConnect is set, so the CheckMutex task it starts for RS485 can see
    /// IsConnect still false at first.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanConnect))]
    void Connect()
    {
        UpdateSdk();
        IsConnect = true;
    }

    bool CanConnect() => EConnect switch
    {
        EConnect.RS485    => !string.IsNullOrEmpty(ComPort),
        EConnect.Ethernet => !string.IsNullOrEmpty(Ip)  && Port != 0,
        _                 => false
    };

    /// <summary>
    /// The timer stops before the readers so no Loop polls an SDK that is being disposed. The
    /// readers are waited for before SDK.Dispose, so the streams end while the SDK still exists.
    /// </summary>
    [RelayCommand]
    void Disconnect()
    {
        IsConnect = false;
        // Row numbering for live and archive events starts again from 0 on the next connect.
        number = 0;
        archiveNumber = 0;
        Flags = 0;
        
        timer.Stop();
        
        StopStreamReaders();
        
        SDK.Dispose();
        
        Elements.Clear();
        
        elementsDictionary.Clear();
        
        manyPanelsOneAddress.Clear();
        
        ClearEvents();

        UpdateCounters();

        HideElement = false;
        
        MonitoringStatus = UnknownStatus;
        MonitoringStatusText = string.Empty;
        // The poll is stopped, so the state is set here: the next connect then changes it again.
        State = EMonitoringState.UnInit;
    }

    /// <summary>
    /// Resets numbering, disposes the previous SDK session and clears elements and events, then
    /// starts the timer and initializes the SDK for the chosen connection kind. The stream readers
    /// are restarted last. Address is cast to byte, so in an unchecked context 256 becomes 0.
    /// </summary>
    void UpdateSdk()
    {
        number = 0;
        archiveNumber = 0;
        SDK.Dispose();
        
        Elements.Clear();
        
        elementsDictionary.Clear();
        
        ClearEvents();
        
        HideElement = false;
        
        timer.Start();

        switch (EConnect)
        {
            case EConnect.RS485:

                if (string.IsNullOrEmpty(ComPort))
                {
                    // With no port only the status is set; the SDK is not initialized, but
                    // CheckMutex and the stream readers are still started below.
                    MonitoringStatus = NoConnectStatus;
                }
                else
                {
                    // Auto-reconnect is requested only for the serial connection; the TCP call
                    // below does not pass it.
                    SDK.Initialize(ComPort, (byte)Address, new NLogLogger(App.Logger), isAutoReconnect: true);
                }

                // Runs on the thread pool, so its blocking waits on the mutex keep the UI thread
                // free.
                Task.Run(CheckMutex);

                break;

            case EConnect.Ethernet:

                // NoConnectStatus is set only when both values are missing; Ip "" with Port 4001
                // still calls InitializeTcp.
                if (string.IsNullOrEmpty(Ip)
                    && Port == 0)
                {
                    MonitoringStatus = NoConnectStatus;
                }
                else
                {
                    SDK.InitializeTcp(Ip, Port, (byte)Address, new NLogLogger(App.Logger));
                }

                break;

            default:
                // Reached after the timer has started and the collections have been cleared.
                throw new ArgumentOutOfRangeException();
        }

        StartStreamReaders();
    }

    #endregion

    #region Timer

    /// <summary>
    /// DispatcherTimer raises Tick on the UI thread, so Loop may touch Elements directly.
    /// </summary>
    void TimerOnTick(object? sender, EventArgs e)
    {
        Loop();
    }

    #endregion

    #region StreamReaders

    /// <summary>
    /// Stopping first keeps a single set of readers running. All three tasks share one token, so
    /// one Cancel ends them all.
    /// </summary>
    void StartStreamReaders()
    {
        StopStreamReaders();

        streamCts = new CancellationTokenSource();
        var ct = streamCts.Token;

        // Off the UI thread: StopStreamReaders waits for these on the UI thread, so their
        // continuations must not need it.
        eventReaderTask   = Task.Run(() => ReadEventStream(ct));
        messageReaderTask = Task.Run(() => ReadMessageStream(ct));
        flushTask         = Task.Run(() => FlushBuffers(ct));
    }

    /// <summary>
    /// A null source means nothing is running, so a second call returns at once. The queues are
    /// cleared only after the tasks have finished, so no reader can enqueue into them afterwards.
    /// Items still waiting in them are dropped.
    /// </summary>
    void StopStreamReaders()
    {
        if (streamCts == null)
        {
            return;
        }

        try
        {
            streamCts.Cancel();

            // Each reader catches its own exceptions, so Wait normally returns once cancellation
            // has ended the loop.
            eventReaderTask?.Wait();

            messageReaderTask?.Wait();

            flushTask?.Wait();
        }
        catch (Exception e)
        {
            App.Logger.Error(e, $"{e.Message} {e.StackTrace}");
        }

        streamCts.Dispose();
        // Nulling the fields lets the next StartStreamReaders begin clean and makes a later stop a
        // no-op.
        streamCts         = null;
        eventReaderTask   = null;
        messageReaderTask = null;
        flushTask         = null;

        eventBuffer.Clear();
        messageBuffer.Clear();
        archiveBuffer.Clear();
    }

    /// <summary>
    /// Runs until the stream ends or the token is cancelled. Cancellation is swallowed and other
    /// errors are logged, so the task finishes without faulting.
    /// </summary>
    async Task ReadEventStream(CancellationToken token)
    {
        try
        {
            await foreach (var item in SDK.GetEventStream(token))
            {
                eventBuffer.Enqueue(item);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            App.Logger.Error(e, $"{e.Message} {e.StackTrace}");
        }
    }

    /// <summary>
    /// Same pattern as ReadEventStream, for the message stream.
    /// </summary>
    async Task ReadMessageStream(CancellationToken token)
    {
        try
        {
            await foreach (var item in SDK.GetMessageStream(token))
            {
                messageBuffer.Enqueue(item);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            App.Logger.Error(e, $"{e.Message} {e.StackTrace}");
        }
    }

    /// <summary>
    /// Each second it drains at most MaxBatchSize items from each queue, and anything beyond that
    /// waits for later ticks. For example, with a batch size of 500, 1,200 queued events take three
    /// ticks. Ticks where all three batches are empty skip the UI dispatch.
    /// </summary>
    async Task FlushBuffers(CancellationToken token)
    {
        using var periodic = new PeriodicTimer(TimeSpan.FromSeconds(1));

        try
        {
            // Cancelling the token makes WaitForNextTickAsync throw OperationCanceledException,
            // which is caught below.
            while (await periodic.WaitForNextTickAsync(token))
            {
                // Archive messages are polled here rather than streamed, and only this task adds
                // to archiveBuffer.
                foreach (var item in SDK.GetArchiveMessages())
                {
                    archiveBuffer.Enqueue(item);
                }

                var events = DrainUpTo(eventBuffer, MaxBatchSize);
                var messages = DrainUpTo(messageBuffer, MaxBatchSize);
                var archive = DrainUpTo(archiveBuffer, MaxBatchSize);

                if (events.Count == 0
                    && messages.Count == 0
                    && archive.Count == 0)
                {
                    continue;
                }

                // The batches are local lists, so the UI thread never touches the queues. Awaiting
                // the dispatch means the next drain waits until this batch has been applied. The
                // token ties the dispatch to the same cancellation as the loop.
                await Dispatcher.UIThread.InvokeAsync(() =>
                                                      {
                                                          if (events.Count > 0)
                                                          {
                                                              ReadEvent(events);
                                                          }

                                                          if (messages.Count > 0)
                                                          {
                                                              ProcessLiveMessages(messages);
                                                          }

                                                          if (archive.Count > 0)
                                                          {
                                                              ProcessArchiveMessages(archive);
                                                          }

                                                          // Counters are updated once per batch rather than
                                                          // once per item.
                                                          UpdateCounters();
                                                      }, DispatcherPriority.Normal, token);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            App.Logger.Error(e, $"{e.Message} {e.StackTrace}");
        }
    }

    /// <summary>
    /// The capacity is capped at 16 so a large max does not allocate a big list for small batches.
    /// The count is checked before TryDequeue, so a full list stops without taking an item that
    /// would then be lost. With max 0 the result is an empty list.
    /// </summary>
    static List<T> DrainUpTo<T>(ConcurrentQueue<T> queue, int max)
    {
        var list = new List<T>(Math.Min(max, 16));
        while (list.Count < max && queue.TryDequeue(out var item))
        {
            list.Add(item);
        }

        return list;
    }

    #endregion

    /// <summary>
    /// A new list is built on every read.
    /// </summary>
    IEnumerable<Command> Commands => new List<Command>
                                         {
                                             UnblockCommandElement,
                                             BlockCommandElement,
                                             AutoOnCommandElement,
                                             AutoOffCommandElement,
                                             ResetAllCommandElement,
                                             ResetCommandElement,
                                             DisableNotificationCommandElement,
                                             SetTimeCommandElement,
                                             DelayedStartCommandElement,
                                             StartWithoutDelayCommandElement,
                                             StartFireZoneCommandElement,
                                             StartTestEntryCommandElement,
                                             StartTestExitCommandElement,
                                             StopTestCommandElement,
                                             GetVersionCommandElement,
                                             GetAnalogSignalCommandElement,
                                             GetTextForLoadedCommandElement,
                                             GetTextForLoadedConfigurationElement,
                                             StopUpdateTextForLoadedConfigurationElement,
                                             GetDevicesTypeSystemCommandElement,
                                             GetDevicesTypeCommandElement,
                                             StopGetDevicesTypeSystem,
                                             SuspendLaunchCommandElement,
                                             CollectLogsCommandElement,
                                             ExpandAllNodesCommandElement,
                                             CollapseAllNodesCommandElement
                                         };

    public SilentObservableCollection<Event> Events { get; }
    public SilentObservableCollection<Event> ArchiveEvents { get; }

    /// <summary>
    /// Each fill uses its own priority brush while its count is above zero and gray otherwise; for
    /// example, AlarmCount 3 gives the Red brush.
    /// </summary>
    public SolidColorBrush AlarmCountFill => AlarmCount > 0 ? VestaElement.StatusPriorityDic[EPriority.Red] : VestaElement.StatusPriorityDic[EPriority.Gray];

    public SolidColorBrush LaunchCountFill => LaunchCount > 0 ? VestaElement.StatusPriorityDic[EPriority.Violet] : VestaElement.StatusPriorityDic[EPriority.Gray];

    public SolidColorBrush DefectCountFill => DefectCount > 0 ? VestaElement.StatusPriorityDic[EPriority.Yellow] : VestaElement.StatusPriorityDic[EPriority.Gray];

    public SolidColorBrush DisableCountFill => DisableCount > 0 ? VestaElement.StatusPriorityDic[EPriority.LightBlue] : VestaElement.StatusPriorityDic[EPriority.Gray];

    public SolidColorBrush AutoOffCountFill => AutoOffCount > 0 ? VestaElement.StatusPriorityDic[EPriority.LightBlue] : VestaElement.StatusPriorityDic[EPriority.Gray];

    public SolidColorBrush SuspendCountFill => SuspendLaunchCount > 0 ? VestaElement.StatusPriorityDic[EPriority.Violet] : VestaElement.StatusPriorityDic[EPriority.Gray];

    /// <summary>
    /// A named mutex is visible across processes, so another process holding the same port's mutex
    /// blocks this one. While not connected, the method tries to acquire the mutex for 100 ms. If
    /// that fails, it disconnects on the UI thread, blocks until the mutex is free, then reconnects
    /// and releases it. A successful try is released at once and the loop repeats. Any exception
    /// ends the loop silently before the mutex is disposed.
    /// </summary>
    void CheckMutex()
    {
        // The mutex name includes the port name, so each port has its own mutex ('/' is not
        // allowed in a name, so a path like /dev/pts/3 is taken as _dev_pts_3, as the Configurator names it).
        var mut = new Mutex(false, $"LockComPort{ComPort?.Replace('/', '_')}");

        try
        {
            // IsConnect is read again on each pass, so the loop ends once a connect has set it.
            while (!IsConnect)
            {
                if (!mut.WaitOne(100))
                {
                    // ReSharper disable once AccessToDisposedClosure
                    Dispatcher.UIThread.Invoke(() => DisconnectCommand.Execute(null));

                    // No timeout: the thread waits until the other holder releases the mutex.
                    mut.WaitOne();

                    Dispatcher.UIThread.Invoke(() => ConnectCommand.Execute(null));

                    mut.ReleaseMutex();
                }
                else
                {
                    mut.ReleaseMutex();
                }
            }
        }
        catch
        {
            // ignored
        }

        mut.Dispose();
    }

    /// <summary>
    /// Runs once per timer tick. Index cycles through the color table: with 6 entries, Index 5
    /// becomes 6 % 6 = 0. Element info is collected once elements are loaded while neither the name
    /// nor the type query is running. Exceptions are logged, so a failing tick does not stop later
    /// ticks.
    /// </summary>
    void Loop()
    {
        try
        {
            State = SDK.GetMonitoringState();
            Index = ++Index % VestaElement.StatusPriorityDic.Count;
            Elements.ForEachM(item => item.RefreshStatus());

            if (State.HasFlag(VestaSdk.Elements.State.EMonitoringState.GetElements)
                && !State.HasFlag(VestaSdk.Elements.State.EMonitoringState.GetDeviceNames)
                && !State.HasFlag(VestaSdk.Elements.State.EMonitoringState.GetDeviceTypes))
            {
                CollectElementsInfoOnStart();
            }
        }
        catch (Exception e)
        {
            App.Logger.Error(e, $"{e.Message} {e.StackTrace}");
        }
    }

    /// <summary>
    /// Elements are looked up by message Id in the dictionary, and an unknown Id gives a null
    /// element. ToList runs the Select exactly once, so each row receives a single number in
    /// arrival order.
    /// </summary>
    void ProcessLiveMessages(IEnumerable<(EMessageType type, Message message)> messages)
    {
        var events = messages.Select(item =>
                                     {
                                         elementsDictionary.TryGetValue(item.message.Id, out var vestaElement);

                                         return new Event(item, vestaElement) { Number = number++ };
                                     })
                             .ToList();

        // An empty batch leaves the grid untouched and does not change the numbering.
        if (!events.Any())
        {
            return;
        }

        // The Begin and End calls bracket the whole change to Events, with 4000 passed to FIFO.
        GridUpdateServiceEvents.BeginDataUpdate();
        Events.FIFO(events, 4000);
        GridUpdateServiceEvents.EndDataUpdate();
    }

    /// <summary>
    /// Unlike live messages, the element is found by a linear search of Elements and the first
    /// match is taken. Rows are appended with AddRange, without the 4000 argument used for live
    /// events.
    /// </summary>
    void ProcessArchiveMessages(IEnumerable<(EMessageType type, Message message)> archive)
    {
        List<Event> events = archive.Select(item =>
                                            {
                                                var vestaElement = Elements.FirstOrDefault(it => it.Id == item.message.Id);

                                                return new Event(item, vestaElement) { Number = archiveNumber++ };
                                            })
                                    .ToList();

        if (!events.Any())
        {
            return;
        }

        GridUpdateServiceArchiveEvents.BeginDataUpdate();
        ArchiveEvents.AddRange(events);
        GridUpdateServiceArchiveEvents.EndDataUpdate();
    }
}
