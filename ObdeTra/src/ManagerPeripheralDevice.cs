/*
 * Discovers measurement devices over TCP and serial ports, identifies each one by its reply to an
 * identification query, and keeps the connected ones in All. CreateDevice tries the registered
 * device types in registration order. TryConnect probes the network address, and a timer calls
 * Monitor, which drops devices that stop answering, probes serial ports that have newly appeared,
 * and can retry the network. TryConnect and Monitor share scanLocker. Every change to All, and
 * both events, goes through Raise so that it happens on the UI thread.
 */
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace ObdeTra
{
    /// <summary>
    /// Carries the device that was just added to All or removed from it.
    /// </summary>
    public class PeripheralDeviceEventArgs : EventArgs
    {
        public PeripheralDeviceBase Device { get; }
        public PeripheralDeviceEventArgs(PeripheralDeviceBase device) => Device = device;
    }

    /// <summary>
    /// Finds the generators and switches: TryConnect asks IPAddress:Port, monitoring asks the
    /// serial ports that appear (and, with EnableMonitoringNet, the network address again) and
    /// checks that connected devices still answer. A device answering "*IDN?" with the model of a
    /// registered type is connected as that type.
    /// </summary>
    public partial class ManagerPeripheralDevice : ObservableObject
    {
        [ObservableProperty] private string iPAddress = "127.0.0.1";
        [ObservableProperty] private int port = 5025;
        [ObservableProperty] private bool enableMonitoringNet = true;
        [ObservableProperty] private ObservableCollection<PeripheralDeviceBase> all = new();

        /// <summary>
        /// Baud rate applied to every serial port that ScanSerialPorts opens.
        /// </summary>
        public int SerialBaudRate { get; set; } = 115200;
        /// <summary>
        /// Milliseconds used for the TCP connect, the TCP receive timeout and the serial read and
        /// write timeouts, so one silent device holds up a scan for only a bounded time.
        /// </summary>
        public int ConnectTimeout { get; set; } = 1000;

        public event EventHandler<PeripheralDeviceEventArgs>? DeviceConnected;
        public event EventHandler<PeripheralDeviceEventArgs>? DeviceDisconnected;

        /// <summary>
        /// Candidate device types in registration order; CreateDevice returns the first one whose
        /// Matches accepts the reply.
        /// </summary>
        private readonly List<Type> deviceTypes = new();
        /// <summary>
        /// Serial port names already probed; Monitor removes the address of a disconnected device
        /// so that its port is probed again.
        /// </summary>
        private readonly HashSet<string> knownPorts = new();
        /// <summary>
        /// Held by both TryConnect and Monitor, so only one scan or connect attempt runs at a time.
        /// </summary>
        private readonly object scanLocker = new();
        private Timer? timer;

        /// <summary>
        /// Adding the same type twice is ignored; the new() constraint lets CreateDevice build the
        /// type with Activator.
        /// </summary>
        public void RegisterDeviceTypeMonitoring<T>() where T : PeripheralDeviceBase, new()
        {
            if (!deviceTypes.Contains(typeof(T)))
                deviceTypes.Add(typeof(T));
        }

        /// <summary>
        /// A fresh instance of each registered type is built only to call Matches; instances that
        /// do not match are dropped, and null means no type recognised the reply.
        /// </summary>
        private PeripheralDeviceBase? CreateDevice(string identification)
        {
            foreach (var type in deviceTypes)
            {
                var device = (PeripheralDeviceBase)Activator.CreateInstance(type)!;
                if (device.Matches(identification)) return device;
            }
            return null;
        }

        /// <summary>
        /// Connects the device at IPAddress:Port unless it is already connected; true when one is.
        /// </summary>
        public bool TryConnect()
        {
            lock (scanLocker)
            {
                string address = $"{IPAddress}:{Port}";
                if (All.Any(d => d.Address == address)) return true;
                if (!PeripheralDeviceBase.TryOpenTcp(IPAddress, Port, ConnectTimeout, out var client)) return false;
                // Limits each read during identification to ConnectTimeout ms instead of waiting
                // indefinitely for a device that never answers.
                client!.ReceiveTimeout = ConnectTimeout;
                var stream = client.GetStream();
                // AutoFlush sends each command immediately, and NewLine ends every command with a
                // line feed.
                var identification = PeripheralDeviceBase.Identify(new StreamReader(stream), new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" });
                var device = identification == null ? null : CreateDevice(identification);
                if (device == null)
                {
                    // An unrecognised or silent device is closed here; on success, Attach hands
                    // the client to the device and this method does not dispose it.
                    client.Dispose();
                    return false;
                }
                device.Attach(client, address, identification!);
                Connected(device);
                return true;
            }
        }

        /// <summary>
        /// Task.Run keeps the blocking socket work off the UI thread; the generated command sends
        /// exceptions to the task scheduler instead of rethrowing them.
        /// </summary>
        [RelayCommand(FlowExceptionsToTaskScheduler = true)]
        private Task TryConnectAsync() => Task.Run(TryConnect);

        /// <summary>
        /// Repeats the search every period ms.
        /// </summary>
        public void StartMonitoring(int period)
        {
            timer?.Dispose();
            // A due time of 0 runs the first scan immediately; a tick that arrives while an
            // earlier scan still holds the lock is skipped by Monitor.
            timer = new Timer(_ => Monitor(), null, 0, period);
        }

        public void StopMonitoring()
        {
            timer?.Dispose();
            timer = null;
        }

        private void Monitor()
        {
            // TryEnter is used instead of lock so that overlapping timer ticks return at once
            // rather than queuing up behind each other.
            if (!Monitor_TryEnter()) return;
            try
            {
                // Iterates a snapshot, because removals are posted to the UI thread and can change
                // All during the loop.
                foreach (var device in All.ToArray())
                {
                    // A device counts as gone when it reports itself disconnected or gives an
                    // empty reply to the identification query.
                    if (!device.IsConnected || string.IsNullOrEmpty(device.Query("*IDN?")))
                    {
                        device.Disconnect();
                        knownPorts.Remove(device.Address);
                        Raise(() =>
                        {
                            All.Remove(device);
                            DeviceDisconnected?.Invoke(this, new PeripheralDeviceEventArgs(device));
                        });
                    }
                }
                ScanSerialPorts();
                // TryConnect takes scanLocker again; the monitor is re-entrant for the thread that
                // already holds it, so this nested call does not block.
                if (EnableMonitoringNet)
                    TryConnect();
            }
            finally
            {
                System.Threading.Monitor.Exit(scanLocker);
            }
        }

        private bool Monitor_TryEnter() => System.Threading.Monitor.TryEnter(scanLocker);

        /// <summary>
        /// Only ports that were not there at the last scan are asked, so a port without a device
        /// is not reopened every period.
        /// </summary>
        private void ScanSerialPorts()
        {
            string[] names;
            try { names = SerialPort.GetPortNames(); } catch (Exception) { return; }
            // Forgets ports that have vanished, so a port that is unplugged and plugged back in
            // gets probed again. For example, known {COM3, COM4} and current {COM4, COM5} leave
            // {COM4}, and only COM5 is opened below.
            knownPorts.IntersectWith(names);
            foreach (var name in names)
            {
                // Add returns false for a port already probed, including one that failed, so that
                // port is skipped until it drops out of the list.
                if (!knownPorts.Add(name)) continue;
                var serial = new SerialPort(name, SerialBaudRate) { NewLine = "\n", ReadTimeout = ConnectTimeout, WriteTimeout = ConnectTimeout };
                try
                {
                    serial.Open();
                    var identification = PeripheralDeviceBase.Identify(new PeripheralDeviceBase.SerialLineReader(serial), new PeripheralDeviceBase.SerialLineWriter(serial));
                    var device = identification == null ? null : CreateDevice(identification);
                    if (device == null)
                    {
                        serial.Dispose();
                        continue;
                    }
                    device.Attach(serial, identification!);
                    Connected(device);
                }
                catch (Exception)
                {
                    // A port that cannot be opened, or that throws during identification, is
                    // closed but stays in knownPorts.
                    serial.Dispose();
                }
            }
        }

        private void Connected(PeripheralDeviceBase device)
        {
            Raise(() =>
            {
                All.Add(device);
                DeviceConnected?.Invoke(this, new PeripheralDeviceEventArgs(device));
            });
        }

        /// <summary>
        /// Lists and handlers belong to the UI thread.
        /// </summary>
        private static void Raise(Action action)
        {
            // On the UI thread the action runs immediately; from timer or task threads it is
            // posted, so All and the events change only after the caller has moved on.
            if (Dispatcher.UIThread.CheckAccess())
                action();
            else
                Dispatcher.UIThread.Post(action);
        }
    }
}
