/*
 * Drives a measurement page that sweeps a low-frequency generator across each signal tab's
 * frequency list and reads the ADC spectrum at every frequency. The results go into that tab's
 * chart series and table. A background loop keeps the live spectrum chart updated while no sweep
 * runs. Each of the three sweeps (microphone sound pressure, signal plus noise, noise) stops that
 * loop, asks the user to confirm, runs over `SelectedSignal.Frequencies`, then restarts the loop.
 * All reads go through `GetDataAdcAsync`, which repeats ADC reads while the device is still
 * averaging, sets the chart window around the target frequency and returns the spectrum value
 * there. Each sweep has its own cancellation token and wait handle so its Stop method can wait for
 * it to finish.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SOLBELIA
{
    public partial class FstekAepResearch : BaseMethodLf
    {
        /// <summary>
        /// User-edited frequency list, loaded and saved through the
        /// `LoadFrequencies`/`SaveFrequencies` callbacks and edited in
        /// `ChangedCustomFrequenciesOpen`.
        /// </summary>
        public List<double> CustomFrequencies { get; private set; } = new List<double>();


        /// <summary>
        /// Start/stop button models for the three sweeps, wired to their Start/Stop methods in the
        /// constructor.
        /// </summary>
        [ObservableProperty]
        private SyvaRa.ButtonsStartStopViewModel buttonsStartStopMicrophone;


        [ObservableProperty]
        private SyvaRa.ButtonsStartStopViewModel buttonsStartStopSignal;


        [ObservableProperty]
        private SyvaRa.ButtonsStartStopViewModel buttonsStartStopNoise;

        /// <summary>
        /// Tab whose frequency list is swept and whose charts and table receive results; every
        /// sweep and `GetDataAdcAsync` read it at the moment they run.
        /// </summary>
        [ObservableProperty]
        FstekAepResearchDataSignal _selectedSignal;

        [ObservableProperty]
        ObservableCollection<FstekAepResearchDataSignal> _signals;

        /// <summary>
        /// Generator option shown in the pre-sweep panel; `IsEnabled` tracks whether a generator
        /// exists, and `IsSelected` decides whether sweeps drive it.
        /// </summary>
        SyvaRa.GeneratorInfo GeneratorLfInfo = new SyvaRa.GeneratorInfo("Генератор НЧ", true, true);

        /// <summary>
        /// Cancels the background loop; `StartLoopAsync` replaces it on each start.
        /// </summary>
        CancellationTokenSource LoopCancelToken = new CancellationTokenSource();

        /// <summary>
        /// Signalled when the background loop exits, so `StopLoopAsync` can wait for the last ADC
        /// read to finish.
        /// </summary>
        AutoResetEvent LoopWaitHandler = new AutoResetEvent(false);


        /// <summary>
        /// Token and handle pair for the microphone sweep: the token stops the sweep, and the
        /// handle is set after it ends so `StopMicrophone` can return.
        /// </summary>
        CancellationTokenSource MicrophoneCancelToken = new CancellationTokenSource();

        AutoResetEvent MicrophoneWaitHandler = new AutoResetEvent(false);


        /// <summary>
        /// Same token and handle pairing for the signal sweep.
        /// </summary>
        CancellationTokenSource SignalCancelToken = new CancellationTokenSource();

        AutoResetEvent SignalWaitHandler = new AutoResetEvent(false);


        /// <summary>
        /// Same token and handle pairing for the noise sweep.
        /// </summary>
        CancellationTokenSource NoiseCancelToken = new CancellationTokenSource();

        AutoResetEvent NoiseWaitHandler = new AutoResetEvent(false);

        [ObservableProperty]
        ParnasCharts.SpectrumChart spectrumChart;

        /// <summary>
        /// Red marker placed at the frequency being measured on every ADC read.
        /// </summary>
        [ObservableProperty]
        ParnasCharts.MarkerSpectrumChart _marker;


        /// <summary>
        /// Text of the latest value read at the marker frequency, refreshed on each pass of
        /// `GetDataAdcAsync`.
        /// </summary>
        [ObservableProperty]
        private string _visibleSignal = "";

        /// <summary>
        /// Creates one default tab so `SelectedSignal` is never null, a spectrum chart with a
        /// single marker, and three button models whose start and stop actions call the sweep
        /// methods.
        /// </summary>
        public FstekAepResearch()
        {
            Signals = new ObservableCollection<FstekAepResearchDataSignal>();
            SelectedSignal = new FstekAepResearchDataSignal("Сигнал 1", this);
            Signals.Add(SelectedSignal);

            SpectrumChart = new ParnasCharts.SpectrumChart();
            SpectrumChart.Name = "Спектр";

            // The marker is also placed in the chart's marker collection, so moving
            // `Marker.Position` moves the one drawn on the chart.
            Marker = new ParnasCharts.MarkerSpectrumChart { Color = Avalonia.Media.Colors.Red };
            SpectrumChart.Markers = new ObservableCollection<ParnasCharts.MarkerSpectrumChart> { Marker };


            ButtonsStartStopMicrophone = new SyvaRa.ButtonsStartStopViewModel();
            ButtonsStartStopMicrophone.TextStart = "Старт - звуковое давление АИ";
            ButtonsStartStopMicrophone.StartAuto = StartMicrophone;
            ButtonsStartStopMicrophone.StopAuto = StopMicrophone;

            ButtonsStartStopSignal = new SyvaRa.ButtonsStartStopViewModel();
            ButtonsStartStopSignal.TextStart = "Старт - сигнал";
            ButtonsStartStopSignal.StartAuto = StartSignal;
            ButtonsStartStopSignal.StopAuto = StopSignal;

            ButtonsStartStopNoise = new SyvaRa.ButtonsStartStopViewModel();
            ButtonsStartStopNoise.TextStart = "Старт - шум";
            ButtonsStartStopNoise.StartAuto = StartNoise;
            ButtonsStartStopNoise.StopAuto = StopNoise;
        }

        /// <summary>
        /// Tabs are reset only when an ADC device is selected; otherwise only the base reset runs.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (ManagerAdcDac?.Selected == null)
                return;
            foreach (var signal in Signals)
                signal.Reset();
        }
        /// <summary>
        /// Snapshot of one ADC read: a copy of the spectrum, its frequency step (`Period`), the
        /// target frequency, and the value at that frequency.
        /// </summary>
        class ResultData
        {
            public double[] AdcSpectrum = new double[0];
            public double Period;
            public double frequency;
            public double value;
        }
        /// <summary>
        /// True while the background loop runs; guards against starting a second loop or stopping
        /// one that is not running.
        /// </summary>
        bool IsRun;
        /// <summary>
        /// Keeps reading the ADC until cancelled, so each read refreshes the spectrum chart at the
        /// generator's current frequency. The returned task completes only after `StopLoopAsync` is
        /// called.
        /// </summary>
        public override async Task StartLoopAsync()
        {
            if (!IsRun)
            {
                IsRun = true;
                IsEnabledAll = true;

                if (ManagerAdcDac?.Selected != null)
                {
                    // Zero averaging count makes the device restart averaging from the first new
                    // read.
                    ManagerAdcDac.Selected.CountAveraging = 0;
                }
                LoopCancelToken = new CancellationTokenSource();
                while (IsRun)
                {
                    var res = await GetDataAdcAsync(LoopCancelToken.Token);
                    // A null result (no device, failed read, empty spectrum or bad index) waits
                    // 100 ms before retrying, so the loop does not spin.
                    if (res == null)
                        await Task.Delay(100);
                    if (LoopCancelToken.Token.IsCancellationRequested)
                    {
                        break;
                    }
                }
                // Lets the `StopLoopAsync` waiting on this handle continue; the event is
                // auto-reset, so one exit releases one waiter.
                LoopWaitHandler.Set();
            }
        }

        /// <summary>
        /// Returns only after the loop has left its last read, so a sweep started next does not
        /// read the ADC at the same time as the loop.
        /// </summary>
        public override async Task StopLoopAsync()
        {
            if (IsRun)
            {
                LoopCancelToken.Cancel();
                IsRun = false;
                IsEnabledAll = false;

                // The blocking wait runs on a pool thread so the caller's thread is not held.
                await Task.Run(() => { LoopWaitHandler.WaitOne(); });

                // After the loop stops, the generator output and playback are switched off, so
                // sweeps start from a silent generator.
                if (ManagerAudio?.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.Enable = false;
                    ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }
            }
        }


        /// <summary>
        /// Cancels the microphone sweep and waits for `StartMicrophone` to signal that it has
        /// ended.
        /// </summary>
        private async Task StopMicrophone()
        {
            MicrophoneCancelToken.Cancel();
            await Task.Run(() => { MicrophoneWaitHandler.WaitOne(); });
        }
        /// <summary>
        /// Needs both an ADC and a generator. It stops the live loop, runs the checks and the
        /// sweep, signals the wait handle, turns the generator off, and always restarts the loop,
        /// also when the checks fail.
        /// </summary>
        private async Task StartMicrophone()
        {
            if (ManagerAdcDac?.Selected == null)
                return;

            if (ManagerAudio?.SelectedGenerator == null)
                return;

            await StopLoopAsync();

            if (await CheckStartMicrophone())
            {
                // A fresh token per run, because a cancelled source stays cancelled.
                MicrophoneCancelToken = new CancellationTokenSource();
                await ProcessingMicrophone(MicrophoneCancelToken.Token);
                MicrophoneWaitHandler.Set();
                ManagerAudio.SelectedGenerator.Enable = false;
            }
            // Not awaited, since that task only completes when the loop is stopped.
            StartLoopAsync();
        }
        /// <summary>
        /// Returns false if the user refuses to clear existing microphone data or cancels the
        /// generator panel, or if the input cannot be switched to microphone mode.
        /// </summary>
        private async Task<bool> CheckStartMicrophone()
        {
            if (ManagerAdcDac?.Selected == null)
                return false;

            // Existing results are replaced by the sweep, so the user is asked first.
            if (SelectedSignal.ChartMicrophone.Count > 0)
            {
                if (await SyvaRa.BaseMessages.ShowMessageClearDataAsync() == false)
                    return false;
            }


            // The generator option can only be ticked when a generator is present.
            GeneratorLfInfo.IsEnabled = ManagerAudio?.SelectedGenerator != null;


            if (await SyvaRa.MessageBox.MessageBoxWindow.ShowPanel(
                new SyvaRa.SelectEnableGenerators()
                {
                    GeneratorsInfo = new ObservableCollection<SyvaRa.GeneratorInfo>()
                    {
                        GeneratorLfInfo
                    },
                }, "Генератор") == false)
                return false;

            // Switches the input to microphone if needed, then checks again, because the switch
            // call may not succeed.
            if (ManagerAdcDac.Selected.InputTypeMeasure.Type != SolriTra.TypeInputMeasure.Types.Microphone)
                await ManagerAdcDac.Selected.SetTypeMeasureMicrophone();

            if (ManagerAdcDac.Selected.InputTypeMeasure.Type != SolriTra.TypeInputMeasure.Types.Microphone)
                return false;

            // Microphone readings are taken in dB re pascal.
            ManagerAdcDac.Selected.InputUnitMeasure = SyvaRa.UnitMeasure.dB_Pa;
            return true;
        }

        /// <summary>
        /// For each frequency in order it optionally sets the generator to a sine at that
        /// frequency, reads the ADC, and appends the value. The sweep ends early on a missing
        /// device or a null read, which includes cancellation. With three frequencies and no
        /// failures, the chart gets three points and table rows 0 to 2 are filled.
        /// </summary>
        private async Task ProcessingMicrophone(CancellationToken token)
        {
            if (ManagerAdcDac?.Selected == null)
                return;

            ManagerAdcDac.Selected.CountAveraging = 0;
            SelectedSignal.ChartMicrophone.Clear();
            // Only this tab's microphone column is cleared; the frequency column and other columns
            // keep their values until rows are overwritten.
            SelectedSignal.ColumnPowerAcousticEmitter.Clear();

            for (var i = 0; i < SelectedSignal.Frequencies.Count; i++)
            {
                var frequency = SelectedSignal.Frequencies[i];

                if (ManagerAudio?.SelectedGenerator == null)
                    return;

                if (ManagerAdcDac.Selected == null)
                    return;

                // When the user left the generator unticked, the sweep only reads the ADC at each
                // frequency and does not set the generator.
                if (GeneratorLfInfo.IsSelected)
                {
                    if (ManagerAudio?.SelectedGenerator != null)
                    {
                        ManagerAudio.SelectedGenerator.SelectedTypeSignal = SolriTra.TypeSignalGeneratorLf.Sin;
                        ManagerAudio.SelectedGenerator.Frequency = frequency;
                        ManagerAudio.SelectedGenerator.Enable = true;
                    }
                }

                // Resets averaging for each frequency so averaged values do not mix data from the
                // previous frequency.
                ManagerAdcDac.Selected.CountAveraging = 0;
                var data = await GetDataAdcAsync(token, frequency);
                if (data != null)
                {
                    var freq = frequency;
                    var signal = data.value;
                    StoreResult();
                    void StoreResult()
                    {
                        // A read may finish after cancellation was requested; such a value is
                        // dropped.
                        if (token.IsCancellationRequested)
                            return;

                        SelectedSignal.ChartMicrophone.Add((freq, signal));

                        // The table row matches the point's index in the chart series.
                        var row = SelectedSignal.ChartMicrophone.Count - 1;

                        // Rows are shared by all sweeps: a row is only added when this series
                        // outgrows the table. If an earlier sweep created 10 rows, a 10-point
                        // sweep here fills them without adding any.
                        if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartMicrophone.Count)
                        {
                            SelectedSignal.Table.DataTable.Rows.Add();
                        }
                        SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, row, freq);
                        SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnPowerAcousticEmitter, row, signal);
                    }
                }
                else
                    return;
            }
        }
        private async Task StopSignal()
        {
            SignalCancelToken.Cancel();
            await Task.Run(() => { SignalWaitHandler.WaitOne(); });
        }
        /// <summary>
        /// Same flow as `StartMicrophone`, using the signal checks and sweep and its own token and
        /// handle.
        /// </summary>
        private async Task StartSignal()
        {
            if (ManagerAdcDac?.Selected == null)
                return;

            if (ManagerAudio?.SelectedGenerator == null)
                return;

            await StopLoopAsync();

            if (await CheckStartSignal())
            {
                SignalCancelToken = new CancellationTokenSource();
                await ProcessingSignal(SignalCancelToken.Token);
                SignalWaitHandler.Set();
                ManagerAudio.SelectedGenerator.Enable = false;
            }
            StartLoopAsync();
        }
        /// <summary>
        /// Same per-frequency sweep as `ProcessingMicrophone`, but results go to the
        /// signal-plus-noise series and column, in the input's current unit.
        /// </summary>
        private async Task ProcessingSignal(CancellationToken token)
        {
            if (ManagerAdcDac?.Selected == null)
                return;

            ManagerAdcDac.Selected.CountAveraging = 0;
            SelectedSignal.ChartSignal.Clear();
            SelectedSignal.ColumnSignalNoise.Clear();

            for (var i = 0; i < SelectedSignal.Frequencies.Count; i++)
            {
                var frequency = SelectedSignal.Frequencies[i];

                if (ManagerAudio?.SelectedGenerator == null)
                    return;

                if (ManagerAdcDac.Selected == null)
                    return;

                if (GeneratorLfInfo.IsSelected)
                {
                    if (ManagerAudio?.SelectedGenerator != null)
                    {
                        ManagerAudio.SelectedGenerator.SelectedTypeSignal = SolriTra.TypeSignalGeneratorLf.Sin;
                        ManagerAudio.SelectedGenerator.Frequency = frequency;
                        ManagerAudio.SelectedGenerator.Enable = true;
                    }
                }

                ManagerAdcDac.Selected.CountAveraging = 0;
                var data = await GetDataAdcAsync(token, frequency);
                if (data != null)
                {
                    var freq = frequency;
                    var signal = data.value;
                    StoreResult();
                    void StoreResult()
                    {
                        if (token.IsCancellationRequested)
                            return;

                        if (ManagerAdcDac?.Selected == null)
                            return;

                        // Headers and axis label are refreshed on each point from the current
                        // input unit, since the microphone sweep is the only one that sets a fixed
                        // unit.
                        SelectedSignal.ColumnSignalNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
                        SelectedSignal.ColumnNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("ш", ManagerAdcDac.Selected.InputUnitMeasure));
                        SelectedSignal.ResultsChart.AxisLeft.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;

                        SelectedSignal.ChartSignal.Add((freq, signal));

                        var row = SelectedSignal.ChartSignal.Count - 1;

                        if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartSignal.Count)
                        {
                            SelectedSignal.Table.DataTable.Rows.Add();
                        }
                        SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, row, freq);
                        SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnSignalNoise, row, signal);
                    }
                }
                else
                    return;
            }
        }
        /// <summary>
        /// Like `CheckStartMicrophone` but leaves the input type and unit as they are.
        /// </summary>
        private async Task<bool> CheckStartSignal()
        {
            if (ManagerAdcDac?.Selected == null)
                return false;

            if (SelectedSignal.ChartSignal.Count > 0)
            {
                if (await SyvaRa.BaseMessages.ShowMessageClearDataAsync() == false)
                    return false;
            }


            GeneratorLfInfo.IsEnabled = ManagerAudio?.SelectedGenerator != null;


            if (await SyvaRa.MessageBox.MessageBoxWindow.ShowPanel(
                new SyvaRa.SelectEnableGenerators()
                {
                    GeneratorsInfo = new ObservableCollection<SyvaRa.GeneratorInfo>()
                    {
                        GeneratorLfInfo
                    },
                }, "Генератор") == false)
                return false;

            return true;
        }

        private async Task StopNoise()
        {
            NoiseCancelToken.Cancel();
            await Task.Run(() => { NoiseWaitHandler.WaitOne(); });
        }
        /// <summary>
        /// Needs a generator up front; the ADC check happens in `CheckStartNoise`. No generator
        /// panel is shown, and the sweep never drives the generator. If the loop was running,
        /// `StopLoopAsync` has already switched the generator off.
        /// </summary>
        private async Task StartNoise()
        {
            if (ManagerAudio?.SelectedGenerator == null)
                return;


            await StopLoopAsync();

            if (await CheckStartNoise())
            {
                NoiseCancelToken = new CancellationTokenSource();
                await ProcessingNoise(NoiseCancelToken.Token);
                NoiseWaitHandler.Set();
                ManagerAudio.SelectedGenerator.Enable = false;
            }
            StartLoopAsync();
        }
        /// <summary>
        /// Only asks before replacing existing noise data.
        /// </summary>
        private async Task<bool> CheckStartNoise()
        {
            if (ManagerAdcDac?.Selected == null)
                return false;

            if (SelectedSignal.ChartNoise.Count > 0)
            {
                if (await SyvaRa.BaseMessages.ShowMessageClearDataAsync() == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Takes one ADC read and picks each frequency's value out of that single spectrum, instead
        /// of setting the generator and reading once per frequency.
        /// </summary>
        private async Task ProcessingNoise(CancellationToken token)
        {
            if (SelectedSignal.Frequencies.Count < 1)
                return;

            if (ManagerAdcDac?.Selected == null)
                return;

            ManagerAdcDac.Selected.CountAveraging = 0;
            SelectedSignal.ChartNoise.Clear();
            SelectedSignal.ColumnNoise.Clear();

            ManagerAdcDac.Selected.CountAveraging = 0;
            // The last listed frequency sets the chart window and the minimum right edge of the
            // spectrum range for this read.
            var data = await GetDataAdcAsync(token, SelectedSignal.Frequencies.Last());
            if (data != null)
            {


                for (var i = 0; i < SelectedSignal.Frequencies.Count; i++)
                {
                    var frequency = SelectedSignal.Frequencies[i];

                    // Indexes the copied spectrum using the step saved with that read, so later
                    // device reads do not affect these values.
                    var signal = data.AdcSpectrum[SyvaRa.Tools.GetIndexByFrequency(frequency, 0, data.Period)];
                    // In log mode values are rounded to two decimals, e.g. -41.237 becomes -41.24.
                    signal = ManagerAdcDac.Selected.IsLog ? Math.Round(signal, 2) : signal;
                    StoreResult();
                    void StoreResult()
                    {
                        if (token.IsCancellationRequested)
                            return;


                        if (ManagerAdcDac?.Selected == null)
                            return;

                        SelectedSignal.ColumnSignalNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
                        SelectedSignal.ColumnNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("ш", ManagerAdcDac.Selected.InputUnitMeasure));
                        SelectedSignal.ResultsChart.AxisLeft.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;

                        SelectedSignal.ChartNoise.Add((frequency, signal));

                        var row = SelectedSignal.ChartNoise.Count - 1;

                        if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartNoise.Count)
                        {
                            SelectedSignal.Table.DataTable.Rows.Add();
                        }
                        SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, row, frequency);
                        SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnNoise, row, signal);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ADC, repeating while the device reports it is still averaging. On each pass it
        /// sets the chart window and marker around the target frequency and reads the value there.
        /// Returns null on a missing device or generator, cancellation, a failed read, an empty
        /// spectrum or a failed index lookup.
        /// </summary>
        async Task<ResultData> GetDataAdcAsync(CancellationToken cancellationToken, double? frequency = null)
        {
            var signalData = SelectedSignal;

            if (ManagerAdcDac?.Selected == null)
                return null;

            if (ManagerAudio?.SelectedGenerator == null)
                return null;

            // Without an explicit frequency, as in the background loop, the generator's current
            // frequency is used.
            if (frequency == null)
                frequency = ManagerAudio.SelectedGenerator.Frequency;

            // Widens the spectrum's right edge to cover the view window plus 100: at 1000 with
            // `Span` 200 it needs 1200, and the range is only ever raised, never lowered.
            var frequencyRight = frequency.Value + signalData.Span / 2 + 100;
            if (ManagerAdcDac.Selected.RightRangeSpectrum < frequencyRight)
            {
                ManagerAdcDac.Selected.RightRangeSpectrum = frequencyRight;
            }

            double valueSignal;

            // Cancellation is checked at the start of each pass, so it takes effect between reads.
            do
            {
                if (cancellationToken.IsCancellationRequested) return null;

                if (!await ManagerAdcDac.Selected.ReadDataAsync()) return null;

                if (ManagerAdcDac.Selected.Spectrum.Count == 0)
                    return null;

                // `Period` is the frequency step per spectrum point, so the axis maximum is step
                // times point count: 4096 points at step 1 give 4096.
                SpectrumChart.Period = ManagerAdcDac.Selected.InputResolution!.Value;
                SpectrumChart.OffsetX = 0;
                SpectrumChart.AxisX.IsAutoScale = false;
                SpectrumChart.AxisX.MinimumRange = 0;
                SpectrumChart.AxisX.MaximumRange = SpectrumChart.Period * ManagerAdcDac.Selected.Spectrum.Count;

                // The view is `Span` wide and centred on the frequency, clamped at zero: 1000 with
                // `Span` 200 shows 900 to 1100, while 50 shows 0 to 200.
                var startX = frequency.Value - signalData.Span / 2;
                if (startX < 0)
                    startX = 0;
                SpectrumChart.AxisX.Start = startX;
                SpectrumChart.AxisX.Stop = startX + signalData.Span;

                SpectrumChart.AxisY.IsAutoScale = true;
                SpectrumChart.AxisY.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;

                Marker.Position = frequency.Value;

                SpectrumChart.Data = ManagerAdcDac.Selected.Spectrum;

                // Any failure finding or reading the value at the frequency ends the read with
                // null.
                try
                {
                    valueSignal = SpectrumChart.Data![SyvaRa.Tools.GetIndexByFrequency(frequency.Value, 0, SpectrumChart.Period)];
                    VisibleSignal = SyvaRa.Tools.ValueToString(valueSignal);
                }
                catch
                {
                    return null;
                }

            } while (ManagerAdcDac.Selected.IsAveraging);


            // The result copies the spectrum, so later device reads do not change it; log values
            // are rounded to two decimals.
            return new ResultData
            {
                frequency = frequency.Value,
                AdcSpectrum = ManagerAdcDac.Selected.Spectrum.ToArray(),
                Period = ManagerAdcDac.Selected.InputResolution!.Value,
                value = ManagerAdcDac.Selected.IsLog ? Math.Round(valueSignal, 2) : valueSignal,
            };
        }





        [RelayCommand]
        private async Task AddSignal()
        {
            // A null name means the user cancelled, so no tab is added.
            var nameTab = await SyvaRa.Tools.GetNameTab("Введите название");
            if (nameTab != null)
            {
                var data = new FstekAepResearchDataSignal(nameTab, this);
                Signals.Add(data);
                SelectedSignal = data;
            }
        }

        [RelayCommand]
        private async Task RemoveSignal(object tab)
        {
            // At least one tab is always kept, so `SelectedSignal` has data to work with.
            if (Signals.Count <= 1)
            {
                return;
            }
            // Arguments that are not signal tabs are ignored.
            var dataSignal = tab as FstekAepResearchDataSignal;
            if (dataSignal != null)
            {
                if (await Messages.ShowQuestionCloseTab(dataSignal.Name) == false)
                {
                    return;
                }
                Signals.Remove(dataSignal);
            }
        }


        [ObservableProperty]
        private Action<List<double>> saveFrequencies;

        /// <summary>
        /// Assigning a save callback immediately pushes the current custom list, unless it is
        /// empty.
        /// </summary>
        partial void OnSaveFrequenciesChanged(Action<List<double>> value)
        {
            if (CustomFrequencies.Count > 0)
                value?.Invoke(CustomFrequencies);
        }

        [ObservableProperty]
        private Func<List<double>> loadFrequencies;

        /// <summary>
        /// Assigning a load callback replaces the list object with the callback's result.
        /// </summary>
        partial void OnLoadFrequenciesChanged(Func<List<double>> value)
        {
            if (value != null)
                CustomFrequencies = value.Invoke();
        }


        /// <summary>
        /// Changing the frequency list is refused once the selected tab's table has data.
        /// </summary>
        [RelayCommand]
        private async Task ChangedCustomFrequenciesOpen()
        {
            if (SelectedSignal.Table.Count > 0)
            {
                await Messages.ShowErrorChangedtypeListFrequencies();
                return;
            }
            // The panel edits a copy, so cancelling leaves `CustomFrequencies` unchanged.
            var panel = new SyvaRa.FrequencyList()
            {
                ShowUnits = false,
                SelectedIndexUnit = 0,
                ListFrequencies = new ObservableCollection<double>()
            };
            foreach (var frequency in CustomFrequencies)
            {
                panel.ListFrequencies.Add(frequency);
            }
            if (await SyvaRa.MessageBox.MessageBoxWindow.ShowPanel(panel, "Список частот", SyvaRa.MessageBox.TypeButtonsMessageBox.OkCancel, 500, 700) == true)
            {
                // On OK the same list instance is refilled in place and then saved.
                CustomFrequencies.Clear();
                foreach (var frequency in panel.ListFrequencies)
                    CustomFrequencies.Add(frequency);
                SaveFrequencies?.Invoke(CustomFrequencies);
            }
            // Runs after both OK and cancel, so the tab's frequencies are rebuilt either way.
            SelectedSignal.UpdateFrequencies();

        }
    }
}
