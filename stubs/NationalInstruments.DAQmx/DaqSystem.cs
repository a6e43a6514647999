// Stand-in for NI DAQmx (the .NET driver of National Instruments data-acquisition cards), which is
// not served here and has no card on this machine. It holds only what SolriTra's Ni4461 calls. The
// local system lists no devices: loading one, or making a task on one, fails as the driver does
// when the device is not there.
namespace NationalInstruments.DAQmx
{
    public class DaqException : Exception
    {
        public DaqException(string message) : base(message) { }
    }

    public sealed class DaqSystem
    {
        public static DaqSystem Local { get; } = new DaqSystem();

        private readonly Dictionary<string, Device> devices = new();

        public string[] Devices => devices.Keys.ToArray();

        public Device LoadDevice(string name) =>
            devices.TryGetValue(name, out var device) ? device : throw new DaqException($"Device \"{name}\" is not present in the system.");
    }

    public class Device
    {
        public string DeviceID { get; init; } = "";
        public string ProductType { get; init; } = "";
        public long SerialNumber { get; init; }
        public bool IsSimulated { get; init; }
    }

    /// <summary>
    /// One acquisition or generation task on a device's physical channel ("Dev1/ai0").
    /// </summary>
    public class Task : IDisposable
    {
        private readonly string physicalChannel;

        public Task(string physicalChannel, double minimum, double maximum, double sampleRate, int samplesPerChannel)
        {
            var device = physicalChannel.Split('/')[0];
            DaqSystem.Local.LoadDevice(device);
            this.physicalChannel = physicalChannel;
        }

        public double[] ReadMultiSample(int samples) => throw new DaqException($"Channel {physicalChannel} is not available.");

        public void WriteMultiSample(double[] data, bool regenerate) => throw new DaqException($"Channel {physicalChannel} is not available.");

        public void Stop() { }

        public void Dispose() { }
    }
}
