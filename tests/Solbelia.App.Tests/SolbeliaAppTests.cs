using System.Reflection;
using Avalonia.Headless.XUnit;
using SolriTra;
using SOLBELIA;
using SOLBELIA.ViewModels;
using Xunit;

namespace Solbelia.App.Tests;

public class SolbeliaAppTests
{
    /// <summary>
    /// App as the desktop start makes it: the main view model is created before the key check.
    /// </summary>
    static SOLBELIA.App NewApp(out MainViewModel viewModel)
    {
        var app = new SOLBELIA.App();
        viewModel = new MainViewModel();
        typeof(SOLBELIA.App).GetField("mainViewModel", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(app, viewModel);
        return app;
    }

    [AvaloniaFact]
    public async Task KeyCheck_NoKey_SaysSoAndOffersDemoOnTheSimulatedCard()
    {
        var app = NewApp(out var viewModel);
        using var answers = new MessageBoxAnswers("ОК", "Да");

        Assert.True(await app.CheckKeyEnableRunAsync());

        Assert.Equal(new[] { "Ключ апаратной защиты не найден", "Запустить демо режим?" }, answers.Messages);
        Assert.IsType<SimulatorAdc>(Assert.Single(viewModel.ManagerAdcDac.All));
        Assert.EndsWith("(Демо)", viewModel.ProgrammName);
    }

    [AvaloniaFact]
    public async Task KeyCheck_DemoRefused_ProgramDoesNotStart()
    {
        var app = NewApp(out var viewModel);
        using var answers = new MessageBoxAnswers("ОК", "Нет");

        Assert.False(await app.CheckKeyEnableRunAsync());

        Assert.Equal(2, answers.Messages.Count);
        Assert.DoesNotContain("Демо", viewModel.ProgrammName);
    }

    [AvaloniaFact]
    public async Task NoiseMeter_RunOnSimulatedCard_FillsOctaveBarsAndTableFromTheGeneratorTone()
    {
        var viewModel = new MainViewModel();
        viewModel.ManagerAdcDac.DeviceInit<SimulatorAdc>(true);
        viewModel.SetMethodsInLicense(Enum.GetValues<TypeMethodLF>());
        await viewModel.TabNoiseMeterOpenCommand.ExecuteAsync(null);
        Assert.Same(viewModel.NoiseMeter, viewModel.SelectedTab!.DataContext);

        // A 1 kHz tone of 0.1 V peak reaches the simulated card's input (the start button switches
        // the LF generator off, so the noise meter measures what comes in from outside).
        var source = new object();
        SimulatorAdc.SetSignal(source, new SimulatorAdc.Signal(1000, 0.1));
        try
        {
            await viewModel.NoiseMeter.ButtonsStartStop.StartCommand.ExecuteAsync(null);
        }
        finally
        {
            await viewModel.NoiseMeter.StopLoopAsync();
            SimulatorAdc.SetSignal(source, null);
        }

        var bars = viewModel.NoiseMeter.BarsChart;
        Assert.Equal(new double[] { 125, 250, 500, 1000, 2000, 4000, 8000 }, bars.Frequencies);
        var table = viewModel.NoiseMeter.Table;
        Assert.Equal(7, table.Count);
        // The 1 kHz octave holds the tone: 0.1 V / √2 = 70 711 µV RMS; the other bands hold noise only.
        Assert.Equal(0.1 / Math.Sqrt(2) * 1e6, bars.Values[3], 0.03 * 0.1 / Math.Sqrt(2) * 1e6);
        Assert.All(bars.Values.Where((_, i) => i != 3), v => Assert.True(v < bars.Values[3] / 100));
        Assert.Equal(bars.Values[3], table.GetValueCellDouble(table.Columns[2], 3)!.Value, 6);
    }
    [AvaloniaFact]
    public async Task FsbAepFind_RunOnSimulatedCard_FillsSignalAndSnrPerFrequencyFromTheGeneratorTone()
    {
        var viewModel = new MainViewModel();
        viewModel.ManagerAdcDac.DeviceInit<SimulatorAdc>(true);
        viewModel.SetMethodsInLicense(Enum.GetValues<TypeMethodLF>());
        await viewModel.TabFsbAepFindOpenCommand.ExecuteAsync(null);
        var method = viewModel.FsbAepFind;
        Assert.Same(method, viewModel.SelectedTab!.DataContext);
        method.SelectedSignal.SelectedTypeListFrequencies = TypeListFreqsLF.FSTEK;

        // The LF generator plays each frequency of the list into the simulated card in turn.
        using (new MessageBoxAnswers("ОК"))
        {
            try { await method.ButtonsStartStop.StartCommand.ExecuteAsync(null); }
            finally { await method.StopLoopAsync(); }
        }

        var signal = method.SelectedSignal;
        Assert.Equal(new double[] { 250, 500, 1000, 2000, 4000 }, signal.ChartSignal.Select(p => p.X));
        Assert.Equal(5, signal.Table.Count);
        // The tone stands far above the card's noise at every frequency.
        Assert.All(signal.ChartSnr, p => Assert.True(p.Y > 40, $"S/N {p.Y} dB at {p.X} Hz"));
        Assert.Equal(signal.ChartSignal[2].Y, signal.Table.GetValueCellDouble(signal.ColumnSignalNoise, 2)!.Value, 6);
        Assert.False(method.ButtonsStartStop.IsAuto);
    }
}
