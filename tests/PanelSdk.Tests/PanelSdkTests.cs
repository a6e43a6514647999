/*
 * Exercises PanelSdk directly against the StandIn fixture. Frame building and parsing are checked
 * offline; polling, commands, archive loads and memory reads run over TCP, and one test uses the
 * fixture's pseudo-terminal as a serial line. Session owns one PanelSdk and, once Read is called,
 * drains its event and message streams into queues on background tasks. A test issues a call, then
 * polls those queues with WaitFor until the matching record shows up. Disposing a session cancels
 * the readers before disposing the SDK.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.VestaSdk.Elements;
using TallaRen.Vesta.VestaSdk.Elements.Helper;
using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;
using Xunit;
using SdkEvent = TallaRen.Vesta.VestaSdk.Event.Event;
using Sdk = TallaRen.Vesta.VestaSdk.PanelSdk;

namespace PanelSdk.Tests;

public sealed class PanelSdkTests : IClassFixture<StandIn>
{
    private readonly StandIn standIn;

    public PanelSdkTests(StandIn standIn) => this.standIn = standIn;

    /// <summary>
    /// Keeps Info, Warn, Error and exception messages in one queue, in arrival order, so a test can
    /// search what the SDK logged. Debug output is dropped.
    /// </summary>
    private sealed class Log : ILogger
    {
        public readonly ConcurrentQueue<string> Lines = new();
        public void Info(string message) => Lines.Enqueue(message);
        public void Warn(string message) => Lines.Enqueue(message);
        public void Error(string message) => Lines.Enqueue(message);
        public void Exception(Exception exception) => Lines.Enqueue(exception.Message);
        public void Debug(string message) { }
    }

    /// <summary>A PanelSdk with its event and message streams read into queues.</summary>
    private sealed class Session : IDisposable
    {
        public readonly Sdk Sdk = new();
        public readonly ConcurrentQueue<(EEventType type, SdkEvent evt)> Events = new();
        public readonly ConcurrentQueue<(EMessageType type, Message message)> Messages = new();
        public readonly Log Log = new();
        private readonly CancellationTokenSource cts = new();

        /// <summary>
        /// Each stream is read on its own task until the token is cancelled. The tasks are never
        /// awaited, and items are enqueued from those threads while tests read the queues.
        /// </summary>
        public void Read()
        {
            Task.Run(async () => { await foreach (var item in Sdk.GetEventStream(cts.Token)) Events.Enqueue(item); });
            Task.Run(async () => { await foreach (var item in Sdk.GetMessageStream(cts.Token)) Messages.Enqueue(item); });
        }

        public void Dispose()
        {
            // Cancelling first ends both readers' loops before the SDK they read from is disposed.
            cts.Cancel();
            Sdk.Dispose();
        }
    }

    /// <summary>
    /// Blocks the test thread, checking every 50 ms until the deadline and once more at the end.
    /// These are plain facts, with no UI thread that needs to stay free.
    /// </summary>
    private static bool WaitFor(Func<bool> condition, int seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < until)
        {
            if (condition()) return true;
            Thread.Sleep(50);
        }

        return condition();
    }

    /// <summary>
    /// line lets a test aim at its own StandIn instance instead of the shared one.
    /// </summary>
    private Session Connect(StandIn? line = null)
    {
        var session = new Session();
        // Initialisation has to succeed before the readers start; the test then waits for the
        // first Connect state.
        Assert.True(session.Sdk.InitializeTcp("127.0.0.1", (line ?? standIn).Port, 0, session.Log));
        session.Read();
        Assert.True(WaitFor(() => session.Sdk.GetMonitoringState() == EMonitoringState.Connect));
        return session;
    }

    private static IEnumerable<DeviceEvent> Devices(Session s) => s.Events.Select(e => e.evt).OfType<DeviceEvent>();

    [Fact]
    public void PanelFrameChecksumAndParseRoundTrip()
    {
        byte counter = 5;
        List<byte> record = [1, 0, 2, 0, 1, 0, 0, 0, 0x19, 0x00, 4, 0, 0, 0, 0, 0xE5, 0x2A, 0x9D];
        // Building the frame advances the counter by one, from 5 to 6.
        var frame = CommandHelper.SendMessageCommand(ECommand.PanelState, record, 3, ref counter, 0);

        // The checksum byte makes the XOR over the whole frame come to zero.
        Assert.True(Helper.ValidateXor(frame));
        Assert.Equal(0, frame.GetXor());
        Assert.Equal(6, counter);
        var panel = new Panel { Address = 1 };
        // ParsePanelEvent reads the slice from index 6, leaving out the last byte. It returns
        // pairs whose second item is the event, and it also writes the panel's Flags.
        var evt = (PanelEvent)PanelHelper.ParsePanelEvent(panel, frame.GetRange(6, frame.Count - 7), new Log()).Single().Item2;
        Assert.Equal(0x9D2AE5u, evt.Serial);
        Assert.Equal((2, 1), (evt.AlarmCount, evt.DefectCount));
        Assert.Equal(EPanelState.Fire | EPanelState.AutoOff | EPanelState.Attention, evt.NewStates);
        Assert.Equal(4u, panel.Flags);

        var time = new DateTime(2024, 11, 5, 13, 47, 21);
        // Encoding a time to bytes and decoding it back gives the same time, to the second.
        Assert.Equal(time, Helper.GetDateTimeInBytes(time).ToList().GetDateTime());
    }

    [Fact]
    public void TcpPollFillsPanelDeviceAndZoneStates()
    {
        using var s = Connect();

        // One poll cycle reports the panel serial, all four devices as Ok, zone 1 as AutoOn and at
        // least one flag event.
        Assert.True(WaitFor(() => s.Events.Any(e => e.evt is PanelEvent { Serial: 10300101 })));
        Assert.All(new byte[] { 1, 2, 3, 4 }, a => Assert.Contains(Devices(s), d => d.DeviceAddress == a && d.NewState == EDeviceState.Ok));
        Assert.Contains(s.Events.Select(e => e.evt).OfType<ZoneEvent>(), z => z.ZoneAddress == 1 && z.NewState == EZoneState.AutoOn);
        Assert.Contains(s.Events, e => e.type == EEventType.Flags);
    }

    /// <summary>The line's flag row: every flag event carries the flags of all panels, not those of the panel that last reported.</summary>
    [Fact]
    public void FlagEventsCarryTheFlagsOfEveryPanel()
    {
        var config = Path.GetTempFileName();
        // Only panel 1 is given global flags (5); panel 2 has none.
        File.WriteAllText(config, """{"panels":[{"address":1,"serial":10300101,"globalFlags":5},{"address":2,"serial":10300102}]}""");
        using var line = new StandIn($"--config {config}");
        using var s = Connect(line);

        // Waiting for panel 2's event ensures both panels have been polled. The queue is then
        // cleared, so only flag events from later cycles are checked, and each of those must carry
        // 5.
        Assert.True(WaitFor(() => s.Events.Any(e => e.evt is PanelEvent { Serial: 10300102 })));
        s.Events.Clear();
        Assert.True(WaitFor(() => s.Events.Count(e => e.type == EEventType.Flags) >= 4));
        Assert.All(s.Events.Select(e => e.evt).OfType<FlagEvent>(), flags => Assert.Equal(5u, flags.Flags));
        File.Delete(config);
    }

    [Fact]
    public void CommandChangesTheStateTheNextPollReports()
    {
        using var s = Connect();

        // Blocking device 3 on panel 1 shows up three ways: a device event to Block, a system
        // message naming "1.3", and a device-change message.
        s.Sdk.BlockDevice(1, 3);
        Assert.True(WaitFor(() => Devices(s).Any(d => d.DeviceAddress == 3 && d.NewState == EDeviceState.Block)));
        Assert.True(WaitFor(() => s.Messages.Any(m => m.message is SystemMessage { MessageType: ESystemMessageType.EvsysBlockDevice, ZoneAddress: "1.3" })));
        Assert.Contains(s.Messages, m => m.type == EMessageType.EvDeviceChange && m.message is DeviceMessage { DeviceAddress: 3, State: EDeviceState.Block });

        s.Sdk.UnblockDevice(1, 3);
        // The unblock event carries the previous state as OldState.
        Assert.True(WaitFor(() => Devices(s).Any(d => d.DeviceAddress == 3 && d.OldState == EDeviceState.Block && d.NewState == EDeviceState.Ok)));
    }

    [Fact]
    public void ArchiveLoadsByCountNewestFirstAndByDate()
    {
        using var s = Connect();

        // Starts a load, then gathers archive records until the monitoring state returns to
        // Connect. The 300 ms pause lets the load move the state off Connect first; without it,
        // the wait could end before any record is read. The archive is drained once more
        // afterwards for records that arrived along with the state change.
        List<(EMessageType, Message)> Load(Action start)
        {
            var archive = new List<(EMessageType, Message)>();
            start();
            Thread.Sleep(300);
            Assert.True(WaitFor(() =>
            {
                archive.AddRange(s.Sdk.GetArchiveMessages());
                return s.Sdk.GetMonitoringState() == EMonitoringState.Connect;
            }));
            archive.AddRange(s.Sdk.GetArchiveMessages());
            return archive;
        }

        // A count of 3 gives the newest three records. A count of 100 takes the whole seeded
        // archive, at least 7 records newest first, so its first three must equal the short load.
        var newest = Load(() => s.Sdk.StartLoadEvent(1, 3));
        var all = Load(() => s.Sdk.StartLoadEvent(1, 100));
        Assert.Equal(3, newest.Count);
        Assert.True(all.Count >= 7);
        Assert.Equal(all.Take(3).Select(m => (m.Item2.DateTime, m.Item2.ToString())), newest.Select(m => (m.Item2.DateTime, m.Item2.ToString())));
        Assert.Equal(all.OrderByDescending(m => m.Item2.DateTime).Select(m => m.Item2.DateTime), all.Select(m => m.Item2.DateTime));
        Assert.Contains(all, m => m.Item1 == EMessageType.EvSystemChange && m.Item2 is SystemMessage { MessageType: ESystemMessageType.EvsysPowerOn });

        // The seeded archive holds one record per zone, zone 1 before zone 2.
        var from = all.Single(m => m.Item2 is ZoneMessage { ZoneAddress: 2 }).Item2.DateTime;
        // Loading from zone 2's record time keeps every record at or after it. Since the full list
        // is newest first, TakeWhile counts exactly those, and zone 1's older record is left out.
        var since = Load(() => s.Sdk.StartLoadEvent(1, from));
        Assert.Equal(all.TakeWhile(m => m.Item2.DateTime >= from).Count(), since.Count);
        Assert.Contains(since, m => m.Item2 is ZoneMessage { ZoneAddress: 2 });
        Assert.DoesNotContain(since, m => m.Item2 is ZoneMessage { ZoneAddress: 1 });
    }

    [Fact]
    public void NamesAndDeviceTypesComeFromThePanel()
    {
        using var s = Connect();

        // Names are read from panel 1 and arrive as TextForLoaded on the device, panel and zone
        // events.
        s.Sdk.UpdateElementsName(1);
        Assert.True(WaitFor(() => Devices(s).Any(d => d.DeviceAddress == 2 && d.TextForLoaded == "Извещатель 2")));
        Assert.True(WaitFor(() => s.Events.Any(e => e.evt is PanelEvent { TextForLoaded: "ППК 1" })));
        Assert.Contains(s.Events.Select(e => e.evt).OfType<ZoneEvent>(), z => z.ZoneAddress == 2 && z.TextForLoaded == "Зона 2");

        // Collecting device types reports each device's type and serial; device 1 comes back as
        // IPD.
        s.Sdk.StartCollectDeviceType(1);
        Assert.True(WaitFor(() => Devices(s).Any(d => d.DeviceAddress == 1 && d.DeviceType == EPollerDeviceType.IPD && d.Serial == 1900101)));
    }

    [Fact]
    public void AnalogValueAndFirmwareAreAnsweredSynchronously()
    {
        using var s = Connect();

        // These calls return their result directly rather than through the streams: the analog
        // reading as a map by kind, and the firmware and board versions as a pair for device 2.
        var analog = s.Sdk.GetAnalogValue(1, 1);
        Assert.Equal(95, analog[EAnalogType.Temp]);
        Assert.Equal(12, analog[EAnalogType.Smoke]);
        Assert.Equal(((byte)12, (byte)2), s.Sdk.GetFirmwareBoardVersionValue(1, 2));
    }

    [Fact]
    public void ModuleSerialsAndAccessKeyAreReadFromPanelMemory()
    {
        using var s = Connect();

        // Each module serial comes paired with its device address, 1 to 4, in address order. The
        // access key is compared as the exact text the SDK returns.
        var serials = s.Sdk.GetDeviceSerials(10300101, CancellationToken.None).ToList();
        Assert.Equal([(1900101u, (byte)1), (1900102u, (byte)2), (1900103u, (byte)3), (1900104u, (byte)4)], serials);
        Assert.Equal("000584FBF5B2ABF1", s.Sdk.GetAccessKey(10300101));
    }

    [Fact]
    public void SerialLineOverPseudoTerminalPollsAndReadsVersions()
    {
        using var s = new Session();
        // Sets up the serial connection over the fixture's pseudo-terminal path, allowing a longer
        // 30-second wait for the first poll over that line.
        Assert.True(s.Sdk.Initialize(standIn.PtyPath, 0, s.Log, 10, false));
        s.Read();
        Assert.True(WaitFor(() => s.Sdk.GetMonitoringState() == EMonitoringState.Connect, 30));
        Assert.Contains(s.Events, e => e.evt is PanelEvent { Serial: 10300101 });

        // Versions come back as one tuple per requested serial.
        Assert.Equal([(10300101u, 305u, 3u)], s.Sdk.GetVersions([10300101]));
        Assert.Equal(1, s.Sdk.GetDeviceType(10300101, CancellationToken.None));
    }

    [Fact]
    public void RefusedConnectionIsReportedAsNoConnect()
    {
        // Binding to port 0 gets a free port from the system. Stopping the listener leaves nothing
        // listening there, so the connection is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        using var s = new Session();
        // Initialisation reports failure and sets NoConnect at once. The readers started
        // afterwards still receive a NoConnect event, and the log names ConnectionFailed.
        Assert.False(s.Sdk.InitializeTcp("127.0.0.1", port, 0, s.Log));
        s.Read();
        Assert.Equal(EMonitoringState.NoConnect, s.Sdk.GetMonitoringState());
        Assert.True(WaitFor(() => s.Events.Any(e => e.type == EEventType.NoConnect)));
        Assert.Contains(s.Log.Lines, l => l.Contains("ConnectionFailed"));
    }

    [Fact]
    public void FrameWithBadChecksumGetsNoAcknowledgement()
    {
        // TcpCommander sends a single frame straight to the fixture, outside PanelSdk.
        using var commander = new TcpCommander("127.0.0.1", standIn.Port, new Log());
        byte counter = 0;
        var frame = CommandHelper.SendMessageCommand(ECommand.PanelCommand, [0x0C, 0, 1], 0, ref counter, 0);
        // Flipping bits in the last byte breaks the frame's XOR, so no acknowledgement comes back
        // and SendCommand throws with WrongAnswer.
        frame[^1] ^= 0x5A;

        var error = Assert.Throws<SdkException>(() => commander.SendCommand(frame, 0));
        Assert.Equal(SdkException.ErrorTypes.WrongAnswer, error.ErrorType);
    }
}
