/*
 * Runs a continuous acquisition loop that reads from the selected ADC/DAC device and hands its
 * spectrum and oscillogram to two chart objects. StartLoopAsync repeats GetDataAdcAsync until
 * StopLoopAsync cancels the token and clears IsRun. When the loop exits, it signals
 * LoopWaitHandler. StopLoopAsync waits for that signal before it switches off the selected audio
 * generator.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using ParnasCharts;
using ObdeTra;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SOLBELIA;


public partial class SpectrumAnalyser : BaseMethodLf
{
    [ObservableProperty] private ManagerGenerators _ManagerGenerators;
    [ObservableProperty] private SpectrumChart _oscillogrammChart;
    [ObservableProperty] private SpectrumChart _spectrumChart;
    bool IsRun;
    /// <summary>
    /// Replaced on each start, so a token cancelled by an earlier stop does not end the new loop at
    /// once.
    /// </summary>
    CancellationTokenSource LoopCancelToken = new CancellationTokenSource();
    /// <summary>
    /// Starts unsignalled and is set when the loop exits, letting StopLoopAsync block until the
    /// last read has finished.
    /// </summary>
    AutoResetEvent LoopWaitHandler = new AutoResetEvent(false);

    public SpectrumAnalyser()
    {
        SpectrumChart = new SpectrumChart();
        SpectrumChart.Name = "Спектр";
        SpectrumChart.AxisX.Label = "Частота, Гц";
        SpectrumChart.AxisY.Label = "Уровень";

        OscillogrammChart = new SpectrumChart();
        OscillogrammChart.AxisX.Stop = 1000;
        OscillogrammChart.AxisX.Label = "Время, мс";
        OscillogrammChart.AxisY.Label = "Уровень, В";
        OscillogrammChart.Name = "Осциллограмма";
        OscillogrammChart.IsVisibleCountPoints = false;
    }

    public override async Task StartLoopAsync()
    {
        // Prevents a second concurrent loop; IsRun is cleared only by StopLoopAsync.
        if (IsRun)
            return;

        IsRun = true;

        if (ManagerAdcDac?.Selected != null)
        {
            ManagerAdcDac.Selected.CountAveraging = 0;
        }
        LoopCancelToken = new CancellationTokenSource();

        try
        {
            while (IsRun)
            {
                await GetDataAdcAsync(LoopCancelToken.Token);

                // Checked after every read, so a stop requested during a read ends the loop
                // without starting another read.
                if (LoopCancelToken.Token.IsCancellationRequested)
                    break;
            }
        }
        finally
        {
            // Set in finally so the waiting stop call is released even when a read throws.
            LoopWaitHandler.Set();
        }

    }

    public override async Task StopLoopAsync()
    {
        if (IsRun == false)
            return;

        LoopCancelToken.Cancel();
        IsRun = false;
        // WaitOne blocks, so it runs on a thread-pool thread to keep the caller's thread free; the
        // generator is disabled only after the loop has exited.
        await Task.Run(() => { LoopWaitHandler.WaitOne(); });

        //Остановка генератора Синуса
        if (ManagerAudio?.SelectedGenerator != null)
        {
            ManagerAudio.SelectedGenerator.Enable = false;
            ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
        }

    }

    /// <summary>
    /// Returns without touching either chart when there is no device, when cancellation was
    /// requested, or when the read fails or yields an empty spectrum.
    /// </summary>
    async Task GetDataAdcAsync(CancellationToken cancellationToken, double? frequency = null)
    {
        if (ManagerAdcDac?.Selected == null)
        {
            // Nothing is awaited without a device, so the loop waits here to let the UI thread run.
            await Task.Delay(100);
            return;
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

      

        //Запрос спектра
        if (await ManagerAdcDac.Selected.ReadDataAsync() == false)
            return;

        if (ManagerAdcDac.Selected.Spectrum.Count == 0)
            return;

        // The input resolution becomes the spacing between spectrum points; the x view may scroll
        // up to MaximumRightRangeSpectrum and initially stops at RightRangeSpectrum.
        SpectrumChart.Period = ManagerAdcDac.Selected.InputResolution.Value;
        SpectrumChart.OffsetX = 0;
        SpectrumChart.AxisX.AllowScrolling = true;
        SpectrumChart.AxisX.IsAutoScale = false;
        SpectrumChart.AxisX.MinimumRange = 0;
        SpectrumChart.AxisX.MaximumRange = ManagerAdcDac.Selected.MaximumRightRangeSpectrum;
        SpectrumChart.AxisY.Label = "Уровень, " + (ManagerAdcDac.Selected.InputUnitMeasure.Name);
        SpectrumChart.AxisX.Stop = ManagerAdcDac.Selected.RightRangeSpectrum;
        SpectrumChart.Data = ManagerAdcDac.Selected.Spectrum;
        SpectrumChart.UnitMeasure = ManagerAdcDac.Selected.InputUnitMeasure;


        // The oscillogram is spaced by the trace bin size in milliseconds, matching the axis label
        // set in the constructor.
        OscillogrammChart.Period = ManagerAdcDac.Selected.TraceBinSizeOscillogramm_ms;
        OscillogrammChart.OffsetX = 0;
        OscillogrammChart.Data = ManagerAdcDac.Selected.Oscillogramm;
        OscillogrammChart.AxisX.MaximumRange = ManagerAdcDac.Selected.TraceMaxOscillogramm_ms;
    }

    public async Task StartAsync()
    {
        await StartLoopAsync();
    }
}
