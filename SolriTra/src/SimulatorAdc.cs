using System.Collections.Concurrent;
using SyvaRa;

namespace SolriTra;

/// <summary>
/// The demo-mode card: it reads no hardware but produces, at its sample rate, the sum of the
/// signals the simulated generators have set (see SetSignal) and of its own DAC output while that
/// runs, plus input noise. A block takes as long to arrive as a real card needs to sample it. The
/// input coupling removes the offsets on AC, and samples are clipped to the input range.
/// </summary>
public class SimulatorAdc : AdcDacBase
{
    /// <summary>
    /// One source the card sees: a sine (or square) of peak Amplitude_V volts at Frequency Hz on
    /// top of Offset_V, or, with IsNoise, Gaussian noise of Amplitude_V volts RMS.
    /// </summary>
    public record Signal(double Frequency, double Amplitude_V, double Offset_V = 0, bool IsSquare = false, bool IsNoise = false);

    private static readonly ConcurrentDictionary<object, Signal> signals = new();

    /// <summary>
    /// A generator (any object naming it) sets the signal it feeds into the card's input; null
    /// removes it.
    /// </summary>
    public static void SetSignal(object source, Signal? signal)
    {
        if (signal == null)
            signals.TryRemove(source, out _);
        else
            signals[source] = signal;
    }

    /// <summary>
    /// RMS noise of the input, V.
    /// </summary>
    public double NoiseLevel_V { get; set; } = 1e-5;

    private readonly Random random = new Random();
    private readonly ManualResetEventSlim stopRead = new ManualResetEventSlim(false);
    // Counts the stops asked for: each ends one write, even one whose thread starts after it.
    private readonly SemaphoreSlim stopWrite = new SemaphoreSlim(0);
    private readonly object dacSource = new object();
    private long samplesDone;
    private DateTime nextBlockTime = DateTime.MinValue;

    public SimulatorAdc()
    {
        Name = "Симулятор АЦП/ЦАП";
        SerialNumber = "0";
        VoltagePhantomPower = 24;
    }

    public override bool Init()
    {
        return true;
    }

    protected override async Task UpdateParameters()
    {
        stopRead.Reset();
        // The setup wait lets a stop that the parameter change still has pending land before the block.
        await base.UpdateParameters();
    }

    protected override void StopRead()
    {
        stopRead.Set();
    }

    protected override List<double>? ReadData()
    {
        int count = (int)sampleCountAI;
        double sampleRate = SampleRate;
        if (count <= 0 || sampleRate <= 0) return null;

        // A block of count samples lasts count / sampleRate seconds; a stop cuts the wait short
        // and the block is dropped. A stop asked for before the block began (the output restarted
        // after a parameter update) ends no block.
        stopRead.Reset();
        var now = DateTime.UtcNow;
        var blockTime = TimeSpan.FromSeconds(count / sampleRate);
        if (nextBlockTime < now) nextBlockTime = now;
        nextBlockTime += blockTime;
        if (stopRead.Wait(nextBlockTime - now))
        {
            stopRead.Reset();
            nextBlockTime = DateTime.MinValue;
            return null;
        }

        bool isAc = InputTypeCoupling.Type == TypeCoupling.Types.AC;
        double limit = InputLimitRange.Maximum;
        var sources = signals.Values.ToArray();
        var data = new List<double>(count);
        long start = samplesDone;
        for (int i = 0; i < count; i++)
        {
            double t = (start + i) / sampleRate;
            double value = Gauss() * NoiseLevel_V;
            foreach (var s in sources)
            {
                if (s.IsNoise)
                    value += Gauss() * s.Amplitude_V;
                else
                {
                    double phase = Math.Sin(2 * Math.PI * s.Frequency * t);
                    value += s.Amplitude_V * (s.IsSquare ? Math.Sign(phase) : phase);
                }
                if (!isAc) value += s.Offset_V;
            }
            data.Add(Math.Clamp(value, -limit, limit));
        }
        samplesDone += count;
        return data;
    }

    /// <summary>
    /// The DAC output feeds the input for as long as the output runs.
    /// </summary>
    protected override void WriteData(TypeSignal.Types typeGenerateSignal, double freq, double amplitude, double offset)
    {
        double limit = OutputLimitRange.Maximum;
        SetSignal(dacSource, new Signal(freq, Math.Min(amplitude, limit), Math.Clamp(offset, -limit, limit), typeGenerateSignal == TypeSignal.Types.Square));
        stopWrite.Wait();
        SetSignal(dacSource, null);
    }

    protected override void StopWrite()
    {
        stopWrite.Release();
    }

    private double Gauss()
    {
        // Box-Muller: one standard normal value.
        double u1 = 1.0 - random.NextDouble();
        double u2 = random.NextDouble();
        return Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2 * Math.PI * u2);
    }
}
