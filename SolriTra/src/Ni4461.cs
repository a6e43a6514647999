using SyvaRa;
using NationalInstruments.DAQmx;

namespace SolriTra;

/// <summary>
/// The NI PCI-4461 cards the DAQmx driver knows of.
/// </summary>
public static class NI_PCI4461
{
    public static List<string> GetListDevices()
    {
        var list = new List<string>();
        foreach (var name in DaqSystem.Local.Devices)
        {
            if (DaqSystem.Local.LoadDevice(name).ProductType.Contains("4461"))
                list.Add(name);
        }
        return list;
    }
}

/// <summary>
/// NI PCI-4461 through the DAQmx driver: two inputs AI0/AI1 and two outputs AO0/AO1, up to
/// 204.8 kS/s.
/// </summary>
public class Ni4461 : AdcDacBase
{
    private readonly string device;
    private NationalInstruments.DAQmx.Task? readTask;
    private NationalInstruments.DAQmx.Task? writeTask;
    private readonly ManualResetEventSlim stopWrite = new ManualResetEventSlim(false);

    public bool IsSimulated { get; private set; }

    public Ni4461(string device)
    {
        this.device = device;
        Name = device;
        SampleRateMaximum = 204800;
        VoltagePhantomPower = 0;
    }

    public override bool Init()
    {
        try
        {
            var info = DaqSystem.Local.LoadDevice(device);
            Name = $"NI {info.ProductType} ({device})";
            // In decimal, as the key check reads the key's serial (its eight hex digits as a 32-bit number).
            SerialNumber = ((int)info.SerialNumber).ToString();
            IsSimulated = info.IsSimulated;
            return true;
        }
        catch (DaqException)
        {
            return false;
        }
    }

    private string InputChannelName => $"{device}/ai{(InputChannel.Type == ChannelInput.Types.AI0 ? 0 : 1)}";
    private string OutputChannelName => $"{device}/ao{(OutputChannel.Type == ChannelOutput.Types.AO0 ? 0 : 1)}";

    protected override System.Threading.Tasks.Task UpdateParameters()
    {
        readTask?.Dispose();
        readTask = null;
        try
        {
            readTask = new NationalInstruments.DAQmx.Task(InputChannelName, InputLimitRange.Minimum, InputLimitRange.Maximum, SampleRate, (int)sampleCountAI);
        }
        catch (DaqException ex)
        {
            BaseMessages.ShowMessageDeviceNotAviableAsync(Name);
        }
        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected override List<double>? ReadData()
    {
        if (readTask == null) return null;
        try
        {
            return readTask.ReadMultiSample((int)sampleCountAI).ToList();
        }
        catch (DaqException)
        {
            return null;
        }
    }

    protected override void StopRead()
    {
        readTask?.Stop();
    }

    protected override void WriteData(TypeSignal.Types typeGenerateSignal, double freq, double amplitude, double offset)
    {
        stopWrite.Reset();
        double[] samples = typeGenerateSignal == TypeSignal.Types.Sin
            ? Tools.SinGen((int)sampleCountAO, SampleRate, freq, amplitude, offset)
            : Tools.SquareGen((int)sampleCountAO, SampleRate, freq, amplitude, offset);
        try
        {
            writeTask = new NationalInstruments.DAQmx.Task(OutputChannelName, OutputLimitRange.Minimum, OutputLimitRange.Maximum, SampleRate, samples.Length);
            writeTask.WriteMultiSample(samples, true);
            stopWrite.Wait();
        }
        catch (DaqException)
        {
        }
        finally
        {
            writeTask?.Stop();
            writeTask?.Dispose();
            writeTask = null;
        }
    }

    protected override void StopWrite()
    {
        stopWrite.Set();
        writeTask?.Stop();
    }
}
