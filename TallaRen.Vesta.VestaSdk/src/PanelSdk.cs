/*
 * Talks to fire panels over one serial or TCP line. A background poll loop, holding the line lock,
 * asks for changes and dispatches each incoming packet to parsers that update an in-memory list of
 * panels and push events and messages into channels the caller reads. Requests that expect data
 * run as jobs, one at a time behind a gate: each sends a frame under the lock, records which reply
 * code it awaits and how many packets, and spins until Dispatch counts them down or the timeout
 * runs out. A panel seen for the first time starts a job that reads its maps and states before it
 * counts as ready. Commands without data are sent and not awaited. Initialize or InitializeTcp
 * must come first; Dispose ends the session and completes the streams.
 */
using System.IO.Ports;
using System.Net.Sockets;
using TallaRen.Vesta.VestaSdk.Elements;
using TallaRen.Vesta.VestaSdk.Elements.Helper;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;

namespace TallaRen.Vesta.VestaSdk;

/// <summary>
/// Drives the line: a poll loop asks the line for pending data (IfChanges) and reads it
/// (GetEventCommand); requests and commands go out as write frames that the panel acknowledges at
/// once, their data arriving later through the poll.
/// A read frame is laid out like a write frame: 80+A, 01, source panel, counter, 00, then packets
/// [L, C, payload] (L counts L and C), then the checksum.
/// </summary>
public sealed class PanelSdk : IPanelSdk
{
    /// <summary>
    /// Highest record index of a panel's event archive (a ring of 1000 records).
    /// </summary>
    private const int MaxEventCount = 999;

    private const byte MainAddress = 0;
    private const byte ConfigRequest = 0x14;
    /// <summary>
    /// Bytes asked for in one memory read; ReadMemory splits longer reads into pieces of this size.
    /// </summary>
    private const int MemoryChunk = 96;

    /// <summary>
    /// Lock for the line: sends and receives, the panel list, the ready set and the reply
    /// bookkeeping fields are guarded by it, and Dispatch runs inside it from the poll loop.
    /// </summary>
    private readonly object line = new();
    private readonly List<Panel> panels = new();
    /// <summary>
    /// Addresses of panels whose start-up job finished; GetMonitoringState reports Init until every
    /// known panel is here.
    /// </summary>
    private readonly HashSet<byte> readyPanels = new();
    /// <summary>
    /// Holds data-bearing requests to one at a time, since there is only one set of reply fields.
    /// </summary>
    private readonly SemaphoreSlim requestGate = new(1, 1);

    /// <summary>
    /// Replaced with fresh channels on each Start, because Dispose completes the old ones.
    /// </summary>
    private ChanneledList<(EEventType, Event.Event)> events = new();
    private ChanneledList<(EMessageType, Message)> messages = new();
    private ChanneledList<(EMessageType, Message)> archive = new();

    private ICommander? commander;
    private ILogger logger = new SilentLogger();
    private byte address;
    /// <summary>
    /// Frame counter handed by reference to every frame builder, always under the line lock.
    /// </summary>
    private byte eventByte;
    private TimeSpan timeout = TimeSpan.FromSeconds(10);
    private bool isAutoReconnect = true;
    private CancellationTokenSource? session;
    private Task? pollTask;
    /// <summary>
    /// Set by the poll loop after each good round and cleared when the line fails; read without the
    /// lock.
    /// </summary>
    private volatile bool linkUp;

    /// <summary>
    /// Reply bookkeeping for the running request: whether a wait is on, how many packets are still
    /// due, and the code awaited.
    /// </summary>
    private bool waitResponse;
    private int needRequestCount;
    private byte expectedReply;
    /// <summary>
    /// Filled by the handler from PanelInfo and Event packets and read by LoadEvents after its
    /// request returns.
    /// </summary>
    private (int lastEvent, int currentEvent) eventInfo;
    private List<byte>? eventPacket;

    private CancellationTokenSource? nameJob;
    private CancellationTokenSource? typeJob;
    private CancellationTokenSource? eventJob;
    /// <summary>
    /// Holds the EMonitoringState of the running job as an int, 0 when none; written by RunJob and
    /// read by GetMonitoringState.
    /// </summary>
    private volatile int jobState;

    #region Connection

    /// <summary>
    /// Any running session is torn down first, so calling Initialize again switches lines.
    /// </summary>
    public bool Initialize(string comPort, byte address = 0, ILogger? logger = null, int timeout = 10, bool isAutoReconnect = true)
    {
        Dispose();
        this.logger = logger ?? new SilentLogger();
        try
        {
            // Opening the port once tells the caller at once whether the line can be had.
            using var probe = new SerialPort(comPort);
            // The using closes the probe at the end of the try, so the port is free again before
            // SerialCommander takes it.
            probe.Open();
        }
        catch (Exception e)
        {
            this.logger.Warn($"Port {comPort}: {e.Message}");
            return false;
        }

        // Only a port that opened gets a session.
        Start(new SerialCommander(comPort, this.logger), address, timeout, isAutoReconnect);
        return true;
    }

    public bool InitializeTcp(string ip, int port, byte address, ILogger? logger = null)
    {
        Dispose();
        this.logger = logger ?? new SilentLogger();
        // The TCP session starts without a port check; the poll loop is already running when the
        // probe below is sent, and the lock keeps the two from interleaving.
        Start(new TcpCommander(ip, port, this.logger), address, 10, true);
        try
        {
            lock (line)
            {
                CommandHelper.IfChanges(commander!, address);
            }

            return true;
        }
        catch (SdkException e)
        {
            this.logger.Warn($"{ip}:{port}: {e.ErrorType}");
            // Only a failed connection counts as failure; any other line error still returns true,
            // and the poll loop keeps retrying.
            return e.ErrorType != SdkException.ErrorTypes.ConnectionFailed;
        }
    }

    /// <summary>
    /// Expects Dispose to have run: it replaces the commander, the settings and the channels, then
    /// starts the poll loop on its own long-running thread with a fresh cancellation token.
    /// </summary>
    private void Start(ICommander newCommander, byte newAddress, int seconds, bool reconnect)
    {
        commander = newCommander;
        address = newAddress;
        timeout = TimeSpan.FromSeconds(seconds);
        isAutoReconnect = reconnect;
        events = new();
        messages = new();
        archive = new();
        session = new CancellationTokenSource();
        var token = session.Token;
        pollTask = Task.Factory.StartNew(() => Poll(token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    /// <summary>
    /// Stops the poll loop and every job, waits up to 10 seconds for the loop to end and releases
    /// the line; completing the channels ends every stream a caller is reading. With no session the
    /// null checks skip each step, so Initialize can always call it first.
    /// </summary>
    public void Dispose()
    {
        session?.Cancel();
        StopJob(ref nameJob);
        StopJob(ref typeJob);
        StopJob(ref eventJob);
        try
        {
            // The wait swallows an AggregateException, so a loop that ended with an error does not
            // stop Dispose.
            pollTask?.Wait(TimeSpan.FromSeconds(10));
        }
        catch (AggregateException)
        {
        }

        commander?.Dispose();
        commander = null;
        session?.Dispose();
        session = null;
        pollTask = null;
        linkUp = false;
        lock (line)
        {
            panels.Clear();
            readyPanels.Clear();
            waitResponse = false;
        }

        events.Complete();
        messages.Complete();
        archive.Complete();
    }

    public EMonitoringState GetMonitoringState()
    {
        if (!linkUp)
        {
            return EMonitoringState.NoConnect;
        }

        lock (line)
        {
            // No panel yet, or a panel whose start-up job has not finished, both read as Init.
            if (panels.Count == 0 || panels.Any(item => !readyPanels.Contains(item.Address)))
            {
                return EMonitoringState.Init;
            }
        }

        // A running job's state wins over Connect; jobState holds an EMonitoringState value, so
        // the cast gives back what RunJob stored.
        return jobState != 0 ? (EMonitoringState)jobState : EMonitoringState.Connect;
    }

    #endregion

    #region Streams

    public IAsyncEnumerable<(EEventType, Event.Event)> GetEventStream(CancellationToken token) => events.ReadAllAsync(token);

    public IAsyncEnumerable<(EMessageType, Message)> GetMessageStream(CancellationToken token) => messages.ReadAllAsync(token);

    public IEnumerable<(EMessageType, Message)> GetArchiveMessages() => archive.ToList();

    #endregion

    #region Poll loop

    private void Poll(CancellationToken token)
    {
        // Starts as up so that the first failure is reported as a lost link.
        var wasUp = true;
        while (!token.IsCancellationRequested)
        {
            try
            {
                lock (line)
                {
                    // Asks whether the line has data and reads it only when it does; the lock
                    // keeps requests from other threads off the line in between.
                    if (CommandHelper.IfChanges(commander!, address))
                    {
                        Dispatch(commander!.SendAndReceive(CommandHelper.GetEventCommand(address)));
                    }
                }

                // Any round that gets through marks the link up again.
                linkUp = wasUp = true;
            }
            catch (SdkException e)
            {
                logger.Error($"Line: {e.ErrorType}");
                // LinkLost runs once per outage, on the first failure after a good round.
                if (wasUp)
                {
                    LinkLost();
                }

                wasUp = false;
                // Without auto-reconnect the loop ends at the first line error, and the session
                // stays down until Initialize is called again.
                if (!isAutoReconnect)
                {
                    return;
                }

                // Waits a second before the next try, or less if the session is cancelled; a
                // normal round waits 50 ms.
                token.WaitHandle.WaitOne(1000);
                continue;
            }
            catch (Exception e) when (e is not OperationCanceledException)
            {
                // Other errors are logged and the loop goes on.
                logger.Exception(e);
            }

            token.WaitHandle.WaitOne(50);
        }
    }

    /// <summary>
    /// The panels are forgotten: when the line is back their state records start them afresh.
    /// </summary>
    private void LinkLost()
    {
        linkUp = false;
        lock (line)
        {
            panels.Clear();
            readyPanels.Clear();
            waitResponse = false;
        }

        // A NoConnect event tells readers of the event stream that the link is down.
        events.Add((EEventType.NoConnect, new Event.Event()));
    }

    private void Dispatch(List<byte> frame)
    {
        // Fewer than six bytes cannot hold the five-byte header and a checksum; a frame failing
        // the XOR check is dropped whole.
        if (frame.Count < 6 || !Helper.ValidateXor(frame))
        {
            logger.Warn("Bad frame: " + string.Join(", ", frame));
            return;
        }

        var source = frame[2];
        var position = 5;
        // The last byte is the checksum, so packets are read up to it. Example: a 9-byte frame
        // with L = 3 at index 5 gives the packet at indexes 6 and 7, and position moves to 8,
        // where the loop stops.
        while (position < frame.Count - 1)
        {
            var length = frame[position];
            // A length under 2, or one running into the checksum, ends the frame; packets already
            // handled stay handled.
            if (length < 2 || position + length > frame.Count - 1)
            {
                logger.Warn($"Bad packet length {length} at {position}");
                return;
            }

            var packet = frame.GetRange(position + 1, length - 1);
            position += length;
            try
            {
                // A failing parser loses only its own packet; the rest of the frame is still read.
                Handle(source, packet);
            }
            catch (Exception e)
            {
                logger.Exception(e);
            }

            // Each packet with the awaited code counts down; when the count reaches zero the
            // request waiting in WaitReply is released, whether or not the handler succeeded.
            if (waitResponse && packet[0] == expectedReply && --needRequestCount <= 0)
            {
                waitResponse = false;
            }
        }
    }

    private void Handle(byte source, List<byte> packet)
    {
        switch ((ECommand)packet[0])
        {
            case ECommand.PanelState:
                // Checked before GetPanel, which adds an unknown panel to the list.
                var known = panels.Any(item => item.Address == packet[1]);
                var panel = GetPanel(packet[1]);
                // Compared by reference, so a message list shared by several parsed events is
                // posted to the message stream only once.
                var sent = new HashSet<List<Message>>();
                foreach (var (type, evt, list) in PanelHelper.ParsePanelEvent(panel, packet, logger))
                {
                    events.Add((type, evt));
                    if (sent.Add(list))
                    {
                        AddMessages(list);
                    }
                }

                panel.LastUpdate = DateTime.Now;
                // The flags event carries the OR of all panels' flags; for example flags 0x1 and
                // 0x4 give 0x5.
                events.Add((EEventType.Flags, new FlagEvent { Flags = panels.Aggregate(0u, (flags, item) => flags | item.Flags) }));
                if (!known)
                {
                    // Only the first state record of a panel starts its start-up job; after
                    // LinkLost the list is empty, so each panel is started again.
                    RunJob(token => StartPanel(panel, token), CancellationToken.None);
                }

                break;
            case ECommand.NewDeviceState:
            case ECommand.DeviceState:
                foreach (var (type, evt, list) in DeviceHelper.ParseDeviceState(GetPanel(source), packet, logger))
                {
                    events.Add((type, evt));
                    AddMessages(list);
                }

                break;
            case ECommand.NewZoneState:
            case ECommand.ZoneState:
                foreach (var (type, evt, list) in ZoneHelper.ParseZoneState(GetPanel(source), packet, logger))
                {
                    events.Add((type, evt));
                    AddMessages(list);
                }

                break;
            case ECommand.PanelConfig:
                // The config packet names its panel at index 2, not through the frame's source.
                events.AddRange(PanelHelper.ParsePanelConfig(GetPanel(packet[2]), packet, logger));
                break;
            case ECommand.DeviceText:
                events.AddRange(DeviceHelper.ParseText(GetPanel(source), packet));
                break;
            case ECommand.ZoneText:
                events.AddRange(ZoneHelper.ParseText(GetPanel(source), packet));
                break;
            case ECommand.PanelText:
                // Makes sure the panel is in the list before ParseText looks through all panels.
                GetPanel(packet[1]);
                events.AddRange(PanelHelper.ParseText(panels, packet));
                break;
            case ECommand.DeviceType:
                events.AddRange(DeviceHelper.UpdateDeviceType(GetPanel(source), packet));
                break;
            case ECommand.AnalogValue:
                events.AddRange(DeviceHelper.UpdateAnalogValue(GetPanel(source), packet, logger));
                break;
            case ECommand.DeviceFirmware:
                DeviceHelper.UpdateFirmwareBoardVersionValue(GetPanel(source), packet);
                break;
            case ECommand.PanelMessage:
                events.AddRange(PanelHelper.ParsePanelMessage(GetPanel(source), packet.GetRange(1, packet.Count - 1), logger));
                break;
            case ECommand.PanelCommand:
                AddMessages(PanelHelper.ParsePanelCommand(GetPanel(source), packet).Item3);
                break;
            case ECommand.PanelInfo:
                // Kept for LoadEvents, which reads it after its request is answered; the Event
                // packet below is kept the same way.
                eventInfo = PanelHelper.GetEventInfo(packet);
                break;
            case ECommand.Event:
                eventPacket = packet;
                break;
            case ECommand.GetUnknownDeviceInfo:
                DeviceHelper.UpdateUnknownDeviceInfo(GetPanel(source), packet);
                break;
            default:
                logger.Warn($"Unknown packet {packet[0]} from panel {source}");
                break;
        }
    }

    /// <summary>
    /// Creates and lists a panel the first time its address is met; called with the line lock held.
    /// </summary>
    private Panel GetPanel(byte panelAddress)
    {
        var panel = panels.FirstOrDefault(item => item.Address == panelAddress);
        if (panel == null)
        {
            panel = new Panel { Address = panelAddress };
            panels.Add(panel);
        }

        return panel;
    }

    /// <summary>
    /// Tags each message with the stream type matching its class; any other class goes out as None.
    /// </summary>
    private void AddMessages(IEnumerable<Message> list)
    {
        foreach (var message in list)
        {
            messages.Add((message switch
            {
                SystemMessage => EMessageType.EvSystemChange,
                DeviceMessage => EMessageType.EvDeviceChange,
                ZoneMessage => EMessageType.EvZoneChange,
                PanelMessage => EMessageType.EvPanelChange,
                _ => EMessageType.None
            }, message));
        }
    }

    #endregion

    #region Requests

    /// <summary>
    /// One request with data at a time: the gate is held from the request until its replies are in.
    /// </summary>
    private Task RunJob(Action<CancellationToken> job, CancellationToken token, int state = 0)
    {
        // The job runs on the thread pool; a token cancelled while waiting at the gate skips the
        // job, and the gate is never taken.
        return Task.Run(() =>
        {
            try
            {
                requestGate.Wait(token);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            // A state of 0 leaves jobState as it is, so short jobs do not change the reported
            // state.
            if (state != 0)
            {
                jobState = state;
            }

            try
            {
                job(token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                logger.Exception(e);
            }
            finally
            {
                // Cleared only if it still holds this job's state, and the gate is released in
                // finally even when the job throws.
                if (state != 0 && jobState == state)
                {
                    jobState = 0;
                }

                requestGate.Release();
            }
        });
    }

    private T Sync<T>(Func<CancellationToken, T> job, CancellationToken token)
    {
        // Runs the job through the gate and blocks the caller until it ends; if the job never
        // runs, the default of T is returned.
        var result = default(T)!;
        RunJob(t => result = job(t), token).Wait();
        return result;
    }

    private void StartJob(ref CancellationTokenSource? job, int state, Action<CancellationToken> action)
    {
        // A new job of the same kind cancels the previous one first; the cancelled one stops at
        // its next token check or while queued at the gate.
        StopJob(ref job);
        job = new CancellationTokenSource();
        RunJob(action, job.Token, state);
    }

    private static void StopJob(ref CancellationTokenSource? job)
    {
        // Cancels without disposing and forgets the source.
        job?.Cancel();
        job = null;
    }

    /// <summary>
    /// Sends a request and waits until count packets of the reply code came in, or the timeout.
    /// </summary>
    private bool Request(ECommand command, List<byte> payload, ECommand reply, CancellationToken token, int count = 1)
    {
        lock (line)
        {
            // Frame building, sending and setting the reply fields happen in one lock, so Dispatch
            // cannot count a packet before the fields are set.
            var bytes = CommandHelper.SendMessageCommand(command, payload, address, ref eventByte, MainAddress);
            commander!.SendCommand(bytes, address);
            expectedReply = (byte)reply;
            needRequestCount = count;
            waitResponse = true;
        }

        return WaitReply(token);
    }

    private bool WaitReply(CancellationToken token) => WaitUntil(() => !waitResponse, token);

    private bool WaitUntil(Func<bool> done, CancellationToken token)
    {
        // Checks done under the line lock every 20 ms until it holds, the token is cancelled
        // (which throws), or the timeout set at start passes.
        var until = DateTime.UtcNow + timeout;
        while (true)
        {
            lock (line)
            {
                if (done())
                {
                    return true;
                }
            }

            token.ThrowIfCancellationRequested();
            // The second test ends the wait once Dispose has dropped the line; on timeout the
            // pending wait is cleared, so later packets are not counted for it.
            if (DateTime.UtcNow > until || !linkUp && commander == null)
            {
                lock (line)
                {
                    waitResponse = false;
                }

                logger.Warn("No reply in time");
                return false;
            }

            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// A new panel: its device and zone maps, then the state of each.
    /// </summary>
    private void StartPanel(Panel panel, CancellationToken token)
    {
        lock (line)
        {
            expectedReply = (byte)ECommand.PanelConfig;
            // GetConfig sets the reply fields through ref, but the wait below is on the panel's
            // loaded flags rather than on the reply count.
            PanelHelper.GetConfig([panel], address, commander!, ref eventByte, ref waitResponse, ref needRequestCount, MainAddress);
        }

        if (!WaitUntil(() => panel.DeviceLoaded && panel.ZoneLoaded, token))
        {
            // A panel whose maps never arrive is not marked ready, so the monitoring state stays
            // Init.
            return;
        }

        // Device states are asked in batches of 40 and zone states in batches of 30, each batch
        // waiting for its replies or the timeout; a batch that times out does not stop the rest.
        foreach (var devices in panel.Devices.ToList().Chunk(40))
        {
            lock (line)
            {
                expectedReply = (byte)ECommand.DeviceState;
                PanelHelper.GetStatusesDevices(devices.ToList(), address, panels, commander!, ref eventByte, ref waitResponse, ref needRequestCount, MainAddress);
            }

            WaitReply(token);
        }

        foreach (var zones in panel.Zones.ToList().Chunk(30))
        {
            lock (line)
            {
                expectedReply = (byte)ECommand.ZoneState;
                PanelHelper.GetStatusesZones(zones.ToList(), address, panels, commander!, ref eventByte, ref waitResponse, ref needRequestCount, MainAddress);
            }

            WaitReply(token);
        }

        lock (line)
        {
            // Only now does the panel count as ready for GetMonitoringState.
            readyPanels.Add(panel.Address);
        }
    }

    private Panel? FindPanel(int panelAddress)
    {
        lock (line)
        {
            return panels.FirstOrDefault(item => item.Address == panelAddress);
        }
    }

    private void RequestNames(Panel panel, IEnumerable<Zone> zones, IEnumerable<Device> devices, CancellationToken token)
    {
        // Names are asked five at a time, zones first, then devices, each batch awaited before the
        // next.
        foreach (var chunk in zones.Chunk(5))
        {
            lock (line)
            {
                expectedReply = (byte)ECommand.ZoneText;
                PanelHelper.UpdateNameZones(chunk.ToList(), address, panel, commander!, ref eventByte, ref waitResponse, ref needRequestCount, MainAddress);
            }

            WaitReply(token);
        }

        foreach (var chunk in devices.Chunk(5))
        {
            lock (line)
            {
                expectedReply = (byte)ECommand.DeviceText;
                PanelHelper.UpdateNameDevices(chunk.ToList(), address, panel, commander!, ref eventByte, ref waitResponse, ref needRequestCount, MainAddress);
            }

            WaitReply(token);
        }
    }

    private void RequestTypes(Panel panel, IEnumerable<Device> devices, CancellationToken token)
    {
        // Types go in batches of 15, each awaited before the next.
        foreach (var chunk in devices.Chunk(15))
        {
            lock (line)
            {
                expectedReply = (byte)ECommand.DeviceType;
                PanelHelper.UpdateTypeDevices(chunk.ToList(), address, panel, commander!, ref eventByte, ref waitResponse, ref needRequestCount, MainAddress);
            }

            WaitReply(token);
        }
    }

    public void UpdateNamePanel(int panel)
    {
        // Even this single request goes through the gate, so it waits behind any running job.
        RunJob(token => Request(ECommand.GetPanelText, [(byte)panel], ECommand.PanelText, token), CancellationToken.None);
    }

    public void UpdateElementsName(int panel)
    {
        StartJob(ref nameJob, (int)EMonitoringState.ReadText, token =>
        {
            // The panel is looked up inside the job, so a panel not yet seen ends the job without
            // requests.
            var item = FindPanel(panel);
            if (item == null)
            {
                return;
            }

            Request(ECommand.GetPanelText, [(byte)panel], ECommand.PanelText, token);
            RequestNames(item, item.Zones.ToList(), item.Devices.ToList(), token);
        });
    }

    public void StopUpdateElementName() => StopJob(ref nameJob);

    public void UpdateNameZone(int panel, int zone)
    {
        RunJob(token =>
        {
            var item = FindPanel(panel);
            if (item != null)
            {
                RequestNames(item, item.Zones.Where(it => it.Address == zone).ToList(), [], token);
            }
        }, CancellationToken.None);
    }

    public void UpdateNameDevice(int panel, int device)
    {
        RunJob(token =>
        {
            var item = FindPanel(panel);
            if (item != null)
            {
                RequestNames(item, [], item.Devices.Where(it => it.Address == device).ToList(), token);
            }
        }, CancellationToken.None);
    }

    public void StartCollectDeviceType(int panel)
    {
        StartJob(ref typeJob, (int)EMonitoringState.ReadType, token =>
        {
            var item = FindPanel(panel);
            if (item != null)
            {
                RequestTypes(item, item.Devices.ToList(), token);
            }
        });
    }

    public void StopLoadDeviceType() => StopJob(ref typeJob);

    public void GetDeviceType(int panel, int device)
    {
        RunJob(token =>
        {
            var item = FindPanel(panel);
            if (item != null)
            {
                RequestTypes(item, item.Devices.Where(it => it.Address == device).ToList(), token);
            }
        }, CancellationToken.None);
    }

    public Dictionary<EAnalogType, byte> GetAnalogValue(int panel, int device)
    {
        return Sync(token =>
        {
            var item = FindPanel(panel);
            if (item == null)
            {
                return new Dictionary<EAnalogType, byte>();
            }

            lock (line)
            {
                // Marks on the panel which device's answer is awaited before the request goes out.
                item.WaitResponseAddress = (byte)device;
                item.WaitResponse = true;
            }

            Request(ECommand.GetAnalogValue, [(byte)device, (byte)panel], ECommand.AnalogValue, token);
            lock (line)
            {
                var found = item.Devices.FirstOrDefault(it => it.Address == device);
                // Returns a copy of the device's analog signals, or an empty map when the panel or
                // device is unknown.
                return found == null ? new Dictionary<EAnalogType, byte>() : new Dictionary<EAnalogType, byte>(found.AnalogSignals);
            }
        }, CancellationToken.None);
    }

    public (byte firmware, byte board) GetFirmwareBoardVersionValue(int panel, int device)
    {
        return Sync(token =>
        {
            var item = FindPanel(panel);
            if (item == null)
            {
                return ((byte)0, (byte)0);
            }

            lock (line)
            {
                item.WaitResponseAddress = (byte)device;
                item.WaitResponse = true;
            }

            Request(ECommand.GetDeviceFirmware, [(byte)device, (byte)panel], ECommand.DeviceFirmware, token);
            lock (line)
            {
                var found = item.Devices.FirstOrDefault(it => it.Address == device);
                // (0, 0) stands for an unknown panel or device.
                return found == null ? ((byte)0, (byte)0) : (found.Firmware, found.BoardVersion);
            }
        }, CancellationToken.None);
    }

    #endregion

    #region Archive

    /// <summary>
    /// A read by count asks for that many of the newest records.
    /// </summary>
    public void StartLoadEvent(int panel, int count) =>
        StartJob(ref eventJob, (int)EMonitoringState.ReadEvent, token => LoadEvents(panel, count, null, token));

    /// <summary>
    /// A read by date asks for the whole archive and relies on the date test to stop.
    /// </summary>
    public void StartLoadEvent(int panel, DateTime from) =>
        StartJob(ref eventJob, (int)EMonitoringState.ReadEvent, token => LoadEvents(panel, MaxEventCount, from, token));

    public void StopLoadEvent() => StopJob(ref eventJob);

    /// <summary>
    /// Reads the archive backwards from the newest record, at most 7 records a request. A read by
    /// date stops at the first record older than from.
    /// </summary>
    private void LoadEvents(int panel, int count, DateTime? from, CancellationToken token)
    {
        if (!Request(ECommand.GetPanelInfo, [(byte)panel], ECommand.PanelInfo, token))
        {
            return;
        }

        // PanelInfo gives the newest record index and the number stored; the total is capped by
        // count, by the records stored and by MaxEventCount.
        var (lastEvent, storedEvents) = eventInfo;
        var total = Math.Min(count, Math.Min(storedEvents, MaxEventCount));
        // The index just before the oldest record to read, handed to the parser; for example
        // lastEvent 5 and total 10 give Ring(-6) = 994.
        var boundary = Ring(lastEvent - total - 1);
        var read = 0;
        var to = lastEvent;
        while (read < total)
        {
            var next = Helper.CalcEvent(read, total);
            var size = next - read;
            lock (line)
            {
                // Cleared before each request so that a packet from an earlier request is never
                // parsed again.
                eventPacket = null;
            }

            // The request carries the panel, the index to read back from as two bytes low first,
            // and the number of records.
            if (!Request(ECommand.GetEvent, [(byte)panel, (byte)to, (byte)(to >> 8), (byte)size], ECommand.Event, token) || eventPacket == null)
            {
                return;
            }

            var (records, _) = PanelHelper.ParseMessages(eventPacket, boundary, to, MaxEventCount, logger);
            var list = records.ToList();
            var kept = from.HasValue ? list.Where(item => item.Item2.DateTime >= from.Value).ToList() : list;
            archive.AddRange(kept);
            // Some records were older than from, so the rest of the archive is older still and
            // reading stops.
            if (kept.Count < list.Count)
            {
                return;
            }

            read = next;
            // The next request starts size records further back, wrapping below 0 to the top of
            // the ring.
            to = Ring(to - size);
        }
    }

    /// <summary>
    /// Maps any int into 0..999, negatives included: Ring(-3) = ((-3 % 1000) + 1000) % 1000 = 997,
    /// and Ring(1003) = 3.
    /// </summary>
    private static int Ring(int index) => ((index % (MaxEventCount + 1)) + MaxEventCount + 1) % (MaxEventCount + 1);

    #endregion

    #region Commands

    private void PanelCommand(byte opcode, int element, int panel)
    {
        // The frame is sent under the lock and no reply is awaited, so commands do not queue
        // behind the gate.
        lock (line)
        {
            var bytes = CommandHelper.SendMessageCommand(ECommand.PanelCommand, [opcode, (byte)element, (byte)panel], address, ref eventByte, MainAddress);
            commander!.SendCommand(bytes, address);
        }
    }

    private void ToAllPanels(byte opcode)
    {
        List<byte> addresses;
        lock (line)
        {
            // The addresses are copied under the lock so that each send can take the lock itself.
            addresses = panels.Select(item => item.Address).ToList();
        }

        // Element 0 is sent along with each panel's address.
        addresses.ForEach(item => PanelCommand(opcode, 0, item));
    }

    public void ResetAll() => ToAllPanels(0x00);

    public void DisableNotification() => ToAllPanels(0x0C);

    public void SetTime(DateTime dateTime)
    {
        lock (line)
        {
            // The time goes out as the bytes Helper builds from dateTime, with no reply awaited.
            var bytes = CommandHelper.SendMessageCommand(ECommand.SetTime, Helper.GetDateTimeInBytes(dateTime).ToList(), address, ref eventByte, MainAddress);
            commander!.SendCommand(bytes, address);
        }
    }

    public void ResetAlarmZone(int panel, int zone) => PanelCommand(0x00, zone, panel);
    public void AutoOnZone(int panel, int zone) => PanelCommand(0x03, zone, panel);
    public void AutoOffZone(int panel, int zone) => PanelCommand(0x04, zone, panel);
    public void DelayedStartZone(int panel, int zone) => PanelCommand(0x05, zone, panel);
    public void StartWithoutDelayZone(int panel, int zone) => PanelCommand(0x06, zone, panel);
    public void SuspendLaunchZone(int panel, int zone) => PanelCommand(0x07, zone, panel);
    public void BlockZone(int panel, int zone) => PanelCommand(0x08, zone, panel);
    public void UnblockZone(int panel, int zone) => PanelCommand(0x09, zone, panel);
    public void BlockDevice(int panel, int device) => PanelCommand(0x0A, device, panel);
    public void UnblockDevice(int panel, int device) => PanelCommand(0x0B, device, panel);
    public void ResetDevice(int panel, int device) => PanelCommand(0x0E, device, panel);
    public void TurnOnDevice(int panel, int device) => PanelCommand(0x0F, device, panel);
    public void TurnOffDevice(int panel, int device) => PanelCommand(0x10, device, panel);

    #endregion

    #region By serial (Configurator)

    /// <summary>
    /// Reader command "type and version" for one serial; the reply is 80, type, version (LE24),
    /// format (LE16), checksum.
    /// </summary>
    private (byte type, uint version, uint format)? GetTypeVersion(uint serial)
    {
        List<byte> reply;
        try
        {
            lock (line)
            {
                // Sent and read under the line lock but outside the gate; SendAndReceive is asked
                // for eight bytes.
                reply = commander!.SendAndReceive(CommandHelper.GetTypeVersionCommand(serial), 8);
            }
        }
        catch (SdkException e)
        {
            logger.Warn($"Serial {serial}: {e.ErrorType}");
            return null;
        }

        if (!Helper.ValidateXor(reply))
        {
            logger.Warn($"Serial {serial}: bad checksum");
            return null;
        }

        // Little-endian fields: version bytes 01 02 03 give 0x030201, and format bytes 10 00 give
        // 0x10.
        var result = (reply[1], (uint)(reply[2] | reply[3] << 8 | reply[4] << 16), (uint)(reply[5] | reply[6] << 8));
        lock (line)
        {
            // A known panel with this serial gets the values stored on it as well.
            var panel = panels.FirstOrDefault(item => item.Serial == serial);
            if (panel != null)
            {
                panel.Type = result.Item1;
                panel.Version = result.Item2;
                panel.Format = result.Item3;
            }
        }

        return result;
    }

    public IEnumerable<(uint serial, uint version, uint formatVersion)> GetVersions(IEnumerable<uint> serials)
    {
        return serials.Select(serial =>
        {
            var info = GetTypeVersion(serial);
            // A serial that could not be read is listed with version and format 0.
            return (serial, info?.version ?? 0, info?.format ?? 0);
        }).ToList();
    }

    public byte GetDeviceType(uint serial, CancellationToken token)
    {
        var info = GetTypeVersion(serial);
        // A throwaway panel carrying only the serial and type, for DeviceHelper to read.
        var panel = new Panel { Serial = serial, Type = info?.type ?? 0 };
        return DeviceHelper.GetDeviceType(panel);
    }

    private Panel? WaitPanel(uint serial, CancellationToken token)
    {
        Panel? panel = null;
        // Waits, up to the timeout, until a panel with this serial has shown up through the poll
        // loop; gives null if none did.
        WaitUntil(() => (panel = panels.FirstOrDefault(item => item.Serial == serial)) != null, token);
        return panel;
    }

    /// <summary>
    /// Reads a block of the panel's memory into Panel.Data: area 0 is the table of its modules
    /// (serial LE24 + address), area 1 the key of the user at access level 2.
    /// </summary>
    private bool ReadMemory(Panel panel, byte area, int length, CancellationToken token)
    {
        // The buffer is cleared first; replies to the reads below fill it through the
        // GetUnknownDeviceInfo handler.
        Array.Clear(panel.Data);
        for (var offset = 0; offset < length; offset += MemoryChunk)
        {
            var payload = Helper.CreateSerial(panel.Serial).ToList();
            // Each read carries the serial, the area, the offset as two bytes low first, and the
            // length; 200 bytes become reads of 96, 96 and 8 at offsets 0, 96 and 192.
            payload.AddRange([area, (byte)offset, (byte)(offset >> 8), (byte)Math.Min(MemoryChunk, length - offset)]);
            if (!Request(ECommand.GetUnknownDeviceInfo, payload, ECommand.GetUnknownDeviceInfo, token))
            {
                return false;
            }
        }

        return true;
    }

    public IEnumerable<(uint, byte)> GetDeviceSerials(uint serial, CancellationToken token)
    {
        return Sync(t =>
        {
            var panel = WaitPanel(serial, t);
            // Area 0 is read over the whole buffer, and the module serials and addresses are then
            // taken from it; any failed read gives an empty list.
            return panel != null && ReadMemory(panel, 0, panel.Data.Length, t)
                ? DeviceHelper.GetSerials(panel).ToList()
                : new List<(uint, byte)>();
        }, token);
    }

    public string? GetAccessKey(uint serial)
    {
        return Sync(token =>
        {
            var panel = WaitPanel(serial, token);
            if (panel == null || !ReadMemory(panel, 1, 8, token))
            {
                return null;
            }

            // The eight key bytes as sixteen hex digits, also kept on the panel.
            panel.AccessKey = Convert.ToHexString(panel.Data, 0, 8);
            return panel.AccessKey;
        }, CancellationToken.None);
    }

    #endregion

    /// <summary>
    /// Default logger that drops everything, used when the caller gives none.
    /// </summary>
    private sealed class SilentLogger : ILogger
    {
        public void Info(string message) { }
        public void Warn(string message) { }
        public void Error(string message) { }
        public void Exception(Exception exception) { }
        public void Debug(string message) { }
    }
}
