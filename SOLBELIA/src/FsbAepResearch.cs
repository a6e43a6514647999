/*
 * Runs frequency sweeps on the selected ADC and low-frequency generator, and between sweeps runs a
 * live loop that keeps reading spectra and shows the bin at the generator frequency. Three
 * start/stop buttons run the sound pressure, signal-plus-noise and noise sweeps. Each sweep stops
 * the live loop, runs a check with confirmation dialogs, and reads one value per entry of the
 * selected signal's frequency list through GetDataAdcAsync. It writes each value into the signal's
 * chart and shared table, then switches the generator off and restarts the live loop. Every run
 * owns a cancellation token source, replaced on each start, and an auto-reset event that its stop
 * method waits on. A custom frequency list is edited in a panel and passed to and from the host
 * through the save and load callbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolriTra;
using PelriLix;
using ParnasCharts;
using SyvaRa;
using ParnasData;
using ObdeTra;
using System.Collections.ObjectModel;
using SyvaRa.MessageBox;

namespace SOLBELIA
{
    /// <summary>
    /// FsbAepResearch (Исследование характеристик АЭ ФШП) с возможностью измерения звукового давления и сигнала
    /// </summary>
    public partial class FsbAepResearch : BaseMethodLf
    {
        
        [ObservableProperty] private ButtonsStartStopViewModel buttonsStartStopMicrophone = null!;
        [ObservableProperty] private ButtonsStartStopViewModel buttonsStartStopSignal = null!;
        [ObservableProperty] private ButtonsStartStopViewModel buttonsStartStopNoise = null!;

        /// <summary>
        /// Results are written into whichever signal is selected when each point arrives;
        /// GetDataAdcAsync also takes its Span from it.
        /// </summary>
        [ObservableProperty] private FsbAepResearchDataSignal _selectedSignal = null!;
        [ObservableProperty] private ObservableCollection<FsbAepResearchDataSignal> _signals = null!;

        /// <summary>
        /// Live spectrum view; GetDataAdcAsync sets its axes, data and marker position on every
        /// read.
        /// </summary>
        [ObservableProperty] private SpectrumChart spectrumChart = null!;
        [ObservableProperty] private MarkerSpectrumChart _marker = null!;

        /// <summary>
        /// Guards the live loop: a start while running is ignored, a stop while idle does nothing.
        /// </summary>
        bool IsRun;

        /// <summary>
        /// Список частот
        /// </summary>
        public List<double> CustomFrequencies { get; private set; } = [];

        /// <summary>
        /// Событие вызывается при сохранении списка частот
        /// </summary>
        [ObservableProperty] private Action<List<double>>? saveFrequencies;

        /// <summary>
        /// Событие вызывается при загрузке списка частот
        /// </summary>
        [ObservableProperty] private Func<List<double>>? loadFrequencies;

        /// <summary>
        /// Runs when the host assigns the save callback: the current list is pushed to it at once,
        /// but only if the list is not empty.
        /// </summary>
        partial void OnSaveFrequenciesChanged(Action<List<double>>? value)
        {
            if (CustomFrequencies.Count > 0 && value != null)
                value.Invoke(CustomFrequencies);
        }

        /// <summary>
        /// Runs when the host assigns the load callback: the list is replaced by whatever the
        /// callback returns.
        /// </summary>
        partial void OnLoadFrequenciesChanged(Func<List<double>>? value)
        {
            if (value == null) return;
            CustomFrequencies = value.Invoke();
        }
        
        /// <summary>
        /// Each pair below belongs to one run type: the token source stops the run, and the event
        /// is set after the run returns so the stop method can wait for its end. A cancelled source
        /// cannot be reset, so each start creates a new one.
        /// </summary>
        private CancellationTokenSource LoopCancelToken = new();
        private AutoResetEvent LoopWaitHandler = new(false);

        private CancellationTokenSource MicrophoneCancelToken = new();
        private AutoResetEvent MicrophoneWaitHandler = new(false);

        private CancellationTokenSource SignalCancelToken = new();
        private AutoResetEvent SignalWaitHandler = new(false);

        private CancellationTokenSource NoiseCancelToken = new();
        private AutoResetEvent NoiseWaitHandler = new(false);

        

        /// <summary>
        /// Creates one signal that is also the selected one, a spectrum chart with a single red
        /// marker, and wires the three button view models to their start and stop methods.
        /// </summary>
        public FsbAepResearch()
        {
            Signals = new();
            
            // The signal receives this instance, so it can reach the page.
            SelectedSignal = new FsbAepResearchDataSignal("Сигнал 1", this);
            Signals.Add(SelectedSignal);
            
            SpectrumChart = new();
            SpectrumChart.Name = "Спектр";
            Marker = new();
            Marker.Color = Colors.Red;
            SpectrumChart.Markers = new ObservableCollection<MarkerSpectrumChart> { Marker };

            ButtonsStartStopMicrophone = new();
            ButtonsStartStopMicrophone.TextStart = "Старт - звуковое давление АИ";
            ButtonsStartStopMicrophone.StartAuto = StartMicrophone;
            ButtonsStartStopMicrophone.StopAuto = StopMicrophone;

            ButtonsStartStopSignal = new();
            ButtonsStartStopSignal.TextStart = "Старт - сигнал";
            ButtonsStartStopSignal.StartAuto = StartSignal;
            ButtonsStartStopSignal.StopAuto = StopSignal;

            ButtonsStartStopNoise = new();
            ButtonsStartStopNoise.TextStart = "Старт - шум";
            ButtonsStartStopNoise.StartAuto = StartNoise;
            ButtonsStartStopNoise.StopAuto = StopNoise;
        }

        /// <summary>
        /// Запуск после открытия страницы
        /// </summary>
        public override async Task StartLoopAsync()
        {
            // Only the first call starts the loop; further calls return at once while IsRun is
            // true.
            if (!IsRun)
            {
                IsRun = true;
                IsEnabledAll = true;
                if (ManagerAdcDac?.Selected != null)
                    ManagerAdcDac.Selected.CountAveraging = 0;
                // A fresh source, because StopLoopAsync leaves the previous one cancelled.
                LoopCancelToken = new();
                while (IsRun)
                {
                    // No frequency is passed, so each read follows the generator's current
                    // frequency.
                    ResultData? loopData = await GetDataAdcAsync(LoopCancelToken.Token);
                    // Checked after the read because StopLoopAsync may cancel while the read is
                    // awaited; the result of that read is discarded.
                    if (LoopCancelToken.Token.IsCancellationRequested) 
                        break;
                    // With no data the read may finish at once, so let input and rendering run.
                    if (loopData == null)
                        await Task.Delay(100);
                }
                // Releases the wait in StopLoopAsync; until this runs, that call does not return.
                LoopWaitHandler.Set();
            }
        }

        /// <summary>
        /// Останов после закрытии страницы
        /// </summary>
        public override async Task StopLoopAsync()
        {
            if (IsRun)
            {
                // Cancelling lets a read in progress end early; clearing IsRun also ends the loop
                // at its next check.
                LoopCancelToken.Cancel();
                IsRun = false;
                IsEnabledAll = false;
                // The blocking wait runs on the thread pool so the caller's thread stays free
                // while the loop finishes.
                await Task.Run(() => { LoopWaitHandler.WaitOne(); });
                // Generator output and playback are switched off only after the loop has ended.
                if (ManagerAudio?.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.Enable = false;
                    ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }
            }
        }

        /// <summary>
        /// Static, so the enabled and selected state of the generator option is shared by all
        /// instances and kept between dialogs; each check sets IsEnabled from whether a generator
        /// exists, and the sweeps read IsSelected.
        /// </summary>
        static GeneratorInfo GeneratorLFInfo = new("Генератор НЧ", true, true);

        
        /// <summary>
        /// Остановить измерение микрофона
        /// </summary>
        async Task StopMicrophone()
        {
            // Waits until StartMicrophone sets the event after ProcessingMicrophone has returned.
            MicrophoneCancelToken.Cancel();
            await Task.Run(() => { MicrophoneWaitHandler.WaitOne(); });
        }

        /// <summary>
        /// Запустить измерение микрофона
        /// </summary>
        async Task StartMicrophone()
        {
            if (ManagerAdcDac?.Selected == null) return;
            if (ManagerAudio?.SelectedGenerator == null) return;
            // The live loop is stopped first so it does not read the ADC during the sweep.
            await StopLoopAsync();
            if (await CheckStartMicrophone())
            {
                MicrophoneCancelToken = new();
                await ProcessingMicrophone(MicrophoneCancelToken.Token);
                // Set even when the sweep ended early, so a pending StopMicrophone is released.
                MicrophoneWaitHandler.Set();
                ManagerAudio.SelectedGenerator.Enable = false;
            }
            // The live loop restarts whether or not the check passed; the call is not awaited, so
            // this method returns while the loop keeps running.
            StartLoopAsync();
        }
        
        /// <summary>
        /// Проверка перед началом измерения микрофона
        /// </summary>
        async Task<bool> CheckStartMicrophone()
        {
            if (ManagerAdcDac?.Selected == null) return false;
            // Existing results are overwritten only after the user agrees to clear them; declining
            // aborts the start.
            if (SelectedSignal.ChartMicrophone.Count > 0) 
                if (!await BaseMessages.ShowMessageClearDataAsync()) return false;
            GeneratorLFInfo.IsEnabled = ManagerAudio?.SelectedGenerator != null;
            // The user chooses whether the generator is used; closing the dialog without
            // confirming aborts the start.
            if (!await MessageBoxWindow.ShowPanel(new SelectEnableGenerators() {GeneratorsInfo = [GeneratorLFInfo]}, "Генератор")) return false;
            
            // Switches the input to microphone mode if needed, then checks again, since the switch
            // may not take effect; if it did not, the start is refused.
            if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.Microphone)
                await ManagerAdcDac.Selected.SetTypeMeasureMicrophone();
            if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.Microphone) return false;

            // Sound pressure results are read in dB relative to pascal.
            ManagerAdcDac.Selected.InputUnitMeasure =  UnitMeasure.dB_Pa;

            return true;
        }

        /// <summary>
        /// Измерить микрофона
        /// </summary>
        async Task ProcessingMicrophone(CancellationToken token)
        {
            if (ManagerAdcDac?.Selected == null) return;
            ManagerAdcDac.Selected.CountAveraging = 0;
            // Only this chart and its column are cleared; table rows and other columns stay, so
            // other sweeps' results remain matched by row.
            SelectedSignal.ChartMicrophone.Clear();
            SelectedSignal.ColumnPowerAcousticEmitter.Clear();
            // One read per frequency in list order; for example a list of 100, 1000 and 10000 Hz
            // gives three chart points in table rows 0 to 2.
            for (int i = 0; i < SelectedSignal.Frequencies.Count; i++)
            {
                double frequency = SelectedSignal.Frequencies[i];

                if (ManagerAudio?.SelectedGenerator == null) return;
                if (ManagerAdcDac.Selected == null) return;

                // When the generator was chosen in the dialog, it plays a sine at this frequency
                // before the read; otherwise the read takes whatever is at the input.
                if (GeneratorLFInfo.IsSelected && ManagerAudio.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.SelectedTypeSignal = TypeSignalGeneratorLf.Sin;
                    ManagerAudio.SelectedGenerator.Frequency = frequency;
                    ManagerAudio.SelectedGenerator.Enable = true;
                }

                ManagerAdcDac.Selected.CountAveraging = 0;
                ResultData? data = await GetDataAdcAsync(token, frequency);

                // A null result (cancelled, failed or empty read, or failed bin lookup) ends the
                // whole sweep; points already added are kept.
                if (data != null)
                {
                    AddResult(frequency, data.value);
                }
                else { return; }
            }

            void AddResult(double frequency, double signal)
            {
                // Points that arrive after cancellation are dropped.
                if (token.IsCancellationRequested) return;

                SelectedSignal.ChartMicrophone.Add((frequency, signal));
                int index = SelectedSignal.ChartMicrophone.Count - 1;

                // A row is added only when this chart has more points than the table has rows, so
                // the three sweeps share rows by index; for example, after a five-point signal
                // sweep the microphone sweep fills rows 0 to 4 without adding any.
                if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartMicrophone.Count)
                    SelectedSignal.Table.DataTable.Rows.Add();

                SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, index, frequency);
                SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnPowerAcousticEmitter, index, signal);
            }
        }


        /// <summary>
        /// Остановить измерение сигнала
        /// </summary>
        async Task StopSignal()
        {
            // Waits until StartSignal sets the event after ProcessingSignal has returned.
            SignalCancelToken.Cancel();
            await Task.Run(() => { SignalWaitHandler.WaitOne(); });
        }

        /// <summary>
        /// Запустить измерение сигнала
        /// </summary>
        async Task StartSignal()
        {
            if (ManagerAdcDac?.Selected == null) return;
            if (ManagerAudio?.SelectedGenerator == null) return;
            await StopLoopAsync();
            if (await CheckStartSignal())
            {
                // New source, since a previous stop leaves the old one cancelled.
                SignalCancelToken = new();
                await ProcessingSignal(SignalCancelToken.Token);
                SignalWaitHandler.Set();
                ManagerAudio.SelectedGenerator.Enable = false;
            }
            StartLoopAsync();
        }

        /// <summary>
        /// Измерить сигнал
        /// </summary>
        async Task ProcessingSignal(CancellationToken token)
        {
            // Same sweep as ProcessingMicrophone, but it leaves the input type and unit as they
            // are and writes to the signal chart and the signal-plus-noise column.
            if (ManagerAdcDac?.Selected == null) return;
            ManagerAdcDac.Selected.CountAveraging = 0;
            SelectedSignal.ChartSignal.Clear();
            SelectedSignal.ColumnSignalNoise.Clear();
            for (int i = 0; i < SelectedSignal.Frequencies.Count; i++)
            {
                double frequency = SelectedSignal.Frequencies[i];

                if (ManagerAudio?.SelectedGenerator == null) return;
                if (ManagerAdcDac.Selected == null) return;

                if (GeneratorLFInfo.IsSelected && ManagerAudio.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.SelectedTypeSignal = TypeSignalGeneratorLf.Sin;
                    ManagerAudio.SelectedGenerator.Frequency = frequency;
                    ManagerAudio.SelectedGenerator.Enable = true;
                }

                ManagerAdcDac.Selected.CountAveraging = 0;
                ResultData? data = await GetDataAdcAsync(token, frequency);

                if (data != null)
                {
                    AddResult(frequency, data.value);
                }
                else { return; }
            }

            void AddResult(double frequency, double signal)
            {
                if (token.IsCancellationRequested) return;
                if (ManagerAdcDac.Selected == null) return;
                // Headers and axis label are refreshed on each point from the current input unit,
                // so they follow any unit change made between sweeps.
                SelectedSignal.ColumnSignalNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
                SelectedSignal.ColumnNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("ш", ManagerAdcDac.Selected.InputUnitMeasure));
                SelectedSignal.ResultsChart.AxisLeft.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name; 

                SelectedSignal.ChartSignal.Add((frequency, signal));
                int index = SelectedSignal.ChartSignal.Count - 1;

                // Same row sharing as in the microphone sweep.
                if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartSignal.Count)
                    SelectedSignal.Table.DataTable.Rows.Add();

                SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, index, frequency);
                SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnSignalNoise, index, signal);
            }
        }

        /// <summary>
        /// Проверка перед началом измерения сигнала
        /// </summary>
        private async Task<bool> CheckStartSignal()
        {
            if (ManagerAdcDac?.Selected == null) return false;

            if (SelectedSignal.ChartSignal.Count > 0)
                if (!await BaseMessages.ShowMessageClearDataAsync()) return false;

            // Same generator dialog as for the microphone sweep, but the input type is not
            // changed.
            GeneratorLFInfo.IsEnabled = ManagerAudio?.SelectedGenerator != null;
            if (!await MessageBoxWindow.ShowPanel(new SelectEnableGenerators() { GeneratorsInfo = [GeneratorLFInfo] }, "Генератор")) return false;

            return true;
        }

        
        /// <summary>
        /// Остановить измерение шума
        /// </summary>
        async Task StopNoise()
        {
            NoiseCancelToken.Cancel();
            await Task.Run(() => { NoiseWaitHandler.WaitOne(); });
        }

        /// <summary>
        /// Запустить измерение шума
        /// </summary>
        async Task StartNoise()
        {
            // Only the generator is checked here; without an ADC, CheckStartNoise returns false.
            if (ManagerAudio?.SelectedGenerator == null) return;
            await StopLoopAsync();
            if (await CheckStartNoise())
            {
                NoiseCancelToken = new();
                await ProcessingNoise(NoiseCancelToken.Token);
                NoiseWaitHandler.Set();
                // The generator is switched off afterwards as in the other sweeps, although the
                // noise run never enables it.
                ManagerAudio.SelectedGenerator.Enable = false;
            }
            StartLoopAsync();
        }

        /// <summary>
        /// Проверка перед началом измерения шума
        /// </summary>
        private async Task<bool> CheckStartNoise()
        {
            // No generator dialog, since the noise run does not drive the generator.
            if (ManagerAdcDac?.Selected == null) return false;

            if (SelectedSignal.ChartNoise.Count > 0)
                if (!await BaseMessages.ShowMessageClearDataAsync()) return false;

            return true;
        }

        /// <summary>
        /// Измерить шум
        /// </summary>
        async Task ProcessingNoise(CancellationToken token)
        {
            // An empty frequency list ends the run before any read and before the chart and column
            // are cleared.
            if (SelectedSignal.Frequencies.Count < 1) return;
            if (ManagerAdcDac?.Selected == null) return;
            ManagerAdcDac.Selected.CountAveraging = 0;
            SelectedSignal.ChartNoise.Clear();
            SelectedSignal.ColumnNoise.Clear();
            ManagerAdcDac.Selected.CountAveraging = 0;
            // Takes a single spectrum with the view centred on the last frequency; every noise
            // value comes from this one spectrum.
            ResultData? data = await GetDataAdcAsync(token, SelectedSignal.Frequencies.Last());

            if (data != null)
            {
                for (int i = 0; i < SelectedSignal.Frequencies.Count; i++)
                {
                    var frequency = SelectedSignal.Frequencies[i];
                    // Picks the bin for each frequency from the stored spectrum using its stored
                    // bin width; for 100, 1000 and 10000 Hz, three bins of the same spectrum are
                    // read.
                    double value = data.AdcSpectrum[Tools.GetIndexByFrequency(frequency, 0, data.Period)];
                    // Rounded to two decimals in logarithmic mode, matching GetDataAdcAsync.
                    value = ManagerAdcDac.Selected.IsLog ? Math.Round(value, 2) : value;
                    AddResult(frequency, value);
                }
            }

            void AddResult(double frequency, double signal)
            {
                if (token.IsCancellationRequested) return;
                if (ManagerAdcDac.Selected == null) return;

                SelectedSignal.ColumnSignalNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
                SelectedSignal.ColumnNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("ш", ManagerAdcDac.Selected.InputUnitMeasure));
                SelectedSignal.ResultsChart.AxisLeft.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;

                SelectedSignal.ChartNoise.Add((frequency, signal));
                int index = SelectedSignal.ChartNoise.Count - 1;
                // Same row sharing as in the other sweeps.
                if (SelectedSignal.Table.DataTable.Rows.Count < SelectedSignal.ChartNoise.Count)
                    SelectedSignal.Table.DataTable.Rows.Add();

                SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, index, frequency);
                SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnNoise, index, signal);
            }
        }
        
        /// <summary>
        /// Получить данные спектра при определённой частоте
        /// </summary>
        private async Task<ResultData?> GetDataAdcAsync(CancellationToken cancellationToken, double? frequency = null)
        {
            // Captured once, so every pass in this call uses the same Span even if the selection
            // changes.
            FsbAepResearchDataSignal signalData = SelectedSignal;
            if (ManagerAdcDac?.Selected == null) return null;
            if (ManagerAudio?.SelectedGenerator == null) return null;
            // Without a frequency, the generator's current frequency is used, as the live loop
            // needs.
            if (frequency == null)
                frequency = ManagerAudio.SelectedGenerator.Frequency;

            // The spectrum must reach past half the view span plus 100; e.g. at 1000 Hz with span
            // 200 that is 1000 + 100 + 100 = 1200, and a smaller right range is raised to it. It
            // is never lowered here.
            double maxFrequencyToView = (double)frequency + signalData.Span / 2 + 100;
            if (ManagerAdcDac.Selected.RightRangeSpectrum < maxFrequencyToView)
                ManagerAdcDac.Selected.RightRangeSpectrum = maxFrequencyToView;

            double value;
            // Reads repeat while the ADC reports averaging, so the returned value comes from the
            // last read; each pass refreshes the chart.
            do
            {
                //Если операция была отменена выходим
                if (cancellationToken.IsCancellationRequested)
                    return null;

                //Читаем данные
                if (await ManagerAdcDac.Selected.ReadDataAsync() == false)
                    return null;

                // An empty spectrum leaves nothing to index and ends the call with null.
                if (ManagerAdcDac.Selected.Spectrum.Count == 0) 
                    return null;

                // Bin width comes from the input resolution, and the X range spans all bins: width
                // times bin count.
                SpectrumChart.Period = ManagerAdcDac.Selected.InputResolution.Value;
                SpectrumChart.OffsetX = 0;
                SpectrumChart.AxisX.IsAutoScale = false;
                SpectrumChart.AxisX.MinimumRange = 0;
                SpectrumChart.AxisX.MaximumRange = SpectrumChart.Period * ManagerAdcDac.Selected.Spectrum.Count;
                // The window is Span wide and centred on the frequency, clipped at zero; e.g. 50
                // Hz with span 200 gives start -50 raised to 0 and stop 200, so the width holds
                // but the window is no longer centred.
                double start = (double)frequency - signalData.Span / 2;
                if (start < 0) start = 0;
                SpectrumChart.AxisX.Start = start;
                SpectrumChart.AxisX.Stop = start + signalData.Span;

                SpectrumChart.AxisY.IsAutoScale = true;
                SpectrumChart.AxisY.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;
                Marker.Position = (double)frequency;

                SpectrumChart.Data = ManagerAdcDac.Selected.Spectrum;
                // Any exception while reading or formatting the bin returns null, which also ends
                // a running sweep.
                try
                {
                    value = SpectrumChart.Data[Tools.GetIndexByFrequency((double)frequency, 0, SpectrumChart.Period)];
                    VisibleSignal = Tools.ValueToString(value);
                }
                catch { return null; }
            } while (ManagerAdcDac.Selected.IsAveraging);

            // The spectrum is copied with ToArray so the noise run indexes a fixed snapshot; the
            // value is rounded to two decimals in logarithmic mode.
            ResultData resultData = new()
            {
                frequency = (double)frequency,
                AdcSpectrum = ManagerAdcDac.Selected.Spectrum.ToArray(),
                Period = ManagerAdcDac.Selected.InputResolution.Value,
                value = ManagerAdcDac.Selected.IsLog ? Math.Round(value, 2) : value,
            };
            return resultData;
        }

        /// <summary>
        /// Text of the last value read, updated on every pass of GetDataAdcAsync.
        /// </summary>
        [ObservableProperty] private string _visibleSignal = "";

        /// <summary>
        /// Открывает панель списка частот
        /// </summary>
        [RelayCommand]
        private async Task ChangedCustomFrequenciesOpen()
        {
            // Editing is refused while the table holds results, so existing rows stay matched to
            // their frequencies.
            if (SelectedSignal.Table.Count > 0)
            {
                await Messages.ShowErrorChangedtypeListFrequencies();
                return;
            }

            // The panel gets its own collection filled from the list, so closing it without
            // confirming leaves CustomFrequencies untouched.
            FrequencyList panel = new FrequencyList()
            {
                ShowUnits = false,
                SelectedIndexUnit = 0,
                ListFrequencies = new ObservableCollection<double>()
            };

            foreach (var s in CustomFrequencies) panel.ListFrequencies.Add(s);

            if (await MessageBoxWindow.ShowPanel(panel, "Список частот", height: 500, width: 700))
            {
                // Cleared and refilled in place, so other holders of this list see the new values;
                // the result is then passed to the save callback.
                CustomFrequencies.Clear();
                foreach (var s in panel.ListFrequencies) CustomFrequencies.Add(s);
                SaveFrequencies?.Invoke(CustomFrequencies);
            }
            // Called whether or not the panel was confirmed.
            SelectedSignal.UpdateFrequencies();
        }

        /// <summary>
        /// One read: its frequency, the bin value, a copy of the spectrum and its bin width in
        /// Period, which the noise run uses to index other frequencies.
        /// </summary>
        class ResultData
        {
            public double Period;
            public double frequency;
            public double value;
            public double[] AdcSpectrum = [];
        }
    }
}
