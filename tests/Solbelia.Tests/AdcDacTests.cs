/*
 * Checks the ADC path on the simulated card and the spectrum helpers in AdcDacTools. A generator
 * tone read through the card must peak at its frequency and RMS level. OscillogrammaToSpectrum
 * must turn a sine on an exact bin into its RMS value in µV, dB µV or Pa. CalculateSamplingRate
 * must pick the input and output rates expected for two resolutions.
 */
using Xunit;
using Avalonia.Headless.XUnit;
using SolriTra;
using SyvaRa;

namespace Solbelia.Tests;

public class AdcDacTests
{
    [AvaloniaFact]
    public async Task SimulatorAdc_ReadThroughAdcDacBase_SpectrumPeaksAtGeneratorFrequencyAndLevel()
    {
        var adc = new SimulatorAdc();
        Assert.True(adc.Init());
        var generator = new object();
        // 0.1 V peak at 1 kHz: 70 710.7 µV RMS.
        SimulatorAdc.SetSignal(generator, new SimulatorAdc.Signal(1000, 0.1));
        try
        {
            Assert.True(await adc.ReadDataAsync());
        }
        finally
        {
            SimulatorAdc.SetSignal(generator, null);
        }

        var spectrum = adc.Spectrum_mkV;
        int peak = spectrum.IndexOf(spectrum.Max());
        // A bin's frequency is the trace's start plus index times bin size; the peak must land on
        // 1000 Hz to 3 decimals.
        Assert.Equal(1000, adc.TraceStartFrequency + peak * adc.TraceBinSize, 3);
        // The tolerance is 1% of the expected 70 710.7 µV, about 707 µV.
        Assert.Equal(0.1 / Math.Sqrt(2) * 1e6, spectrum[peak], 0.01 * 0.1 / Math.Sqrt(2) * 1e6);
        Assert.Equal(spectrum[peak], adc.Spectrum[peak], 6);
    }

    [Fact]
    public void OscillogrammaToSpectrum_SineOnABin_GivesItsRmsLevelInTheChosenUnits()
    {
        const int n = 8192;
        // 100 whole cycles in 8192 samples put the tone exactly on bin 100, so a far bin such as
        // 300 stays near zero.
        var samples = Enumerable.Range(0, n).Select(i => Math.Sin(2 * Math.PI * 100 * i / n)).ToArray();

        AdcDacTools.OscillogrammaToSpectrum(samples, out var spectrum_mkV, out var spectrum, UnitMeasure.Types.dB_mkV, true, 50, 1);

        Assert.Equal(n / 2, spectrum_mkV.Length);
        // Unit amplitude is 1/√2 V RMS, 707 106.8 µV, which is 116.99 dB µV in the next check.
        Assert.Equal(1e6 / Math.Sqrt(2), spectrum_mkV[100], 1);
        Assert.Equal(20 * Math.Log10(1e6 / Math.Sqrt(2)), spectrum[100], 3);
        Assert.True(spectrum_mkV[300] < 1);
    }

    [Fact]
    public void OscillogrammaToSpectrum_MicrophoneInput_GivesPascalsBySensitivity()
    {
        const int n = 1024;
        // 50 mV RMS at a 50 mV/Pa microphone is 1 Pa.
        var samples = Enumerable.Range(0, n).Select(i => 0.05 * Math.Sqrt(2) * Math.Sin(2 * Math.PI * 10 * i / n)).ToArray();

        AdcDacTools.OscillogrammaToSpectrum(samples, out _, out var spectrum, UnitMeasure.Types.Pa, true, 50, 1);

        Assert.Equal(1, spectrum[10], 6);
    }

    [Fact]
    public void CalculateSamplingRate_OneHertzResolution_TakesPowerOfTwoInputRate()
    {
        AdcDacTools.CalculateSamplingRate(20000, 1000, 2000, 216000, 1, out uint output, out uint input);

        // 65536 is 2^16, and the output rate is expected at twice the input.
        Assert.Equal(65536u, input);
        Assert.Equal(131072u, output);
    }

    [Fact]
    public void CalculateSamplingRate_FineResolution_LocksRatesToOutputFrequency()
    {
        AdcDacTools.CalculateSamplingRate(20000, 1000, 2000, 204800, 0.1, out uint output, out uint input);

        // Here the output is a multiple of 1000 and the input exactly a quarter of it: 204000 / 4
        // = 51000.
        Assert.Equal(204000u, output);
        Assert.Equal(51000u, input);
        Assert.Equal(0u, output % 1000);
    }
}
