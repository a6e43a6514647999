/*
 * Measures a low-frequency test signal and the background noise at a fixed list of frequencies,
 * and fills a chart and a table with the levels. A live loop (StartLoopAsync) keeps reading the
 * selected card's spectrum and draws it around the audio generator's frequency. After checking for
 * a selected card, each start button stops that loop, runs its measurement, and then restarts the
 * loop without awaiting it. Every reading goes through GetDataAdcAsync, which sets up the chart
 * and repeats reads while the card is averaging. Each run owns a CancellationTokenSource and an
 * AutoResetEvent: its stop method cancels the token, then waits on the event on a pool thread
 * until the run sets it.
 */
using PelriLix;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using SyvaRa;
using SyvaRa.MessageBox;
using ParnasCharts;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Threading;


namespace SOLBELIA
{
    public partial class FstekLfPeminResearch : BaseMethodLf
    {
        /// <summary>
        /// Start/stop button models for the signal and noise runs; their handlers are wired in the
        /// constructor.
        /// </summary>
        [ObservableProperty] private ButtonsStartStopViewModel buttonsStartStopSignal;
        [ObservableProperty] private ButtonsStartStopViewModel buttonsStartStopNoise;
        [ObservableProperty] private SpectrumChart spectrumChart;
        /// <summary>
        /// Text of the last level read, updated on every pass of GetDataAdcAsync.
        /// </summary>
        [ObservableProperty] private String visibleSignal = "";
        /// <summary>
        /// Width of the chart's visible X window, centred on the measured frequency;
        /// GetDataAdcAsync also uses it to widen the card's right spectrum range.
        /// </summary>
        [ObservableProperty] private double span = 500;
        /// <summary>
        /// True while the live loop runs, so a second call to StartLoopAsync or StopLoopAsync does
        /// nothing.
        /// </summary>
        private bool IsRun;
        [ObservableProperty] private FstekLfPeminDataSignal _selectedSignal;
        /// <summary>
        /// Last test-signal source the user chose, shown preselected the next time the source panel
        /// opens.
        /// </summary>
        private TypeSourceTestSignal SelectedTypeSourceTestSignal = TypeSourceTestSignal.Sound;
        /// <summary>
        /// The loop's token is replaced on each start, so a cancel reaches only the current loop.
        /// </summary>
        private CancellationTokenSource LoopCancelToken = new();
        private AutoResetEvent LoopWaitHandler = new(false);
        /// <summary>
        /// Copies the static frequency list, creates an empty signal record, and builds the
        /// spectrum chart with one red marker, which GetDataAdcAsync moves to the measured
        /// frequency.
        /// </summary>
        public FstekLfPeminResearch()
        {
            ListFrequencies = Frequencies.ToList();
            SelectedSignal = new("");
            SpectrumChart = new()
            {
                Name = "Спектр"
            };
            Marker = new()
            {
                Color = Colors.Red
            };
            SpectrumChart.Markers = new()
            {
                Marker
            };
            ButtonsStartStopSignal = new()
            {
                TextStart = "Старт - сигнал",
                StartAuto = StartSignal,
                StopAuto = StopSignal
            };
            ButtonsStartStopNoise = new()
            {
                TextStart = "Старт - шум",
                StartAuto = StartNoise,
                StopAuto = StopNoise
            };

        }
        /// <summary>
        /// After the base reset, sets the selected card's input resolution and unit of measure and
        /// resets the signal record; with no card selected, only the base reset runs.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (ManagerAdcDac?.Selected is null) return;
            ManagerAdcDac.Selected.InputResolution = SolriTra.Resolution._10;
            ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.dB_mkV;
            SelectedSignal.Reset();
        }

        /// <summary>
        /// Loop reads pass no frequency, so GetDataAdcAsync follows the audio generator's
        /// frequency. With no generator or card, each read returns null and the loop waits 100 ms
        /// per pass.
        /// </summary>
        public override async Task StartLoopAsync()
        {
            if (!IsRun)
            {
                IsRun = true;
                IsEnabledAll = true;
                if (ManagerAdcDac?.Selected != null) ManagerAdcDac.Selected.CountAveraging = 0;
                LoopCancelToken = new();
                // Repeats one spectrum read per pass until StopLoopAsync cancels the token. The
                // handle is set on every exit so a stopper waiting on it is released.
                while (IsRun)
                {
                    var res = await GetDataAdcAsync(LoopCancelToken.Token);
                    if (LoopCancelToken.Token.IsCancellationRequested) break;
                    // With no data the read may finish at once, so let input and rendering run.
                    if (res == null) await Task.Delay(100);
                }
                LoopWaitHandler.Set();
            }
        }
        /// <summary>
        /// The wait runs on a pool thread, so the caller's thread isn't blocked while the loop
        /// finishes its current read. Only after the loop has exited are the audio generator and
        /// its playback switched off.
        /// </summary>
        public override async Task StopLoopAsync()
        {
            if (IsRun)
            {
                // Cancel comes first; GetDataAdcAsync checks the token at the top of each
                // averaging pass, so the loop leaves without another full read.
                LoopCancelToken.Cancel();
                IsRun = false;
                IsEnabledAll = false;
                await Task.Run(() =>
                {
                    // Blocks until StartLoopAsync sets the handle after leaving its loop.
                    LoopWaitHandler.WaitOne();
                });
                if (ManagerAudio?.SelectedGenerator is not null)
                {
                    ManagerAudio.SelectedGenerator.Enable = false;
                    ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }
            }
        }
        /// <summary>
        /// Stops the live loop so its reads don't share the card with the measurement. Then it asks
        /// for confirmation and a source, and measures. The loop is restarted whether or not the
        /// run went ahead.
        /// </summary>
        private async Task StartSignal()
        {
            if (ManagerAdcDac?.Selected is null) return;
            await StopLoopAsync();
            if (await CheckStartSignal())
            {
                SignalCancelToken = new();
                await ProcessingSignal(SignalCancelToken.Token);
                // Releases a StopSignal that is waiting for this run to finish.
                SignalWaitHandler.Set();
            }
            // Not awaited, because StartLoopAsync only returns once the loop is stopped.
            _ = StartLoopAsync();
        }
        private CancellationTokenSource SignalCancelToken = new();
        private AutoResetEvent SignalWaitHandler = new(false);

        /// <summary>
        /// Cancels the signal run, then waits off the calling thread until StartSignal sets the
        /// handle after ProcessingSignal returns.
        /// </summary>
        private async Task StopSignal()
        {
            SignalCancelToken.Cancel();
            await Task.Run(() =>
            {
                SignalWaitHandler.WaitOne();
            });
        }

        /// <summary>
        /// Returns false if there is no card, if the user declines to overwrite existing signal
        /// points, or if the source panel is cancelled; the chosen source is kept only on OK.
        /// </summary>
        private async Task<bool> CheckStartSignal()
        {
            if (ManagerAdcDac?.Selected is null) return false;
            if (SelectedSignal.ChartSignal.Count > 0)
            {
                if (await BaseMessages.ShowMessageClearDataAsync() == false) return false;
            }
            SetSourceTestSignalView panel = new();
            panel.SelectedTypeSourceTestSignal = SelectedTypeSourceTestSignal;
            if (await MessageBoxWindow.ShowPanel(panel, "Источник тестового сигнала", TypeButtonsMessageBox.OkCancel) == false) return false;
            SelectedTypeSourceTestSignal = panel.SelectedTypeSourceTestSignal;
            return true;
        }


        /// <summary>
        /// Clears the old signal points, then for each frequency in order switches on the chosen
        /// source there, reads the level and records it. A missing device, a failed read or a
        /// Cancel ends the run early and keeps the points recorded so far.
        /// </summary>
        private async Task ProcessingSignal(CancellationToken token)
        {
            if (ManagerAdcDac?.Selected is null) return;
            ManagerAdcDac.Selected.CountAveraging = 0;
            SelectedSignal.ChartSignal.Clear();
            SelectedSignal.ColumnSignalNoise.Clear();
            for (int i = 0; i < ListFrequencies.Count; i++)
            {
                var frequency = ListFrequencies[i];
                if (ManagerAdcDac.Selected is null) return;
                switch (SelectedTypeSourceTestSignal.Type)
                {
                    // Sound: the audio generator plays the frequency; a missing generator ends the
                    // run.
                    case TypeSourceTestSignal.Types.Sound:
                        if (ManagerAudio?.SelectedGenerator is null) return;
                        ManagerAudio.SelectedGenerator.Frequency = frequency;
                        ManagerAudio.SelectedGenerator.Enable = true;
                        break;
                    // Dac: the card's own output produces the frequency.
                    case TypeSourceTestSignal.Types.Dac:
                        ManagerAdcDac.Selected.OutputFrequency = frequency;
                        ManagerAdcDac.Selected.EnableWrite = true;
                        break;
                    // TS: the user switches on an external test signal and confirms it; Cancel
                    // ends the run.
                    case TypeSourceTestSignal.Types.TS:
                        var messageBoxSettings = new MessageBoxSettings()
                        {
                            TypeDialogWindow = TypeMessageBox.Default,
                            TypeImage = TypeImageMessageBox.Notifications,
                            Message = $"Включите тестовый сигнал на частоте {frequency} Гц\n" +
                                              "Для проведения измерений нажмите кнопку \"OK\"",
                            TypeButtons = TypeButtonsMessageBox.OkCancel
                        };
                        await MessageBoxWindow.Show(messageBoxSettings);
                        if (messageBoxSettings.Result == TypeResultMessageBox.Cancel) return;
                        break;
                }
                ManagerAdcDac.Selected.CountAveraging = 0;
                // Passing the frequency makes the read and the chart use it instead of the audio
                // generator's frequency.
                var result = await GetDataAdcAsync(token, frequency);
                if (result is null) return;
                // With an external source, the user sees the measured value before it is stored.
                if (SelectedTypeSourceTestSignal.Type == TypeSourceTestSignal.Types.TS)
                {
                    var messageRes = new MessageBoxSettings()
                    {
                        TypeDialogWindow = TypeMessageBox.Default,
                        TypeImage = TypeImageMessageBox.Question,
                        Message = $"Измеренный сигнал на частоте {frequency} Гц - {result.value} {ManagerAdcDac.Selected.InputUnitMeasure.Name}\n" +
                                           "Записать данные в таблицу?",
                        Title = "",
                        TypeButtons = TypeButtonsMessageBox.YesNoCancel,
                    };
                    await MessageBoxWindow.Show(messageRes);
                    switch (messageRes.Result)
                    {
                        case TypeResultMessageBox.Cancel: return;
                        // No re-measures the same frequency: --i undoes the loop's coming i++, so
                        // at i = 3 the next pass is again i = 3.
                        case TypeResultMessageBox.No: --i; continue;

                    }
                }
                // A cancelled token makes SetChartSignal skip the point; the loop goes on, but the
                // next read returns null and ends it.
                SetChartSignal(frequency, result.value, token);
            }
        }
        /// <summary>
        /// Counterpart of StopSignal for the noise run.
        /// </summary>
        private async Task StopNoise()
        {
            NoiseCancelToken.Cancel();
            await Task.Run(() =>
            {
                NoiseWaitHandler.WaitOne();
            });
        }
        /// <summary>
        /// Follows the same order as StartSignal: stop the live loop, confirm, measure, release
        /// StopNoise, then restart the loop.
        /// </summary>
        private async Task StartNoise()
        {
            if (ManagerAdcDac?.Selected is null) return;
            await StopLoopAsync();
            if (await CheckStartNoise())
            {
                NoiseCancelToken = new();
                await ProcessingNoise(NoiseCancelToken.Token);
                NoiseWaitHandler.Set();
                // The audio generator, if one is selected, is turned off here (the DAC before the
                // noise is read). The noise run never turns it on, but a signal run may have left
                // it on.
                if (ManagerAudio?.SelectedGenerator is not null) ManagerAudio.SelectedGenerator.Enable = false;
            }
            _ = StartLoopAsync();
        }
        /// <summary>
        /// Asks for confirmation only when noise points already exist; no source is chosen, since
        /// no signal is played.
        /// </summary>
        private async Task<bool> CheckStartNoise()
        {
            if (ManagerAdcDac?.Selected is null) return false;
            if (SelectedSignal.ChartNoise.Count > 0)
            {
                if (await BaseMessages.ShowMessageClearDataAsync() == false) return false;
            }

            return true;
        }
        private CancellationTokenSource NoiseCancelToken = new();
        private AutoResetEvent NoiseWaitHandler = new(false);
        /// <summary>
        /// Takes a single spectrum and reads every frequency's noise from it, rather than measuring
        /// each frequency in turn.
        /// </summary>
        private async Task ProcessingNoise(CancellationToken token)
        {
            if (ManagerAdcDac?.Selected is null) return;
            // The DAC source of a signal run is switched off, as the audio generator is by
            // StopLoopAsync, so the noise is read without the test signal.
            ManagerAdcDac.Selected.EnableWrite = false;
            ManagerAdcDac.Selected.CountAveraging = 0;
            SelectedSignal.ChartNoise.Clear();
            SelectedSignal.ColumnNoise.Clear();
            ManagerAdcDac.Selected.CountAveraging = 0;
            // Reading at the last and highest list frequency raises the card's right range to at
            // least 11188 + 500/2 + 100 = 11538 with the default Span, which is above every list
            // frequency.
            var result = await GetDataAdcAsync(token, ListFrequencies.Last());
            if (result is null) return;
            for (int i = 0; i < ListFrequencies.Count; i++)
            {
                var frequency = ListFrequencies[i];
                // The bin index comes from the stored spectrum's own period, starting at 0.
                // AdcSpectrum holds the card's raw spectrum, not the interpolated chart data.
                var idx = Tools.GetIndexByFrequency(frequency, 0, result.Period);
                var noise = result.AdcSpectrum[idx];
                SetChartNoise(frequency, noise, token);
            }
        }

        /// <summary>
        /// Reads the card's spectrum, draws it, and returns the level at the given frequency, or at
        /// the audio generator's frequency when none is given. Returns null for no card, no
        /// frequency, a cancelled token, a failed or empty read, or an index outside the spectrum.
        /// </summary>
        private async Task<ResultData?> GetDataAdcAsync(CancellationToken cancellationToken, double? frequency = null)
        {
            if (ManagerAdcDac?.Selected is null) return null;
            if (frequency is null && ManagerAudio?.SelectedGenerator is null) return null;
            frequency ??= ManagerAudio!.SelectedGenerator!.Frequency;
            // The card's right range is only ever raised, never lowered: for example, 1000 with
            // Span 500 needs 1000 + 250 + 100 = 1350.
            var rightRange = (double)frequency.Value + Span / 2 + 100;
            if (ManagerAdcDac.Selected.RightRangeSpectrum < rightRange) ManagerAdcDac.Selected.RightRangeSpectrum = rightRange;
            double result;
            do
            {
                if (cancellationToken.IsCancellationRequested) return null;
                if (!await ManagerAdcDac.Selected.ReadDataAsync()) return null;
                if (ManagerAdcDac.Selected.Spectrum.Count == 0) return null;
                const int startFreq = 0;
                var n = ManagerAdcDac.Selected.Spectrum.Count;
                const int interpK = 2;
                // The chart gets the spectrum resized to twice as many points, so its period is
                // half the card's resolution. The axis still ends at resolution times n: n points
                // at resolution r become 2n points at r/2.
                var newN = n * interpK;

                var interpValues = Tools.ArrayResizeUsingInterpolate(ManagerAdcDac!.Selected!.Spectrum.ToArray(), newN);

                SpectrumChart.Period = ManagerAdcDac.Selected.InputResolution.Value / interpK;
                SpectrumChart.OffsetX = startFreq;
                SpectrumChart.AxisX.IsAutoScale = false;

                SpectrumChart.AxisX.MinimumRange = startFreq;
                SpectrumChart.AxisX.MaximumRange = startFreq + SpectrumChart.Period * newN;
                // The visible window is Span wide and centred on the frequency, but starts no
                // lower than 0: 112 with Span 500 shows 0 to 500, not -138 to 362.
                var leftRange = (double)frequency.Value - Span / 2;
                if (leftRange < startFreq) leftRange = startFreq;
                SpectrumChart.AxisX.Start = leftRange;
                SpectrumChart.AxisX.Stop = leftRange + Span;
                SpectrumChart.AxisY.IsAutoScale = true;
                SpectrumChart.AxisY.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;
                Marker.Position = (double)frequency.Value;
                SpectrumChart.Data = interpValues;
                try
                {
                    var idx = Tools.GetIndexByFrequency(frequency.Value, startFreq, ManagerAdcDac.Selected.InputResolution.Value);
                    // The value is read at the frequency's own bin of the card's spectrum, not from
                    // the interpolated chart data. An out-of-range index ends the read with a null
                    // result.
                    result = ManagerAdcDac.Selected.Spectrum[idx];
                    VisibleSignal = Tools.ValueToString(result);
                }
                catch
                {
                    return null;
                }
            } while (ManagerAdcDac.Selected.IsAveraging == true);
            // Returns a copy of the last pass's spectrum with the card's resolution as its period;
            // in log units the value is rounded to 2 decimals.
            return new ResultData()
            {
                frequency = (double)frequency,
                AdcSpectrum = ManagerAdcDac.Selected.Spectrum.ToArray(),
                Period = ManagerAdcDac.Selected.InputResolution.Value,
                value = ManagerAdcDac.Selected.IsLog ? Math.Round(result, 2) : result
            };
        }

        /// <summary>
        /// One reading: the level at its frequency, plus the raw spectrum and its bin width, so
        /// that other frequencies can be looked up later, as ProcessingNoise does.
        /// </summary>
        private class ResultData
        {
            public double Period;
            public double[] AdcSpectrum = [];
            public double frequency;
            public double value;
        }
        /// <summary>
        /// The 22 measurement frequencies, in ascending order; ProcessingNoise reads its single
        /// spectrum at the last and highest one.
        /// </summary>
        static double[] Frequencies = {
            112,188,336,438,562,672,784,888,1012,1120,1232,1338,1462,
            1568,2016,2576,3024,4032,5038,7062,9072,11188
        };
        [ObservableProperty] private MarkerSpectrumChart _marker;
        /// <summary>
        /// Per-instance copy of Frequencies that both runs step through.
        /// </summary>
        private List<double> ListFrequencies;
        /// <summary>
        /// Appends a signal point and writes it into the shared table. Signal and noise each index
        /// rows by their own point count, so the n-th signal point and the n-th noise point share
        /// row n-1. A row is added only when the table is shorter than the point list. It also sets
        /// both value column headers from the current unit.
        /// </summary>
        private void SetChartSignal(double frequency, double signal, CancellationToken token)
        {
            if (token.IsCancellationRequested) return;
            if (ManagerAdcDac.Selected is null)return;
            SelectedSignal.ColumnSignalNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
            SelectedSignal.ColumnNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("ш", ManagerAdcDac.Selected.InputUnitMeasure));
            SelectedSignal.ChartSignal.Add((frequency, signal));
            var rowIndex = SelectedSignal.ChartSignal.Count - 1;
            if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartSignal.Count)
            {
                SelectedSignal.Table.DataTable.Rows.Add();
            }
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, rowIndex, frequency);
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnSignalNoise, rowIndex, signal);
        }

        /// <summary>
        /// Mirror of SetChartSignal for noise points: a cancelled token skips the point, and the
        /// column headers are left as they are.
        /// </summary>
        private void SetChartNoise(double frequency, double noise, CancellationToken token)
        {
            if (token.IsCancellationRequested) return;
            SelectedSignal.ChartNoise.Add((frequency, noise));
            var rowIndex = SelectedSignal.ChartNoise.Count - 1;
            if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartNoise.Count)
            {
                SelectedSignal.Table.DataTable.Rows.Add();
            }
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, rowIndex, frequency);
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnNoise, rowIndex, noise);
        }
    }
}
