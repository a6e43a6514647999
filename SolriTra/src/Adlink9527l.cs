using SyvaRa;
using Adlink;

namespace SolriTra;

/// <summary>
/// Adlink PCI-9527 through the DASK driver: card 0, two inputs and two outputs, up to 216 kS/s.
/// </summary>
public class Adlink9527l : AdcDacBase
{
    private const ushort CardNumber = 0;
    private short card = -1;
    private readonly ManualResetEventSlim stopWrite = new ManualResetEventSlim(false);

    public Adlink9527l()
    {
        Name = "Adlink PCI-9527";
        SampleRateMaximum = 216000;
        VoltagePhantomPower = 24;
    }

    public override bool Init()
    {
        card = DASK.Register_Card(DASK.PCI_9527, CardNumber);
        return card >= 0;
    }

    private ushort InputChannelNumber => (ushort)(InputChannel.Type == ChannelInput.Types.AI0 ? 0 : 1);
    private ushort OutputChannelNumber => (ushort)(OutputChannel.Type == ChannelOutput.Types.AO0 ? 0 : 1);

    protected override List<double>? ReadData()
    {
        if (card < 0) return null;
        var buffer = new double[sampleCountAI];
        if (DASK.AI_ContReadChannel((ushort)card, InputChannelNumber, InputLimitRange.Maximum, buffer, sampleCountAI, SampleRate) != DASK.NoError)
            return null;
        return buffer.ToList();
    }

    protected override void StopRead()
    {
        if (card >= 0) DASK.AI_ContStop((ushort)card);
    }

    protected override void WriteData(TypeSignal.Types typeGenerateSignal, double freq, double amplitude, double offset)
    {
        if (card < 0) return;
        stopWrite.Reset();
        double[] samples = typeGenerateSignal == TypeSignal.Types.Sin
            ? Tools.SinGen((int)sampleCountAO, SampleRate, freq, amplitude, offset)
            : Tools.SquareGen((int)sampleCountAO, SampleRate, freq, amplitude, offset);
        if (DASK.AO_ContWriteChannel((ushort)card, OutputChannelNumber, OutputLimitRange.Maximum, samples, (uint)samples.Length, SampleRate) != DASK.NoError)
            return;
        stopWrite.Wait();
        DASK.AO_ContStop((ushort)card);
    }

    protected override void StopWrite()
    {
        stopWrite.Set();
    }
}
