/*
 * Runs a frequency sweep measurement. For each HF frequency from the selected signal's start to
 * its stop, it tunes a GSG384 generator, reads a spectrum from the selected ADC, takes the level
 * and SNR around the analysis frequency, and appends them to that signal's charts and table.
 * Outside a sweep, StartLoopAsync keeps reading the ADC to refresh the spectrum chart and the
 * level and SNR readouts. The start button calls StartSignal, which stops the loop, runs
 * CheckStartSignal and ProcessingSignal, switches the generators off and restarts the loop. The
 * loop and the sweep each pair a CancellationTokenSource with an AutoResetEvent, so a stop request
 * can wait until the running pass ends.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using ParnasCharts;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObdeTra;

namespace SOLBELIA
{
    public partial class FsbPduFind : BaseMethodLf
    {
        [ObservableProperty]
        private ManagerGenerators _ManagerGenerators;

        [ObservableProperty]
        private SyvaRa.ButtonsStartStopViewModel buttonsStartStop;

        /// <summary>
        /// Static, so every instance shares it; the selection panel in CheckStartSignal sets its
        /// IsSelected, which the sweep and StartSignal then read.
        /// </summary>
        private static SyvaRa.GeneratorInfo GeneratorHFInfo = new SyvaRa.GeneratorInfo("Генератор ВЧ", true, true);

        /// <summary>
        /// Blocks a second concurrent loop in StartLoopAsync; StopLoopAsync clears it.
        /// </summary>
        private bool IsRun = false;

        [ObservableProperty]
        private ObservableCollection<FsbPduFindDataSignal> _signals;

        [ObservableProperty]
        private FsbPduFindDataSignal _selectedSignal;

        [ObservableProperty]
        private SpectrumChart spectrumChart;

        [ObservableProperty]
        private double _minimumFrequency;

        [ObservableProperty]
        private double _maximumFrequency = 1.0e9;

        [ObservableProperty]
        private int _currentProgress;

        /// <summary>
        /// CheckStartSignal sets it to the number of sweep points, and CurrentProgress counts the
        /// stored points against it.
        /// </summary>
        [ObservableProperty]
        private int _fullProgress = 1;

        [ObservableProperty]
        private MarkerSpectrumChart _marker;

        [ObservableProperty]
        private string _visibleSignal = "";

        [ObservableProperty]
        private string _visibleSnr = "";

        /// <summary>
        /// Begins with one signal selected and one red marker on the chart, which GetDataAdcAsync
        /// moves to the analysis frequency on every read.
        /// </summary>
        public FsbPduFind()
        {
            SelectedSignal = new FsbPduFindDataSignal("Сигнал 1");
            Signals = new ObservableCollection<FsbPduFindDataSignal> { SelectedSignal };

            SpectrumChart = new SpectrumChart();
            SpectrumChart.Name = "Спектр";

            Marker = new MarkerSpectrumChart() { Color = Colors.Red };
            SpectrumChart.Markers = new ObservableCollection<MarkerSpectrumChart>() { Marker };

            ButtonsStartStop = new SyvaRa.ButtonsStartStopViewModel();
            ButtonsStartStop.StartAuto = StartSignal;
            ButtonsStartStop.StopAuto = StopSignal;
        }

        /// <summary>
        /// Replaced each time the loop starts; StopLoopAsync cancels the current instance.
        /// </summary>
        private CancellationTokenSource LoopCancelToken = new CancellationTokenSource();

        /// <summary>
        /// Set when the loop exits, so StopLoopAsync can block on a pool thread until the last ADC
        /// read has returned.
        /// </summary>
        private AutoResetEvent LoopWaitHandler = new AutoResetEvent(false);

        public override async Task StartLoopAsync()
        {
            if (IsRun) return;
            IsRun = true;

            IsEnabledAll = true;

            if (ManagerAdcDac?.Selected != null)
            {
                ManagerAdcDac.Selected.CountAveraging = 0;
            }

            LoopCancelToken = new CancellationTokenSource();
            while (IsRun)
            {
                var loopResult = await GetDataAdcAsync(LoopCancelToken.Token);
                // Checked after the read returns, so a stop that arrives during a read ends the
                // loop without another pass.
                if (LoopCancelToken.Token.IsCancellationRequested) break;
                // A null result comes from a missing device, an incomplete read, an empty spectrum
                // or a failed extraction; the 100 ms pause keeps the retry from spinning.
                if (loopResult == null) await Task.Delay(100);
            }
            LoopWaitHandler.Set();
        }

        public override async Task StopLoopAsync()
        {
            // The wait below returns only after StartLoopAsync sets the event, so it is entered
            // only while a loop is marked as running.
            if (IsRun)
            {
                CurrentProgress = 0;

                // Cancelling first lets an in-flight GetDataAdcAsync return early; clearing IsRun
                // then ends the while condition.
                LoopCancelToken.Cancel();

                IsRun = false;
                IsEnabledAll = false;
                await Task.Run(() => LoopWaitHandler.WaitOne());
                if (ManagerAudio?.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.Enable = false;
                    ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }
            }
        }

        [RelayCommand]
        private async Task AddSignal()
        {
            // A null name means the dialog was dismissed. A new signal becomes selected, so the
            // next sweep writes into it.
            string name = await SyvaRa.Tools.GetNameTab("Введите название");
            if (name != null)
            {
                FsbPduFindDataSignal signal = new FsbPduFindDataSignal(name);
                Signals.Add(signal);
                SelectedSignal = signal;
            }
        }

        [RelayCommand]
        private async Task RemoveSignal(object tab)
        {
            // Refuses to remove the last remaining signal.
            if (Signals.Count <= 1) return;
            if (tab is FsbPduFindDataSignal signal)
            {
                bool answer = await Messages.ShowQuestionCloseTab(signal.Name);
                if (answer)
                {
                    Signals.Remove(signal);
                }
            }
        }

        private CancellationTokenSource SignalCancelToken = new CancellationTokenSource();

        private AutoResetEvent SignalWaitHandler = new AutoResetEvent(false);

        /// <summary>
        /// Waits until StartSignal sets SignalWaitHandler after ProcessingSignal has returned.
        /// </summary>
        private async Task StopSignal()
        {
            SignalCancelToken.Cancel();
            await Task.Run(() => SignalWaitHandler.WaitOne());
        }

        private async Task StartSignal()
        {
            if (ManagerAdcDac?.Selected == null) return;
            if (ManagerAudio?.SelectedGenerator == null) return;
            // Stops the continuous loop so that it and the sweep do not read the ADC at the same
            // time.
            await StopLoopAsync();

            if (await CheckStartSignal())
            {
                SignalCancelToken = new CancellationTokenSource();
                await ProcessingSignal(SignalCancelToken.Token);
                // Set however ProcessingSignal ended (finished, cancelled or aborted), which
                // releases StopSignal.
                SignalWaitHandler.Set();
                ManagerAudio.SelectedGenerator.Enable = false;
                if (GeneratorHFInfo.IsSelected && ManagerGenerators?.Selected is GSG384 generatorHf)
                {
                    generatorHf.EnableModulation = false;
                    generatorHf.Enable = false;
                }
            }

            // The loop restarts whether the checks passed or failed.
            StartLoopAsync();
        }

        private async Task<bool> CheckStartSignal()
        {
            if (ManagerAdcDac?.Selected == null) return false;
            if (ManagerGenerators == null) return false;

            if (ManagerGenerators.Selected == null)
            {
                await SyvaRa.MessageBox.MessageBoxWindow.ShowError(ManagerGenerators.All.Count == 0 ? "Подключите генератор ВЧ!" : "Выберите генератор ВЧ!");
                return false;
            }

            // With auto step, the step depends on frequency, so it is taken at the start frequency
            // here. A zero step is then rejected before the counting loop, which could not advance
            // with it.
            if (SelectedSignal.IsAutoStepFrequency)
            {
                SelectedSignal.StepFrequency = ToolsMethodLF.GetStepPDU(SelectedSignal.StartFrequency);
            }
            if (SelectedSignal.StepFrequency == 0)
            {
                await SyvaRa.MessageBox.MessageBoxWindow.ShowError("Настройте шаг!");
                return false;
            }

            FullProgress = 0;
            // Repeats ProcessingSignal's stepping to count the points. With start 1e6, stop 2e6
            // and a fixed step of 0.5e6, the points are 1e6, 1.5e6 and 2e6, giving FullProgress 3.
            for (double freqHf = SelectedSignal.StartFrequency; freqHf <= SelectedSignal.StopFrequency; freqHf += SelectedSignal.StepFrequency)
            {
                if (SelectedSignal.IsAutoStepFrequency)
                {
                    SelectedSignal.StepFrequency = ToolsMethodLF.GetStepPDU(freqHf);
                }
                FullProgress++;
            }

            // ProcessingSignal clears the charts and table, so existing results are dropped only
            // after confirmation.
            if (SelectedSignal.ChartSignal.Count > 0)
            {
                if (!await SyvaRa.BaseMessages.ShowMessageClearDataAsync())
                {
                    return false;
                }
            }

            GeneratorHFInfo.IsEnabled = (ManagerGenerators?.Selected != null);

            // The user's choice in the panel lands in GeneratorHFInfo.IsSelected and decides
            // whether the sweep drives the HF generator.
            SyvaRa.SelectEnableGenerators panel = new SyvaRa.SelectEnableGenerators();
            panel.GeneratorsInfo = new ObservableCollection<SyvaRa.GeneratorInfo>() { GeneratorHFInfo };
            if (!await SyvaRa.MessageBox.MessageBoxWindow.ShowPanel(panel, "Генератор"))
            {
                return false;
            }
            return true;
        }

        private async Task ProcessingSignal(System.Threading.CancellationToken token)
        {
            if (ManagerAudio?.SelectedGenerator == null) return;
            if (ManagerAdcDac?.Selected == null) return;
            ManagerAdcDac.Selected.CountAveraging = 0;

            SelectedSignal.ChartSignal.Clear();
            SelectedSignal.ChartSnr.Clear();
            SelectedSignal.Table.Clear();


            double frequencyHf = SelectedSignal.StartFrequency;
            // With auto step, the step is recomputed at the current frequency before the loop
            // advances by it.
            while (frequencyHf <= SelectedSignal.StopFrequency)
            {
                if (SelectedSignal.IsAutoStepFrequency)
                {
                    SelectedSignal.StepFrequency = ToolsMethodLF.GetStepPDU(frequencyHf);
                }
                // Aborts the sweep if the ADC or generator selection is cleared mid-sweep.
                if (ManagerAdcDac.Selected == null) return;
                if (ManagerGenerators?.Selected == null) return;

                // Without a selected GSG384, the spectrum is analysed at 2025; with one, it is
                // analysed at the generator's modulation frequency.
                double frequencyLf = 2025;
                if (GeneratorHFInfo.IsSelected)
                {
                    if (ManagerGenerators.Selected is GSG384 GSG384)
                    {
                        GSG384.Frequency = frequencyHf;
                        GSG384.Enable = true;

                        GSG384.EnableModulation = true;
                        frequencyLf = GSG384.FrequencyModulation;

                        // Optional settling delay after retuning, before the spectrum is read.
                        if (GSG384.IsEnableDelay)
                        {
                            await Task.Delay(GSG384.Delay);
                        }
                    }
                }

                // A null result ends the sweep, so CurrentProgress counts only the points that
                // were stored.
                var result = await GetDataAdcAsync(token, frequencyLf);
                if (result != null)
                {
                    Add(frequencyHf, result.value, result.snr, token);
                    CurrentProgress++;
                }
                else return;

                frequencyHf += SelectedSignal.StepFrequency;
            }
        }

        private async Task<ResultData?> GetDataAdcAsync(System.Threading.CancellationToken cancellationToken, double? frequency = null)
        {
            if (ManagerAdcDac?.Selected == null) return default;

            // An explicit argument wins; otherwise the GSG384 modulation frequency is used, then
            // 2025.
            frequency ??= (ManagerGenerators?.Selected as GSG384)?.FrequencyModulation ?? 2025;

            // With frequency 2025 and Span 200, right_range is 2225. The device range is only
            // raised, never lowered, so the spectrum covers the window plus a 100 margin.
            double right_range = frequency.Value + SelectedSignal.Span / 2 + 100;
            if (ManagerAdcDac.Selected.RightRangeSpectrum < right_range)
            {
                ManagerAdcDac.Selected.RightRangeSpectrum = right_range;
            }
            double signal = 0;
            double snr = 0;
            // Reads repeat while the device reports IsAveraging, so the returned values come from
            // the last read; the chart and readouts update on every pass.
            do
            {
                if (cancellationToken.IsCancellationRequested) return default;

                bool isComplete = await ManagerAdcDac.Selected.ReadDataAsync();

                if (!isComplete)
                {
                    return default;
                }
                if (ManagerAdcDac.Selected.Spectrum.Count == 0) return default;

                // Period is the width of one bin, so the axis spans bins × Period. The view is
                // centred on frequency with width Span and clamped at 0: 2025 with Span 200 gives
                // 1925..2125, and 50 with Span 200 gives 0..200.
                SpectrumChart.Period = ManagerAdcDac.Selected.InputResolution.Value;
                SpectrumChart.OffsetX = 0;

                SpectrumChart.AxisX.IsAutoScale = false;
                SpectrumChart.AxisX.MinimumRange = 0;
                SpectrumChart.AxisX.MaximumRange = SpectrumChart.Period * ManagerAdcDac.Selected.Spectrum.Count;
                double start = frequency.Value - SelectedSignal.Span / 2;
                if (start < 0) start = 0;
                SpectrumChart.AxisX.Start = start;
                SpectrumChart.AxisX.Stop = start + SelectedSignal.Span;

                SpectrumChart.AxisY.IsAutoScale = true;
                SpectrumChart.AxisY.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;
                Marker.Position = frequency.Value;
                SpectrumChart.Data = ManagerAdcDac.Selected.Spectrum;
                try
                {
                    // Any exception from the extraction becomes a null result, which the loop
                    // treats as a retry and the sweep as its end.
                    SyvaRa.Tools.GetSignalAndSNR(frequency.Value, SelectedSignal.Span, ManagerAdcDac.Selected.InputResolution.Value,
                        ManagerAdcDac.Selected.Spectrum.ToArray(), ManagerAdcDac.Selected.Spectrum_mkV.ToArray(),
                        out signal, out snr);

                    VisibleSignal = SyvaRa.Tools.ValueToString(signal);
                    VisibleSnr = SyvaRa.Tools.ValueToString(snr);
                }
                catch
                {
                    return default;
                }
            }
            while (ManagerAdcDac.Selected.IsAveraging);

            // In log mode the level is rounded to two decimals; the SNR is kept as read.
            return new ResultData
            {
                frequency = frequency.Value,
                value = ManagerAdcDac.Selected.IsLog ? Math.Round(signal, 2) : signal,
                snr = snr
            };
        }

        private class ResultData
        {
            public double frequency;
            public double value;
            public double snr;
        }
        /// <summary>
        /// Frequencies are stored in MHz, so 1.5e6 Hz becomes 1.5. Column headers are set again on
        /// each point from the current input unit.
        /// </summary>
        private void Add(double frequency, double signal, double snr, System.Threading.CancellationToken token)
        {
            if (token.IsCancellationRequested) return;
            if (ManagerAdcDac.Selected == null) return;

            SelectedSignal.ColumnSignalNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
            SelectedSignal.ColumnSnr.SetHeader(ToolsMethodLF.GetHeaderColumnSnr(ManagerAdcDac.Selected.InputUnitMeasure));

            SelectedSignal.ChartSignal.Add((frequency / 1000000.0, signal));
            SelectedSignal.ChartSnr.Add((frequency / 1000000.0, snr));

            // Appends the row before its frequency, level and SNR cells are filled.
            SelectedSignal.Table.Rows.Add();

            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, (frequency / 1000000.0).ToString());
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnSignalNoise, signal.ToString());
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnSnr, snr.ToString());
        }
        /// <summary>
        /// Only runs the continuous ADC loop, which returns once StopLoopAsync ends it.
        /// </summary>
        public async Task StartAsync()
        {
            await StartLoopAsync();
        }
    }
}
