using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using NPOI.XSSF.UserModel;
using SolriTra;
using SOLBELIA;
using SOLBELIA.ViewModels;
using SyvaRa.MessageBox;
using Xunit;

namespace Solbelia.App.Tests;

/// <summary>
/// Each method run from its menu command on the simulated card, its start answered as a user would.
/// </summary>
public class MethodsTests
{
    static MainViewModel NewProgram()
    {
        var viewModel = new MainViewModel();
        viewModel.ManagerAdcDac.DeviceInit<SimulatorAdc>(true);
        viewModel.SetMethodsInLicense(Enum.GetValues<TypeMethodLF>());
        return viewModel;
    }

    /// <summary>Presses a start button and waits for its run to end (the answers go to its dialogs).</summary>
    static async Task Run(BaseMethodLf method, SyvaRa.ButtonsStartStopViewModel buttons, params string[] answers)
    {
        using (new MessageBoxAnswers(answers))
        {
            try { await buttons.StartCommand.ExecuteAsync(null); }
            finally { await method.StopLoopAsync(); }
        }
    }

    /// <summary>Opens НЧ ПЭМИН, runs the signal with the card's DAC as its test-signal source, then the noise.</summary>
    static async Task<FstekLfPeminResearch> RunDacSignalThenNoise(MainViewModel viewModel)
    {
        await viewModel.TabFstekLfPeminResearchOpenCommand.ExecuteAsync(null);
        var method = viewModel.FstekLfPeminResearch;
        using (Window.WindowOpenedEvent.AddClassHandler<MessageBoxWindow>((window, _) =>
        {
            if (((MessageBoxViewModel)window.DataContext!).Panel is SetSourceTestSignalView panel)
                panel.SelectedTypeSourceTestSignal = TypeSourceTestSignal.Dac;
        }))
            await Run(method, method.ButtonsStartStopSignal, "ОК");
        await Run(method, method.ButtonsStartStopNoise);
        return method;
    }

    [AvaloniaFact]
    public async Task SpectrumAnalyser_Open_ShowsSpectrumPeakAndOscillogramOfTheIncomingTone()
    {
        var viewModel = NewProgram();
        var source = new object();
        SimulatorAdc.SetSignal(source, new SimulatorAdc.Signal(1000, 0.1));
        try
        {
            await viewModel.TabSpectrumAnalyserOpenCommand.ExecuteAsync(null);
            var method = viewModel.SpectrumAnalyser;
            Assert.Same(method, viewModel.SelectedTab!.DataContext);
            for (int i = 0; i < 200 && (method.SpectrumChart.Data?.Count ?? 0) == 0; i++)
                await Task.Delay(20);
            await method.StopLoopAsync();
        }
        finally { SimulatorAdc.SetSignal(source, null); }

        var spectrum = viewModel.SpectrumAnalyser.SpectrumChart;
        var peak = spectrum.Data.IndexOf(spectrum.Data.Max());
        Assert.Equal(1000, peak * spectrum.Period, spectrum.Period);
        var oscillogram = viewModel.SpectrumAnalyser.OscillogrammChart.Data;
        Assert.Equal(0.1, oscillogram.Max(), 0.01);
    }

    [AvaloniaFact]
    public async Task FsbAepResearch_SignalThenNoise_FillsBothColumnsPerFrequency()
    {
        var viewModel = NewProgram();
        await viewModel.TabFsbAepResearchOpenCommand.ExecuteAsync(null);
        var method = viewModel.FsbAepResearch;
        method.SelectedSignal.SelectedTypeListFrequencies = TypeListFreqsLF.FSTEK;

        await Run(method, method.ButtonsStartStopSignal, "ОК");
        await Run(method, method.ButtonsStartStopNoise);

        var signal = method.SelectedSignal;
        Assert.Equal(new double[] { 250, 500, 1000, 2000, 4000 }, signal.ChartSignal.Select(p => p.X));
        Assert.Equal(5, signal.ChartNoise.Count);
        // The generator's tone stands far above the noise of the card at every frequency.
        Assert.All(signal.ChartSignal.Zip(signal.ChartNoise), p => Assert.True(p.First.Y > p.Second.Y + 40, $"{p.First.Y} / {p.Second.Y} at {p.First.X} Hz"));
        Assert.Equal(signal.ChartNoise[4].Y, signal.Table.GetValueCellDouble(signal.ColumnNoise, 4)!.Value, 6);
    }

    [AvaloniaFact]
    public async Task FstekAepResearch_SignalThenNoise_FillsBothColumnsPerFrequency()
    {
        var viewModel = NewProgram();
        await viewModel.TabFstekAepResearchOpenCommand.ExecuteAsync(null);
        var method = viewModel.FstekAepResearch;

        await Run(method, method.ButtonsStartStopSignal, "ОК");
        await Run(method, method.ButtonsStartStopNoise);

        var signal = method.SelectedSignal;
        Assert.NotEmpty(signal.ChartSignal);
        Assert.Equal(signal.ChartSignal.Count, signal.ChartNoise.Count);
        Assert.All(signal.ChartSignal.Zip(signal.ChartNoise), p => Assert.True(p.First.Y > p.Second.Y + 40, $"{p.First.Y} / {p.Second.Y} at {p.First.X} Hz"));
        Assert.Equal(signal.ChartSignal[0].Y, signal.Table.GetValueCellDouble(signal.ColumnSignalNoise, 0)!.Value, 6);
    }

    [AvaloniaFact]
    public async Task FstekLfPemin_DacSourceThenNoise_FillsBothColumnsPerFrequency()
    {
        var viewModel = NewProgram();
        var method = await RunDacSignalThenNoise(viewModel);

        var signal = method.SelectedSignal;
        Assert.NotEmpty(signal.ChartSignal);
        // The DAC's tone has the same level at every frequency, within 0.1 dB.
        Assert.InRange(20 * Math.Log10(signal.ChartSignal.Max(p => p.Y) / signal.ChartSignal.Min(p => p.Y)), 0, 0.1);
        Assert.Equal(signal.ChartSignal.Select(p => p.X), signal.ChartNoise.Select(p => p.X));
        Assert.All(signal.ChartSignal.Zip(signal.ChartNoise), p => Assert.True(p.First.Y > p.Second.Y + 40, $"{p.First.Y} / {p.Second.Y} at {p.First.X} Hz"));
        Assert.Equal(signal.ChartNoise[0].Y, signal.Table.GetValueCellDouble(signal.ColumnNoise, 0)!.Value, 6);
        // The spectrum's frequency axis reaches the right end of the card's spectrum range.
        Assert.InRange(viewModel.ManagerAdcDac.Selected!.RightRangeSpectrum, 0, method.SpectrumChart.AxisX.MaximumRange);
        // The signal's name is empty; the table is still saved with a row per frequency.
        var path = Path.Combine(Path.GetTempPath(), $"pemin-{Guid.NewGuid()}.xlsx");
        try
        {
            Assert.True(signal.Table.ExportXlsx(path));
            using var stream = File.OpenRead(path);
            Assert.Equal(signal.ChartSignal.Count, new XSSFWorkbook(stream).GetSheetAt(0).LastRowNum);
        }
        finally { File.Delete(path); }
    }

    [AvaloniaFact]
    public async Task FstekLfPemin_DacSourceThenNoiseWithNoAudioGenerator_FillsBothColumnsPerFrequency()
    {
        var viewModel = NewProgram();
        // No sound card output is selected: the card's DAC plays the test signal.
        viewModel.ManagerAudio.SelectedGenerator = null!;
        var method = await RunDacSignalThenNoise(viewModel);

        var signal = method.SelectedSignal;
        Assert.Equal(22, signal.ChartSignal.Count);
        Assert.Equal(signal.ChartSignal.Select(p => p.X), signal.ChartNoise.Select(p => p.X));
        Assert.Equal(signal.ChartSignal[21].Y, signal.Table.GetValueCellDouble(signal.ColumnSignalNoise, 21)!.Value, 6);
        Assert.Equal(signal.ChartNoise[21].Y, signal.Table.GetValueCellDouble(signal.ColumnNoise, 21)!.Value, 6);
    }

    [AvaloniaFact]
    public async Task FstekLfPeminAndAvak_LiveLoopWithoutACard_LetsTheCallerGoOn()
    {
        // No card is selected, so each read of the live loop ends at once with nothing.
        var viewModel = new MainViewModel();
        foreach (BaseMethodLf method in new BaseMethodLf[] { viewModel.FstekLfPeminResearch, viewModel.FstekAvakResearch })
        {
            var started = Task.Run(() => { _ = method.StartLoopAsync(); }).Wait(TimeSpan.FromSeconds(5));
            await method.StopLoopAsync();
            Assert.True(started, method.GetType().Name);
        }
    }

    [AvaloniaFact]
    public async Task FstekAvak_NoiseSignalThenBackground_FillsOctaveBandsOfTheChannel()
    {
        var viewModel = NewProgram();
        await viewModel.TabFstekAvakResearchOpenCommand.ExecuteAsync(null);
        var method = viewModel.FstekAvakResearch;

        // The acoustic channel switches the input to the microphone: phantom power is asked for.
        await Run(method, method.ButtonsStartStopSignal, "ОК", "Да");
        await Run(method, method.ButtonsStartStopNoise);

        var channel = method.SelectedChannel;
        Assert.Equal(FstekAvakResearch.Frequencies, channel.ChartSignal.Select(p => p.X));
        Assert.Equal(FstekAvakResearch.Frequencies, channel.ChartNoise.Select(p => p.X));
        // The generator's noise raises every octave band well above the card's own noise.
        Assert.All(channel.ChartSignal.Zip(channel.ChartNoise), p => Assert.True(p.First.Y > p.Second.Y + 20, $"{p.First.Y} / {p.Second.Y} at {p.First.X} Hz"));
        Assert.Equal(channel.ChartSignal[3].Y, channel.Table.GetValueCellDouble(channel.ColumnSignalNoise, 3)!.Value, 6);
    }
}
