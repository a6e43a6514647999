using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Net.Sockets;

namespace ObdeTra
{
    /// <summary>
    /// A generator or switch driven by SCPI text lines over a serial port or a TCP socket. A
    /// device class names the model its "*IDN?" reply carries (second comma field); the manager
    /// picks the class by it.
    /// </summary>
    public abstract class PeripheralDeviceBase
    {
        public abstract string Model { get; }

        /// <summary>
        /// "*IDN?" reply of the connected device.
        /// </summary>
        public string Identification { get; private set; } = "";

        /// <summary>
        /// Port name or "address:port".
        /// </summary>
        public string Address { get; private set; } = "";

        public int ReadTimeout { get; set; } = 1000;

        /// <summary>
        /// Longest time a reply has taken so far, ms.
        /// </summary>
        public long MaxReadTime { get; private set; }

        public bool IsConnected => reader != null;

        private readonly object locker = new object();
        private IDisposable? connection;
        private TextReader? reader;
        private TextWriter? writer;

        internal static bool TryOpenTcp(string host, int port, int timeout, out TcpClient? client)
        {
            client = new TcpClient();
            try
            {
                if (client.ConnectAsync(host, port).Wait(timeout) && client.Connected)
                    return true;
            }
            catch (Exception) { }
            client.Dispose();
            client = null;
            return false;
        }

        internal void Attach(TcpClient client, string address, string identification)
        {
            client.ReceiveTimeout = ReadTimeout;
            var stream = client.GetStream();
            Attach(client, new StreamReader(stream), new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" }, address, identification);
        }

        internal void Attach(SerialPort port, string identification)
        {
            port.ReadTimeout = ReadTimeout;
            Attach(port, new SerialLineReader(port), new SerialLineWriter(port), port.PortName, identification);
        }

        private void Attach(IDisposable connection, TextReader reader, TextWriter writer, string address, string identification)
        {
            this.connection = connection;
            this.reader = reader;
            this.writer = writer;
            Address = address;
            Identification = identification;
        }

        /// <summary>
        /// Asks a fresh line for "*IDN?" and returns its reply, or null when nothing answers.
        /// </summary>
        internal static string? Identify(TextReader reader, TextWriter writer)
        {
            try
            {
                writer.WriteLine("*IDN?");
                var reply = reader.ReadLine();
                return string.IsNullOrWhiteSpace(reply) ? null : reply.Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True when the reply names this class's model.
        /// </summary>
        internal bool Matches(string identification)
        {
            var fields = identification.Split(',');
            return fields.Length > 1 && string.Equals(fields[1].Trim(), Model, StringComparison.OrdinalIgnoreCase);
        }

        public void Disconnect()
        {
            lock (locker)
            {
                connection?.Dispose();
                connection = null;
                reader = null;
                writer = null;
            }
        }

        public void SendCommand(string command)
        {
            lock (locker)
            {
                try
                {
                    writer?.WriteLine(command);
                }
                catch (Exception)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// The next reply line; empty when the device does not answer in time.
        /// </summary>
        public string ReadResponse()
        {
            lock (locker)
            {
                if (reader == null) return "";
                var watch = Stopwatch.StartNew();
                try
                {
                    return reader.ReadLine()?.Trim() ?? "";
                }
                catch (Exception ex) when (ex is IOException or TimeoutException or InvalidOperationException)
                {
                    return "";
                }
                finally
                {
                    MaxReadTime = Math.Max(MaxReadTime, watch.ElapsedMilliseconds);
                }
            }
        }

        public string Query(string command)
        {
            lock (locker)
            {
                SendCommand(command);
                return ReadResponse();
            }
        }

        /// <summary>
        /// Sets "command value" and returns the value the device then reports; the requested
        /// value when it reports none. An empty command is a setting this device lacks.
        /// </summary>
        public double SetParameters(string command, double value) => SetParameters(command, value, "");

        /// <summary>
        /// As above, with the unit written after the value.
        /// </summary>
        public double SetParameters(string command, double value, string units)
        {
            if (string.IsNullOrEmpty(command)) return value;
            lock (locker)
            {
                SendCommand($"{command} {value.ToString(CultureInfo.InvariantCulture)}{(string.IsNullOrEmpty(units) ? "" : " " + units)}");
                var reply = Query(command + "?");
                return double.TryParse(reply, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : value;
            }
        }

        /// <summary>
        /// Sets a switch written as valueTrue/valueFalse and returns the state the device reports.
        /// </summary>
        public bool SetParameters(string command, bool value, string valueTrue, string valueFalse)
        {
            if (string.IsNullOrEmpty(command)) return value;
            lock (locker)
            {
                SendCommand($"{command} {(value ? valueTrue : valueFalse)}");
                var reply = Query(command + "?");
                if (string.Equals(reply, valueTrue, StringComparison.OrdinalIgnoreCase)) return true;
                if (string.Equals(reply, valueFalse, StringComparison.OrdinalIgnoreCase)) return false;
                return value;
            }
        }

        /// <summary>
        /// Sets a text value and returns what the device reports.
        /// </summary>
        public string SetParameters(string command, string value)
        {
            if (string.IsNullOrEmpty(command)) return value;
            lock (locker)
            {
                SendCommand($"{command} {value}");
                return Query(command + "?");
            }
        }

        internal sealed class SerialLineReader : TextReader
        {
            private readonly SerialPort port;
            public SerialLineReader(SerialPort port) => this.port = port;
            public override string? ReadLine() => port.ReadLine();
        }

        internal sealed class SerialLineWriter : TextWriter
        {
            private readonly SerialPort port;
            public SerialLineWriter(SerialPort port) => this.port = port;
            public override System.Text.Encoding Encoding => port.Encoding;
            public override void WriteLine(string? value) => port.WriteLine(value ?? "");
        }
    }

    /// <summary>
    /// Stanford Research SG384 RF signal generator.
    /// </summary>
    public class SG384 : PeripheralDeviceBase { public override string Model => "SG384"; }

    /// <summary>
    /// ПАРНАС-НЧ switch.
    /// </summary>
    public class SolbeLia : PeripheralDeviceBase { public override string Model => "SolbeLia"; }

    /// <summary>
    /// Two-by-four switch (groups A and B).
    /// </summary>
    public class PelvizaCom2x4 : PeripheralDeviceBase { public override string Model => "PelvizaCom2x4"; }

    /// <summary>
    /// ГС-12 generator with its output switch.
    /// </summary>
    public class PelvizaGS12 : PeripheralDeviceBase { public override string Model => "PelvizaGS12"; }

    public class PelvizaGS12m : PeripheralDeviceBase { public override string Model => "PelvizaGS12m"; }

    public class PelvizaGS12mModulations : PeripheralDeviceBase { public override string Model => "PelvizaGS12mModulations"; }

    public class PelvizaEcho12 : PeripheralDeviceBase { public override string Model => "PelvizaEcho12"; }

    public class PelvizaEcho12e : PeripheralDeviceBase { public override string Model => "PelvizaEcho12e"; }

    /// <summary>
    /// ПАРНАС-ВЧ switch.
    /// </summary>
    public class PelvizaHF : PeripheralDeviceBase { public override string Model => "PelvizaHF"; }
}
