/*
 * Measures a response's level and signal-to-noise ratio at given frequencies from the selected ADC
 * spectrum, drawing the spectrum around each frequency with a marker and storing results per named
 * signal. A continuous loop reads the spectrum at the generator's current frequency until it is
 * cancelled. Starting a sweep stops that loop and asks the user for confirmation. It then steps
 * through the selected signal's frequencies, optionally tuning the LF generator to each one, and
 * appends each result to that signal's charts and table. Afterwards the generator is switched off,
 * its earlier frequency is restored and the loop is restarted; each loop has its own token and
 * wait event so a stop call can block until the loop has left.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Charts;
using SolriTra;
using SyvaRa;
using SyvaRa.MessageBox;
using ParnasCharts;
using System.Collections.ObjectModel;

namespace SOLBELIA
{
    public partial class FsbAepFind : BaseMethodLf
    {
        /// <summary>
        /// Start/stop buttons; the constructor wires their automatic actions to the frequency
        /// sweep, not to the continuous loop.
        /// </summary>
        [ObservableProperty]
        private ButtonsStartStopViewModel buttonsStartStop = default!;

        /// <summary>
        /// Callback that stores the custom frequency list; assigning it pushes an already loaded,
        /// non-empty list at once.
        /// </summary>
        [ObservableProperty]
        private Action<List<double>> saveFrequencies = default!;

        /// <summary>
        /// Callback that supplies the stored custom frequency list; assigning it replaces the
        /// CustomFrequencies instance with its result.
        /// </summary>
        [ObservableProperty]
        private Func<List<double>> loadFrequencies = default!;

        /// <summary>
        /// запущен ли цикл измерений
        /// </summary>
        [ObservableProperty]
        private bool isRun;

        /// <summary>
        /// Last measured level, formatted for display; refreshed on every spectrum read, in the
        /// loop and during a sweep alike.
        /// </summary>
        [ObservableProperty]
        private string _visibleSignal = "";

        [ObservableProperty]
        private string _visibleSnr = "";

        /// <summary>
        /// родительские сигналы
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<FsbAepFindDataSignal> _signals;
        /// <summary>
        /// выбранный родительский сигнал
        /// </summary>
        [ObservableProperty]
        private FsbAepFindDataSignal _selectedSignal;

        /// <summary>
        /// график спектра
        /// </summary>
        [ObservableProperty]
        private SpectrumChart spectrumChart;

        /// <summary>
        /// метка частоты на графике
        /// </summary>
        [ObservableProperty]
        private MarkerSpectrumChart _marker;

        /// <summary>
        /// пользовательские частоты
        /// </summary>
        public List<double> CustomFrequencies { get; private set; } = new List<double>();

         /// <summary>
         /// Static, so its selection is shared by every instance; CheckStartSignal decides whether
         /// it can be chosen, and ProcessingSignal reads IsSelected after the panel closes to
         /// decide whether to drive the generator.
         /// </summary>
         private static GeneratorInfo GeneratorLFInfo = new GeneratorInfo("Генератор НЧ", true, true);///значения по умолчанию для окна выбора генераторов

        /// <summary>
        /// токен для остановки цикла
        /// </summary>
        private CancellationTokenSource LoopCancelToken = new CancellationTokenSource();
        /// <summary>
        /// обработчик для ожидания выхода из цикла получения сигнала
        /// </summary>
        private AutoResetEvent LoopWaitHandler = new AutoResetEvent(false);

        /// <summary>
        /// токен для остановки цикла
        /// </summary>
        private CancellationTokenSource SignalCancelToken = new CancellationTokenSource();
        /// <summary>
        /// обработчик для ожидания выхода из цикла получения сигнала
        /// </summary>
        private AutoResetEvent SignalWaitHandler = new AutoResetEvent(false);

        /// <summary>
        /// One default signal is created and selected, so the measurement methods, which use
        /// SelectedSignal without null checks, have a target from the start.
        /// </summary>
        public FsbAepFind()
        {
            //устанавливаем значения по умолчанию у сигнала
            SelectedSignal = new FsbAepFindDataSignal("Сигнал 1", this);
            Signals = new ObservableCollection<FsbAepFindDataSignal>() { SelectedSignal };

            SpectrumChart = new SpectrumChart();
            Marker = new MarkerSpectrumChart() { Color = Colors.Red};
            // The marker is kept in a field so GetDataAdcAsync can move it to each measured
            // frequency.
            SpectrumChart.Markers = new ObservableCollection<MarkerSpectrumChart>() { Marker };

            ButtonsStartStop = new ButtonsStartStopViewModel();
            ButtonsStartStop.StartAuto = StartSignal;
            ButtonsStartStop.StopAuto = StopSignal;

            SpectrumChart.AxisX.Label = "Частота, Гц";
            SpectrumChart.AxisY.Label = "Уровень";
        }


        /// <summary>
        /// Continuous measurement at the generator's frequency. The IsRun check makes a second call
        /// a no-op while it runs. Each pass calls GetDataAdcAsync without a frequency, and a null
        /// result (no device, failed read, empty spectrum, error or cancellation) waits 100 ms
        /// before the next try. On exit the event is set, which is what StopLoopAsync waits for.
        /// </summary>
        public override async Task StartLoopAsync()
        {
            if (IsRun == false)
            {
                IsRun = true;
                IsEnabledAll = true;

                //сбрасываем данные по усреднению
                if (ManagerAdcDac?.Selected != null)
                    ManagerAdcDac.Selected.CountAveraging = 0;

                // A fresh source is needed for each start, because a cancelled source stays
                // cancelled.
                LoopCancelToken = new CancellationTokenSource();

                while (IsRun == true)
                {
                    if (await GetDataAdcAsync(LoopCancelToken.Token) == null)
                        await Task.Delay(100); //отдаем управление, чтобы не блокировать поток интерфейса

                    if (LoopCancelToken.Token.IsCancellationRequested == true)
                        break;
                }


                LoopWaitHandler.Set(); //выставляем флаг, если выходим из цикла
            }
        }

        /// <summary>
        /// Cancels the loop, then waits on a pool thread for StartLoopAsync to set the event, so
        /// the UI thread is not held. Only after the loop has left are generator output and
        /// playback switched off.
        /// </summary>
        public override async Task StopLoopAsync()
        {
            if (IsRun == true)
            {
                LoopCancelToken.Cancel();
                IsRun = false;

                IsEnabledAll = false;

                await Task.Run(() =>
                {
                    LoopWaitHandler.WaitOne(); //ждем, пока закончится работа цикла, для того, чтобы закрыть порт

                });

                //выключаем генератор        
                if (ManagerAudio?.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.Enable = false;
                    ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }

            }
        }

        /// <summary>
        /// остановить обработку сигнала
        /// </summary>
        /// <returns></returns>
        private async Task StopSignal()
        {
            // GetDataAdcAsync checks the token between reads and WriteResult skips writing once it
            // is set; StartSignal sets this event after ProcessingSignal returns.
            SignalCancelToken.Cancel();
            await Task.Run(() =>
            {
                SignalWaitHandler.WaitOne(); //ждем, пока закончится работа цикла, для того, чтобы закрыть порт
            });
        }

        /// <summary>
        /// запустить обработку сигнала
        /// </summary>
        /// <returns></returns>
        private async Task StartSignal()
        {
            // Runs in order: stop the continuous loop, confirm with the user, sweep, then restore
            // the generator. Example: with the generator at 1000 Hz and a sweep over 500..2000 Hz,
            // it ends disabled and back at 1000 Hz. The loop restarts even when confirmation is
            // declined, and StartLoopAsync is not awaited, so this method returns while the loop
            // runs.
            if (ManagerAdcDac?.Selected == null)
                return;

            if (ManagerAudio?.SelectedGenerator == null)
                return;


            ///останавливаем цикл
            await StopLoopAsync();


            if (await CheckStartSignal() == true)//провеяем перед запуском обработки сигнала
            {
                //запоминаем текущую частоту
                var startFrequency = ManagerAudio.SelectedGenerator.Frequency;

                // A new source replaces one that an earlier StopSignal may have cancelled.
                SignalCancelToken = new CancellationTokenSource();

                await ProcessingSignal(SignalCancelToken.Token);

                SignalWaitHandler.Set(); //выставляем флаг, если выходим из цикла

                
                //выключаем генератор     
                ManagerAudio.SelectedGenerator.Enable = false;

                //возвращаем ранее выбранную частоту
                ManagerAudio.SelectedGenerator.Frequency = startFrequency;


                
            }
            
            //возобновляем запись с АЦП
                StartLoopAsync();

        }

        /// <summary>
        /// провеярем перед запуском обработки сигнала
        /// </summary>
        /// <returns>true - если можно запустить</returns>
        private async Task<bool> CheckStartSignal()
        {
            // Returns false if no ADC is selected, if the user refuses to clear existing data, or
            // if the generator panel is cancelled.
            if (ManagerAdcDac?.Selected == null)
                return false;


            // The sweep clears the selected signal's chart, so the user has to agree before any
            // points are lost.
            if (SelectedSignal.ChartSignal.Count > 0)
            {
                bool result = await BaseMessages.ShowMessageClearDataAsync();
                if (result == false) return false;
            }

            // The LF generator option can be chosen only while a generator is selected.
            GeneratorLFInfo.IsEnabled = ManagerAudio?.SelectedGenerator != null;

            var panel = new SelectEnableGenerators() { GeneratorsInfo = new ObservableCollection<GeneratorInfo>() { GeneratorLFInfo } };
            var answerPanle = await MessageBoxWindow.ShowPanel(panel, "Генератор", TypeButtonsMessageBox.OkCancel);
            if (answerPanle == false) return false;

            return true;
        }

        /// <summary>
        /// запуск обработки сигнала
        /// </summary>
        /// <returns></returns>
        private async Task ProcessingSignal(CancellationToken token)
        {

            // Nothing is measured without both an ADC and a generator selected.
            if (ManagerAudio?.SelectedGenerator == null)
                return;

            if (ManagerAdcDac?.Selected == null)
                return;

  
            //сбрасываем данные по усреднению
            ManagerAdcDac.Selected.CountAveraging = 0;

            //чистим результаты
            SelectedSignal.ChartSignal.Clear();
            // Earlier results of the selected signal are cleared so the charts and table hold only
            // this sweep.
            SelectedSignal.ChartSnr.Clear();
            SelectedSignal.Table.Clear();


            // The devices are checked again on each step because the selection can change during
            // the awaits.
            for (int i = 0; i < SelectedSignal.Frequencies.Count; i++)
            {
                double frequency = SelectedSignal.Frequencies[i];

                if (ManagerAudio.SelectedGenerator == null) return;
                if (ManagerAdcDac.Selected == null) return;

                // If the LF generator was not ticked, the generator is left untouched and the
                // spectrum is still measured around each listed frequency.
                if (GeneratorLFInfo.IsSelected && ManagerAudio.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.SelectedTypeSignal = TypeSignalGeneratorLf.Sin;
                    ManagerAudio.SelectedGenerator.Frequency = frequency;
                    ManagerAudio.SelectedGenerator.Enable = true;
                }

                //сбрасываем данные по усреднению
                ManagerAdcDac.Selected.CountAveraging = 0;

                // The averaging count is reset just before this call, so averaging for this
                // frequency starts fresh.
                var data = await GetDataAdcAsync(token, frequency);

                // A null result ends the whole sweep; rows already written stay.
                if (data != null)
                    WriteResult(frequency, data.value, data.snr, token);
                else return;
            }

        }

        /// <summary>
        /// запись данных в график и таблицу
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="signal"></param>
        /// <param name="snr"></param>
        /// <param name="token"></param>
        private void WriteResult(double frequency, double signal, double snr, CancellationToken token)
        {
            // Once cancellation is requested nothing more is written, even if a value arrived.
            if (token.IsCancellationRequested) return;

            if (ManagerAdcDac.Selected == null) return;


            // Headers are set again for every row so they follow the ADC's current input unit.
            SelectedSignal.ColumnSignalNoise.SetHeader(ToolsMethodLF.GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
            SelectedSignal.ColumnSnr.SetHeader(ToolsMethodLF.GetHeaderColumnSnr(ManagerAdcDac.Selected.InputUnitMeasure));


            SelectedSignal.ChartSignal.Add((frequency, signal));
            SelectedSignal.ChartSnr.Add((frequency, snr));


            // Cell values are written with the default double ToString formatting, which depends
            // on the current culture.
            SelectedSignal.Table.Rows.Add();
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnFrequency, frequency.ToString());
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnSignalNoise, signal.ToString());
            SelectedSignal.Table.SetValueCell(SelectedSignal.ColumnSnr, snr.ToString());

        }


        /// <summary>
        /// класс для получания данных
        /// </summary>
        private class ResultData
        {
            /// <summary>
            /// частота
            /// </summary>
            public double frequency;
            /// <summary>
            /// Уровень сигнала + шумов
            /// </summary>
            public double value;
            /// <summary>
            /// Отношение сигнал шум
            /// </summary>
            public double snr;
        }


        /// <summary>
        /// получение данных от генератора по заданной частоте
        /// ВАЖНО!! вызывать только при запущенной записи сигнала с АЦП!!!
        /// </summary>
        /// <param name="frequency">от какой частоты брать данные, если null - берет данные от заданной частоты в генераторе</param>
        /// <returns></returns>
        private async Task<ResultData?> GetDataAdcAsync(CancellationToken cancellationToken, double? frequency = null)
        {
            // Reads the spectrum, shows a window of width Span centred on the frequency, and
            // computes level and SNR there. A null frequency means the generator's current
            // frequency. It returns null on a missing device, cancellation, failed read, empty
            // spectrum or calculation error.
            if (ManagerAdcDac?.Selected == null)
                return null;

            if (ManagerAudio?.SelectedGenerator == null)
                return null;


            if (frequency == null)
                frequency = ManagerAudio.SelectedGenerator.Frequency;

            double signalValue;
            double snrValue;

            //расширяем правую границу спектра, если частота в нее не попадает
            var rightRange = (double) frequency + (SelectedSignal.Span / 2) + 100;
            // The spectrum's upper limit is raised only when needed: at 1000 Hz with Span 200 the
            // limit becomes 1000 + 100 + 100 = 1200 Hz, and a higher existing limit is kept.
            if (ManagerAdcDac.Selected.RightRangeSpectrum < rightRange)
                ManagerAdcDac.Selected.RightRangeSpectrum = rightRange;

            // Reads repeat while the ADC reports it is still averaging; only the last pass's
            // values are returned.
            do
            {
                if (cancellationToken.IsCancellationRequested == true)
                    return null;

                if (await ManagerAdcDac.Selected.ReadDataAsync() == false)
                    return null;


                if (ManagerAdcDac.Selected.Spectrum.Count == 0)
                    return null;


                // Each spectrum bin is InputResolution wide, so 4096 bins at 5 Hz give an axis up
                // to 20480 Hz.
                SpectrumChart.Period = ManagerAdcDac.Selected.InputResolution!.Value;
                SpectrumChart.OffsetX = 0;
                SpectrumChart.AxisX.IsAutoScale = false;
                SpectrumChart.AxisX.MinimumRange = 0;
                SpectrumChart.AxisX.MaximumRange = SpectrumChart.Period * ManagerAdcDac.Selected.Spectrum.Count;

                var start = (double) frequency - (SelectedSignal.Span / 2);

                // The window is clamped at zero: at 50 Hz with Span 200, start is -50 and becomes
                // 0, so the view covers 0..200 Hz.
                if (start < 0) start = 0;

                SpectrumChart.AxisX.Start = start;
                SpectrumChart.AxisX.Stop = start + SelectedSignal.Span;

			    SpectrumChart.AxisY.IsAutoScale = true;

                SpectrumChart.AxisY.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;

                //установить положение маркера
                Marker.Position = (double) frequency;

                SpectrumChart.Data = ManagerAdcDac.Selected.Spectrum;

                // Any error in the calculation or display update yields null instead of
                // propagating.
                try
                {
                    //получить данные из графика
                    Tools.GetSignalAndSNR((double)frequency, SelectedSignal.Span, ManagerAdcDac.Selected.InputResolution.Value, ManagerAdcDac.Selected.Spectrum.ToArray(), ManagerAdcDac.Selected.Spectrum_mkV.ToArray(), out signalValue, out snrValue);

                    VisibleSignal = Tools.ValueToString(signalValue);

                    VisibleSnr = Tools.ValueToString(snrValue);
                }
                catch
                {
                    return null;
                }


            }
            while (ManagerAdcDac.Selected.IsAveraging);

            // In log mode the level is rounded to two decimals; the SNR is never rounded.
            return new ResultData()
            {
                frequency = (double)frequency,
                value = ManagerAdcDac.Selected.IsLog ? Math.Round(signalValue, 2) : signalValue,
                snr = snrValue
            };
        }


        /// <summary>
        /// Public entry point that starts the continuous loop.
        /// </summary>
        public async Task StartAsync()
        {

            await StartLoopAsync();
        }

        /// <summary>
        /// The list cannot be changed once the table has rows. The panel works on a copy, so Cancel
        /// leaves CustomFrequencies as it was. The signal's frequencies are refreshed whatever the
        /// answer.
        /// </summary>
        [RelayCommand]
        private async Task ChangedCustomFrequenciesOpen()
        {
            //если данные уже есть на графике - не можем изменить    
            if (SelectedSignal.Table.Count > 0)
            {
                await Messages.ShowErrorChangedtypeListFrequencies();
                return;
            }


            var panelFrequencys = new FrequencyList()
            {
                ShowUnits = false,
                SelectedIndexUnit = 0,
                ListFrequencies = new ObservableCollection<double>(),
            };

            foreach (var l in CustomFrequencies)
            {
                panelFrequencys.ListFrequencies.Add(l);
            }

            var result = await MessageBoxWindow.ShowPanel(panelFrequencys, "Список частот", TypeButtonsMessageBox.OkCancel, 500, 700);


            if (result == true)
            {
                // The contents are replaced in place, so the list instance given to
                // SaveFrequencies stays the same object.
                CustomFrequencies.Clear();

                foreach (var l in panelFrequencys.ListFrequencies)
                {
                    CustomFrequencies.Add(l);
                }

                SaveFrequencies?.Invoke(CustomFrequencies);
            }

            //обновить частоты 
            SelectedSignal.UpdateFrequencies();
        }


        /// <summary>
        /// добавить сигнал
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        private async Task AddSignal()
        {
            // A null name means the user cancelled the input, and no signal is added.
            string? name = await Tools.GetNameTab("Введите название");

            if (name == null) return;

            var signal = new FsbAepFindDataSignal(name, this);
            Signals.Add(signal);

            SelectedSignal = signal;
        }


        /// <summary>
        /// удалить выбранный сигнал
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        private async Task RemoveSignal(object tab)
        {
            // The last remaining signal is never removed, so at least one signal always stays.
            if (Signals.Count <= 1) return;
            if (tab is not FsbAepFindDataSignal signal) return;

            if (await Messages.ShowQuestionCloseTab(signal.Name) == true)
            {
                Signals.Remove(signal);
            }
        }

        /// <summary>
        /// Runs when the save callback is assigned, so a list loaded earlier is stored straight
        /// away.
        /// </summary>
        partial void OnSaveFrequenciesChanged(Action<List<double>>? value)
        {
            if (CustomFrequencies.Count > 0 && value != null)
            {
                value(CustomFrequencies);
            }
        }

        /// <summary>
        /// The loader's list becomes CustomFrequencies itself; later in-place edits change that
        /// same list.
        /// </summary>
        partial void OnLoadFrequenciesChanged(Func<List<double>>? value)
        {
            if (value == null) return;
            CustomFrequencies = value();
        }
    }


}
