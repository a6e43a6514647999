/*
 * Measures levels in seven octave bands, centred from 125 Hz to 8 kHz, for one of four channels.
 * It has three modes, and each fills its own chart series and table column of the selected
 * channel: emitter level, signal plus noise, and noise alone. Between measurements StartLoopAsync
 * keeps reading the ADC to refresh the bar chart and the Signals strings, so every Start method
 * first awaits StopLoopAsync, runs its Check step, runs its Processing step and then restarts the
 * loop. Every reading goes through GetDataAdcAsync, which octave-filters the spectrum; tone mode
 * averages sine readings at each band's left, centre and right frequency, while the noise paths
 * keep the smallest band reading across repeated reads. A Stop method cancels its mode's token and
 * waits for the wait handle that its Start method sets once processing returns.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolriTra;
using SyvaRa;
using SyvaRa.MessageBox;
using ParnasCharts;
using ParnasData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static SOLBELIA.ToolsMethodLF;

namespace SOLBELIA
{
    public partial class FstekAvakResearch : BaseMethodLf
    {
        /// <summary>
        /// Static, so it is shared by every instance and the generator choice made in the dialog
        /// carries over between modes. Its IsEnabled is refreshed before each dialog, and
        /// IsSelected decides whether the processing methods switch the generator.
        /// </summary>
        private static GeneratorInfo GeneratorLFInfo = new GeneratorInfo("Генератор НЧ", true, true);

        /// <summary>
        /// Each of the three start/stop button models is wired in the constructor to one Start/Stop
        /// pair. Starting one mode disables the other two until StartLoopAsync re-enables them all.
        /// </summary>
        [ObservableProperty]
        private ButtonsStartStopViewModel buttonsStartStopMicrophone;

        [ObservableProperty]
        private ButtonsStartStopViewModel buttonsStartStopSignal;

        [ObservableProperty]
        private ButtonsStartStopViewModel buttonsStartStopNoise;

        /// <summary>
        /// True while the refresh loop in StartLoopAsync runs; StopLoopAsync clears it, which also
        /// makes the loop's while test fail.
        /// </summary>
        [ObservableProperty]
        private bool isRun;

        /// <summary>
        /// Redrawn on every GetDataAdcAsync pass with the band frequencies and values on a base-2
        /// logarithmic X axis.
        /// </summary>
        [ObservableProperty]
        private BarsChart _barsChart;

        /// <summary>
        /// Band centres. Their count (7) is the number of complete rows the frequency table must
        /// have in tone mode, and the noise paths pair Frequencies[i] with entry i of each per-band
        /// value array.
        /// </summary>
        public static double[] Frequencies = new double[] { 125, 250, 500, 1000, 2000, 4000, 8000 };

        /// <summary>
        /// Each tuple is (lower edge, centre, upper edge) in Hz and is handed to the octave filter.
        /// The bands are contiguous, each upper edge equal to the next lower edge, and from 250 Hz
        /// up the edges are 0.7 and 1.4 times the centre, e.g. 1000 gives 700 to 1400.
        /// </summary>
        public static (double, double, double)[] OctaveRange = new (double, double, double)[] {
                (100, 125, 175),
                (175, 250, 350),
                (350, 500, 700),
                (700, 1000, 1400),
                (1400, 2000, 2800),
                (2800, 4000, 5600),
                (5600, 8000, 11200) };

        /// <summary>
        /// One data holder per channel type, created once in the constructor; the Channels
        /// collection holds these same four instances.
        /// </summary>
        private FstekAvakDataChannel ChannelAcoustic;
        private FstekAvakDataChannel ChannelAcousticRandom;
        private FstekAvakDataChannel ChannelVibro;
        private FstekAvakDataChannel ChannelLaser;

        /// <summary>
        /// Listed in the order acoustic, random acoustic, vibro, laser; Reset walks all of them.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<FstekAvakDataChannel> _channels;

        /// <summary>
        /// All measurement paths read and write this channel only, and the Check methods use its
        /// Type to choose microphone or vibration input. It starts as the acoustic channel.
        /// </summary>
        [ObservableProperty]
        private FstekAvakDataChannel _selectedChannel;
        [ObservableProperty]
        private ObservableCollection<TypeAcousticSignalAvak> _typesAcousticSignalAvakList = TypeAcousticSignalAvak.All;

        /// <summary>
        /// Defaults to noise, so processing takes the non-tone branch until a tone type is chosen.
        /// </summary>
        [ObservableProperty]
        private TypeAcousticSignalAvak _selectedAcousticSignalAvak = TypeAcousticSignalAvak.Noise;

        /// <summary>
        /// Runs after the generated setter changes the selection. IsTon is true exactly when the
        /// Processing methods will take their tone branch.
        /// </summary>
        partial void OnSelectedAcousticSignalAvakChanged(TypeAcousticSignalAvak value)
        {
            IsTon = value.Type == TypeAcousticSignalAvak.Types.Ton;
        }

        [ObservableProperty]
        private bool _isTon;

        /// <summary>
        /// Counts completed reads in the noise branches, or completed frequency measurements in the
        /// tone branches. Each Processing method resets it to 0, and so does StartLoopAsync.
        /// </summary>
        [ObservableProperty]
        private int _currentProgress;

        /// <summary>
        /// Editable table of tone-mode frequencies, one row per band with centre, left and right
        /// frequency. The three column fields are the handles used to read and write its cells.
        /// </summary>
        private TableDataViewModel TableSettingFrequencies;
        private ColumnTableDataViewModel ColumnMainFrequency;
        private ColumnTableDataViewModel ColumnLeftFrequency;
        private ColumnTableDataViewModel ColumnRightFrequency;

        [ObservableProperty]
        private Action<DataTable> saveSettingFrequencies;

        /// <summary>
        /// Runs when a save delegate is assigned and passes the current table to it at once. This
        /// happens only if the table has rows and the delegate is not null.
        /// </summary>
        partial void OnSaveSettingFrequenciesChanged(Action<DataTable> value)
        {
            if (TableSettingFrequencies.Count > 0 && value != null)
            {
                value.Invoke(TableSettingFrequencies.GetCopyDataTableOnlyDouble(true));
            }
        }

        [ObservableProperty]
        private Func<DataTable> loadSettingFrequencies;

        /// <summary>
        /// Assigning a load delegate immediately replaces the table, including the defaults built
        /// in the constructor, with what the delegate returns. Assigning null does nothing.
        /// </summary>
        partial void OnLoadSettingFrequenciesChanged(Func<DataTable> value)
        {
            if (value == null)
            {
                return;
            }
            TableSettingFrequencies.SetDataTable(value.Invoke());
        }

        /// <summary>
        /// Shows the table in a dialog and, once it closes, passes a copy to the save delegate if
        /// one is set. The ShowPanel result is not checked, so the save happens whichever way the
        /// dialog was closed.
        /// </summary>
        [RelayCommand]
        private async Task OpenSettingsFrequency()
        {
            TableDataView tableDataView = new TableDataView()
            {
                DataContext = TableSettingFrequencies
            };
            await MessageBoxWindow.ShowPanel(tableDataView, "Настройка частот", width: 500);
            SaveSettingFrequencies?.Invoke(TableSettingFrequencies.GetCopyDataTableOnlyDouble(true));
        }

        /// <summary>
        /// Cleared by each Check method once a measurement is allowed to start, and set back to
        /// true by StartLoopAsync.
        /// </summary>
        [ObservableProperty]
        private bool isEnabledChanged = true;

        /// <summary>
        /// Starts at 1; each Processing method sets it before measuring.
        /// </summary>
        [ObservableProperty]
        private int _fullProgress = 1;

        /// <summary>
        /// Set when the refresh loop in StartLoopAsync exits. StopLoopAsync waits on it, so it
        /// returns only after the loop has left its last read.
        /// </summary>
        AutoResetEvent LoopWaitHandler = new AutoResetEvent(false);

        /// <summary>
        /// Text of the latest band values, one string per band, rewritten on every GetDataAdcAsync
        /// pass.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<string> signals = new ObservableCollection<string>();

        public FstekAvakResearch()
        {
            // Seven empty entries, one per band, so each band has a slot before the first read
            // arrives.
            Signals = new ObservableCollection<string>() { "", "", "", "", "", "", "" };

            BarsChart = new BarsChart();
            BarsChart.AxisX.Label = "Частота, Гц";
            BarsChart.AxisY.Label = "Уровень";
            BarsChart.Name = "Гистограмма";

            TableSettingFrequencies = new TableDataViewModel();
            ColumnMainFrequency = TableSettingFrequencies.AddColumn("Main", "F, ГЦ").SetType(typeof(double));
            ColumnLeftFrequency = TableSettingFrequencies.AddColumn("Left", "F1,Гц").SetType(typeof(double));
            ColumnRightFrequency = TableSettingFrequencies.AddColumn("Right", "F2,Гц").SetType(typeof(double));
            // The centre column is read-only, so only the left and right frequencies of a row can
            // be edited.
            ColumnMainFrequency.AllowEditing = false;
            for (int i = 0; i < Frequencies.Length; i++)
            {
                TableSettingFrequencies.Rows.Add();
                TableSettingFrequencies.SetValueCell(ColumnMainFrequency, Frequencies[i]);
                // Default side frequencies are ±10% of the centre, e.g. the 1000 Hz row gets 900
                // Hz and 1100 Hz.
                TableSettingFrequencies.SetValueCell(ColumnLeftFrequency, Frequencies[i] * 0.9);
                TableSettingFrequencies.SetValueCell(ColumnRightFrequency, Frequencies[i] * 1.1);
            }

            ChannelAcoustic = new FstekAvakDataChannel(FstekAvakDataChannel.Types.Acoustic);
            ChannelAcousticRandom = new FstekAvakDataChannel(FstekAvakDataChannel.Types.AcousticRandom);
            ChannelVibro = new FstekAvakDataChannel(FstekAvakDataChannel.Types.Vibro);
            ChannelLaser = new FstekAvakDataChannel(FstekAvakDataChannel.Types.Laser);
            Channels = new ObservableCollection<FstekAvakDataChannel>() { ChannelAcoustic, ChannelAcousticRandom, ChannelVibro, ChannelLaser };

            SelectedChannel = ChannelAcoustic;

            LoopWaitHandler = new AutoResetEvent(false);
            ButtonsStartStopMicrophone = new ButtonsStartStopViewModel();
            ButtonsStartStopMicrophone.TextStart = "Старт - звуковое давление АИ";
            // The button model calls these handlers. Each Start method also restarts the refresh
            // loop when it finishes.
            ButtonsStartStopMicrophone.StartAuto = StartMicrophone;
            ButtonsStartStopMicrophone.StopAuto = StopMicrophone;

            ButtonsStartStopSignal = new ButtonsStartStopViewModel();
            ButtonsStartStopSignal.TextStart = "Старт - сигнал";
            ButtonsStartStopSignal.StartAuto = StartSignal;
            ButtonsStartStopSignal.StopAuto = StopSignal;

            ButtonsStartStopNoise = new ButtonsStartStopViewModel();
            ButtonsStartStopNoise.TextStart = "Старт - шум";
            ButtonsStartStopNoise.StartAuto = StartNoise;
            ButtonsStartStopNoise.StopAuto = StopNoise;
        }

        /// <summary>
        /// Calls the base reset, then clears all four channels' data. The channels are left
        /// untouched when no ADC device is selected.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (ManagerAdcDac?.Selected == null)
            {
                return;
            }
            foreach (FstekAvakDataChannel channel in Channels)
            {
                channel.Reset();
            }
        }

        /// <summary>
        /// Gate run before a microphone measurement. It returns false if there is no ADC, if the
        /// user declines to clear existing microphone data, if the generator dialog is cancelled,
        /// or if the input cannot be switched to microphone. On success it sets the unit to dB_Pa
        /// and disables the signal and noise buttons and IsEnabledChanged.
        /// </summary>
        private async Task<bool> CheckStartMicrophone()
        {
            if (ManagerAdcDac?.Selected == null)
            {
                return false;
            }
            if (SelectedChannel.ChartMicrophone.Count > 0)
            {
                if (!await BaseMessages.ShowMessageClearDataAsync())
                {
                    return false;
                }
            }
            // Refreshed before every dialog, so it reflects whether a generator is currently
            // selected.
            GeneratorLFInfo.IsEnabled = ManagerAudio?.SelectedGenerator != null;
            if (!await MessageBoxWindow.ShowPanel(new SelectEnableGenerators { GeneratorsInfo = new ObservableCollection<GeneratorInfo> { GeneratorLFInfo } }, "Генератор", TypeButtonsMessageBox.OK_CANCEL))
            {
                return false;
            }
            // The switch is attempted only when needed. The second check refuses the start if the
            // input type still is not microphone afterwards.
            if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputMicrophone)
            {
                await ManagerAdcDac.Selected.SetTypeMeasureMicrophone();
            }
            if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputMicrophone)
            {
                return false;
            }
            ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.dB_Pa;
            // Only the other two modes' buttons are disabled; this mode's own button stays active
            // so its Stop can be pressed.
            ButtonsStartStopSignal.IsEnabled = false;
            ButtonsStartStopNoise.IsEnabled = false;
            IsEnabledChanged = false;
            return true;
        }

        /// <summary>
        /// Measures the emitter level per band into ChartMicrophone and ColumnPowerAcousticEmitter
        /// of the selected channel. It returns early, without measuring, if the generator or ADC is
        /// missing. After the old data is cleared, any failed or cancelled read ends it, and the
        /// rows measured so far are kept.
        /// </summary>
        private async Task ProcessingMicrophone(CancellationToken token)
        {
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return;
            }
            if (ManagerAdcDac?.Selected == null)
            {
                return;
            }
            // Zeroed before the first read here, and again before every read in the loops below.
            ManagerAdcDac.Selected.CountAveraging = 0;
            CurrentProgress = 0;
            // Old points and the emitter column are cleared before anything is measured, so an
            // early return below leaves them empty.
            SelectedChannel.ChartMicrophone.Clear();
            SelectedChannel.ColumnPowerAcousticEmitter.Clear();
            int countGet;
            if (SelectedAcousticSignalAvak.Type == TypeAcousticSignalAvak.Types.Ton)
            {
                // Keeps only rows whose three cells all yield a double; a row with any other cell
                // is skipped.
                List<(double, double, double)> ListFrequencies = new List<(double, double, double)>();
                for (int i = 0; i < TableSettingFrequencies.Count; i++)
                {
                    if (TableSettingFrequencies.GetValueCellDouble(ColumnMainFrequency, i) is double mainFrequency)
                    {
                        if (TableSettingFrequencies.GetValueCellDouble(ColumnLeftFrequency, i) is double leftFrequency)
                        {
                            if (TableSettingFrequencies.GetValueCellDouble(ColumnRightFrequency, i) is double rightFrequency)
                            {
                                ListFrequencies.Add((mainFrequency, leftFrequency, rightFrequency));
                            }
                        }
                    }
                }
                // Unless exactly seven complete rows remain, nothing is measured and the cleared
                // chart stays empty.
                if (ListFrequencies.Count != Frequencies.Length)
                {
                    return;
                }
                // The number of reads per frequency scales with the ADC resolution. For example,
                // InputResolution.Value 1.5 gives floor(15) = 15 reads per frequency and
                // FullProgress 45.
                countGet = (int)Math.Floor(10 * ManagerAdcDac.Selected.InputResolution.Value);
                FullProgress = countGet * 3;
                for (int i = 0; i < ListFrequencies.Count; i++)
                {
                    double mainFrequency = ListFrequencies[i].Item1;
                    double leftFrequency = ListFrequencies[i].Item2;
                    double rightFrequency = ListFrequencies[i].Item3;
                    // Left, centre and right are measured in that order, and CurrentProgress rises
                    // by one after each. A null at any of them ends processing, and earlier
                    // frequencies stay stored.
                    if (await GetSignalResultAsync(countGet, i, leftFrequency, token) is double resultDataLeft)
                    {
                        CurrentProgress += 1;
                        if (await GetSignalResultAsync(countGet, i, mainFrequency, token) is double resultDataMain)
                        {
                            CurrentProgress += 1;
                            if (await GetSignalResultAsync(countGet, i, rightFrequency, token) is double resultDataRight)
                            {
                                CurrentProgress += 1;
                                // The band result is the plain mean of the three means, e.g. 60.2,
                                // 62.0 and 60.8 give 61.0. In log mode it is rounded to two
                                // decimals.
                                double result = new double[] { resultDataLeft, resultDataMain, resultDataRight }.Average();
                                result = ManagerAdcDac.Selected.IsLog ? Math.Round(result, 2) : result;
                                _SetMicrophone(mainFrequency, result);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                countGet = (int)Math.Floor(10 * ManagerAdcDac.Selected.InputResolution.Value);
                FullProgress = countGet;
                // The generator is switched to noise and enabled only if it was ticked in the
                // dialog; otherwise its state is left as it is.
                if (GeneratorLFInfo.IsSelected && ManagerAudio.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.SelectedTypeSignal = TypeSignalGeneratorLf.Noise;
                    ManagerAudio.SelectedGenerator.Enable = true;
                }
                List<double[]> values = new List<double[]>();
                // countGet reads are taken in a row, each keeping the full per-band array. Any
                // null read ends processing before anything is stored.
                for (int i = 0; i < countGet; i++)
                {
                    ManagerAdcDac.Selected.CountAveraging = 0;
                    if (await GetDataAdcAsync(token) is ResultData result)
                    {
                        CurrentProgress += 1;
                        values.Add(result.valuesNoiseMeter);
                    }
                    else
                    {
                        return;
                    }
                }
                // Despite its name, max ends up as the smallest reading of the band over all
                // reads, e.g. 40.1, 38.7 and 39.5 give 38.7. With zero reads it stays
                // double.MaxValue.
                for (int i = 0; i < Frequencies.Length; i++)
                {
                    double max = double.MaxValue;
                    for (int j = 0; j < countGet; j++)
                    {
                        double value1 = values[j][i];
                        if (max > value1)
                        {
                            max = value1;
                        }
                    }
                    max = ManagerAdcDac.Selected.IsLog ? Math.Round(max, 2) : max;
                    _SetMicrophone(Frequencies[i], max);
                }
            }
            // Appends one point and writes the matching table row, adding a row only when the
            // table is shorter. The row index is the point's position in ChartMicrophone, so the
            // nth stored band goes to row n. It writes nothing when cancelled or when no ADC is
            // selected any more.
            void _SetMicrophone (double frequency, double signal)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                if (ManagerAdcDac.Selected == null)
                {
                    return;
                }
                // The signal-plus-noise and noise column headers are refreshed here with the unit
                // the microphone check has just set.
                SelectedChannel.ColumnSignalNoise.SetHeader(GetHeaderColumn("с+ш", ManagerAdcDac.Selected.InputUnitMeasure));
                SelectedChannel.ColumnNoise.SetHeader(GetHeaderColumn("ш", ManagerAdcDac.Selected.InputUnitMeasure));
                SelectedChannel.ChartMicrophone.Add((frequency, signal));
                int index = SelectedChannel.ChartMicrophone.Count - 1;
                if (SelectedChannel.Table.Rows.Count < index + 1)
                {
                    SelectedChannel.Table.Rows.Add();
                }
                SelectedChannel.Table.SetValueCell(SelectedChannel.ColumnFrequency, index, frequency.ToString());
                SelectedChannel.Table.SetValueCell(SelectedChannel.ColumnPowerAcousticEmitter, index, signal.ToString());
            }
        }


        /// <summary>
        /// Same gate as CheckStartMicrophone, but for the signal series, and the input depends on
        /// the channel. Acoustic and random acoustic channels use the microphone in dB_Pa, while
        /// vibro and laser use the vibration sensor in dB_m_c2. On success the microphone and noise
        /// buttons are disabled.
        /// </summary>
        private async Task<bool> CheckStartSignal()
        {
            if (ManagerAdcDac?.Selected == null)
            {
                return false;
            }
            if (SelectedChannel.ChartSignal.Count > 0)
            {
                if (!await BaseMessages.ShowMessageClearDataAsync())
                {
                    return false;
                }
            }
            GeneratorLFInfo.IsEnabled = ManagerAudio?.SelectedGenerator != null;
            if (!await MessageBoxWindow.ShowPanel(new SelectEnableGenerators { GeneratorsInfo = new ObservableCollection<GeneratorInfo> { GeneratorLFInfo } }, "Генератор", TypeButtonsMessageBox.OK_CANCEL))
            {
                return false;
            }
            if (SelectedChannel.Type == FstekAvakDataChannel.Types.Acoustic || SelectedChannel.Type == FstekAvakDataChannel.Types.AcousticRandom)
            {
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputMicrophone)
                {
                    await ManagerAdcDac.Selected.SetTypeMeasureMicrophone();
                }
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputMicrophone)
                {
                    return false;
                }
                ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.dB_Pa;
            }
            else
            {
                // Vibro and laser channels need the vibration sensor. As with the microphone, the
                // type is checked again after the switch, and the start is refused if it did not
                // change.
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputVibrationSensor)
                {
                    await ManagerAdcDac.Selected.SetTypeMeasureVibrationSensor();
                }
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputVibrationSensor)
                {
                    return false;
                }
                ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.dB_m_c2;
            }
            ButtonsStartStopMicrophone.IsEnabled = false;
            ButtonsStartStopNoise.IsEnabled = false;
            IsEnabledChanged = false;
            return true;
        }

        /// <summary>
        /// Gate for the noise measurement. Unlike the other two it shows no generator dialog, so
        /// GeneratorLFInfo keeps the choice made at the last dialog. Input and unit follow the
        /// channel type as in CheckStartSignal, and on success the microphone and signal buttons
        /// are disabled.
        /// </summary>
        private async Task<bool> CheckStartNoise()
        {
            if (ManagerAdcDac?.Selected == null)
            {
                return false;
            }
            if (SelectedChannel.ChartNoise.Count > 0)
            {
                if (!await BaseMessages.ShowMessageClearDataAsync())
                {
                    return false;
                }
            }
            if (SelectedChannel.Type == FstekAvakDataChannel.Types.Acoustic || SelectedChannel.Type == FstekAvakDataChannel.Types.AcousticRandom)
            {
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputMicrophone)
                {
                    await ManagerAdcDac.Selected.SetTypeMeasureMicrophone();
                }
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputMicrophone)
                {
                    return false;
                }
                ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.dB_Pa;
            }
            else
            {
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputVibrationSensor)
                {
                    await ManagerAdcDac.Selected.SetTypeMeasureVibrationSensor();
                }
                if (ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.InputVibrationSensor)
                {
                    return false;
                }
                ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.dB_m_c2;
            }
            ButtonsStartStopMicrophone.IsEnabled = false;
            ButtonsStartStopSignal.IsEnabled = false;
            IsEnabledChanged = false;
            return true;
        }
        /// <summary>
        /// Same steps as ProcessingMicrophone, but results go to ChartSignal and ColumnSignalNoise.
        /// Its local writer neither checks for a selected ADC nor refreshes column headers.
        /// </summary>
        private async Task ProcessingSignal(CancellationToken token)
        {
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return;
            }
            if (ManagerAdcDac?.Selected == null)
            {
                return;
            }
            ManagerAdcDac.Selected.CountAveraging = 0;
            CurrentProgress = 0;
            SelectedChannel.ChartSignal.Clear();
            SelectedChannel.ColumnSignalNoise.Clear();
            int countGet;
            if (SelectedAcousticSignalAvak.Type == TypeAcousticSignalAvak.Types.Ton)
            {
                List<(double, double, double)> ListFrequencies = new List<(double, double, double)>();
                for (int i = 0; i < TableSettingFrequencies.Count; i++)
                {
                    if (TableSettingFrequencies.GetValueCellDouble(ColumnMainFrequency, i) is double mainFrequency)
                    {
                        if (TableSettingFrequencies.GetValueCellDouble(ColumnLeftFrequency, i) is double leftFrequency)
                        {
                            if (TableSettingFrequencies.GetValueCellDouble(ColumnRightFrequency, i) is double rightFrequency)
                            {
                                ListFrequencies.Add((mainFrequency, leftFrequency, rightFrequency));
                            }
                        }
                    }
                }
                if (ListFrequencies.Count != Frequencies.Length)
                {
                    return;
                }
                countGet = (int)Math.Floor(10 * ManagerAdcDac.Selected.InputResolution.Value);
                FullProgress = countGet * 3;
                for (int i = 0; i < ListFrequencies.Count; i++)
                {
                    double mainFrequency = ListFrequencies[i].Item1;
                    double leftFrequency = ListFrequencies[i].Item2;
                    double rightFrequency = ListFrequencies[i].Item3;
                    if (await GetSignalResultAsync(countGet, i, leftFrequency, token) is double resultDataLeft)
                    {
                        CurrentProgress += 1;
                        if (await GetSignalResultAsync(countGet, i, mainFrequency, token) is double resultDataMain)
                        {
                            CurrentProgress += 1;
                            if (await GetSignalResultAsync(countGet, i, rightFrequency, token) is double resultDataRight)
                            {
                                CurrentProgress += 1;
                                double result = new double[] { resultDataLeft, resultDataMain, resultDataRight }.Average();
                                result = ManagerAdcDac.Selected.IsLog ? Math.Round(result, 2) : result;
                                _SetSignal(mainFrequency, result);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                countGet = (int)Math.Floor(10 * ManagerAdcDac.Selected.InputResolution.Value);
                FullProgress = countGet;
                // In the non-tone branch the generator, if ticked, plays noise while the countGet
                // reads are taken.
                if (GeneratorLFInfo.IsSelected && ManagerAudio.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.SelectedTypeSignal = TypeSignalGeneratorLf.Noise;
                    ManagerAudio.SelectedGenerator.Enable = true;
                }
                List<double[]> values = new List<double[]>();
                for (int i = 0; i < countGet; i++)
                {
                    ManagerAdcDac.Selected.CountAveraging = 0;
                    if (await GetDataAdcAsync(token) is ResultData result)
                    {
                        CurrentProgress += 1;
                        values.Add(result.valuesNoiseMeter);
                    }
                    else
                    {
                        return;
                    }
                }
                // As in ProcessingMicrophone, each band keeps its smallest reading, rounded to two
                // decimals in log mode.
                for (int i = 0; i < Frequencies.Length; i++)
                {
                    double max = double.MaxValue;
                    for (int j = 0; j < countGet; j++)
                    {
                        double value1 = values[j][i];
                        if (max > value1)
                        {
                            max = value1;
                        }
                    }
                    max = ManagerAdcDac.Selected.IsLog ? Math.Round(max, 2) : max;
                    _SetSignal(Frequencies[i], max);
                }
            }
            // Writes point n of ChartSignal into table row n, adding the row only if the table is
            // shorter. A cancelled run writes nothing.
            void _SetSignal(double frequency, double signal)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                SelectedChannel.ChartSignal.Add((frequency, signal));
                int index = SelectedChannel.ChartSignal.Count - 1;
                if (SelectedChannel.Table.Rows.Count < index + 1)
                {
                    SelectedChannel.Table.Rows.Add();
                }
                SelectedChannel.Table.SetValueCell(SelectedChannel.ColumnFrequency, index, frequency.ToString());
                SelectedChannel.Table.SetValueCell(SelectedChannel.ColumnSignalNoise, index, signal.ToString());
            }
        }


        /// <summary>
        /// Measures the background per band into ChartNoise and ColumnNoise. There is no tone
        /// branch: it takes three times as many reads as the other modes. It turns the generator
        /// off when the generator was ticked in the last dialog.
        /// </summary>
        private async Task ProcessingNoise(CancellationToken token)
        {
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return;
            }
            if (ManagerAdcDac?.Selected == null)
            {
                return;
            }
            SelectedChannel.ChartNoise.Clear();
            SelectedChannel.ColumnNoise.Clear();
            ManagerAdcDac.Selected.CountAveraging = 0;
            CurrentProgress = 0;
            // For example, InputResolution.Value 1.5 gives floor(45) = 45 reads, which is also
            // FullProgress.
            int countGet = (int)Math.Floor(30 * ManagerAdcDac.Selected.InputResolution.Value);
            if (GeneratorLFInfo.IsSelected && ManagerAudio.SelectedGenerator != null)
            {
                ManagerAudio.SelectedGenerator.Enable = false;
            }
            List<double[]> values = new List<double[]>();
            FullProgress = countGet;
            for (int i = 0; i < countGet; i++)
            {
                ManagerAdcDac.Selected.CountAveraging = 0;
                if (await GetDataAdcAsync(token) is ResultData result)
                {
                    CurrentProgress += 1;
                    values.Add(result.valuesNoiseMeter);
                }
                else
                {
                    return;
                }
            }
            // Each band keeps the smallest of the countGet readings, rounded to two decimals in
            // log mode.
            for (int i = 0; i < Frequencies.Length; i++)
            {
                double max = double.MaxValue;
                for (int j = 0; j < countGet; j++)
                {
                    double value1 = values[j][i];
                    if (max > value1)
                    {
                        max = value1;
                    }
                }
                max = ManagerAdcDac.Selected.IsLog ? Math.Round(max, 2) : max;
                _SetNoise(Frequencies[i], max);
            }
            // Same row rule as the other writers: point n of ChartNoise goes to table row n, and a
            // cancelled run writes nothing.
            void _SetNoise(double frequency, double noise)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                SelectedChannel.ChartNoise.Add((frequency, noise));
                int index = SelectedChannel.ChartNoise.Count - 1;
                if (SelectedChannel.Table.Rows.Count < index + 1)
                {
                    SelectedChannel.Table.Rows.Add();
                }
                SelectedChannel.Table.SetValueCell(SelectedChannel.ColumnFrequency, index, frequency.ToString());
                SelectedChannel.Table.SetValueCell(SelectedChannel.ColumnNoise, index, noise.ToString());
            }
        }

        /// <summary>
        /// Cancels the running measurement, then waits on a pool thread, so the caller's thread is
        /// not blocked. The wait lasts until StartMicrophone sets MicrophoneWaitHandler after
        /// processing returns. As an auto-reset event, a Set with no waiter stays signalled until
        /// the next wait consumes it.
        /// </summary>
        private async Task StopMicrophone()
        {
            MicrophoneCancelToken.Cancel();
            await Task.Run(() => { MicrophoneWaitHandler.WaitOne(); });
        }

        /// <summary>
        /// Requires both an ADC and a generator. The refresh loop is stopped first so its reads do
        /// not overlap the measurement reads. The loop is restarted at the end whether or not the
        /// measurement ran.
        /// </summary>
        private async Task StartMicrophone()
        {
            if (ManagerAdcDac?.Selected == null)
            {
                return;
            }
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return;
            }

            await StopLoopAsync();

            if (await CheckStartMicrophone())
            {
                // A fresh token source for each run, since a cancelled source stays cancelled.
                MicrophoneCancelToken = new CancellationTokenSource();
                await ProcessingMicrophone(MicrophoneCancelToken.Token);
                // Releases a pending StopMicrophone; the generator is then turned off.
                MicrophoneWaitHandler.Set();
                ManagerAudio.SelectedGenerator.Enable = false;
            }

            // Not awaited, so StartMicrophone completes while the refresh loop keeps running.
            StartLoopAsync();
        }

        /// <summary>
        /// Same pattern as StopMicrophone, for the signal mode's token and wait handle.
        /// </summary>
        private async Task StopSignal()
        {
            SignalCancelToken.Cancel();
            await Task.Run(() => { SignalWaitHandler.WaitOne(); });
        }

        /// <summary>
        /// Same order as StartMicrophone: stop the loop, check, process with a new token, set the
        /// wait handle, disable the generator, then restart the loop without awaiting it.
        /// </summary>
        private async Task StartSignal()
        {
            if (ManagerAdcDac?.Selected == null)
            {
                return;
            }
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return;
            }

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
        /// Same pattern as StopMicrophone, for the noise mode's token and wait handle.
        /// </summary>
        private async Task StopNoise()
        {
            NoiseCancelToken.Cancel();
            await Task.Run(() => { NoiseWaitHandler.WaitOne(); });
        }

        /// <summary>
        /// Same order as StartMicrophone, using CheckStartNoise and ProcessingNoise.
        /// </summary>
        private async Task StartNoise()
        {
            if (ManagerAdcDac?.Selected == null)
            {
                return;
            }
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return;
            }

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
        /// One token source and one auto-reset wait handle per measurement mode. The Start methods
        /// replace the token before each run and set the handle after it, and the Stop methods
        /// cancel and wait on them.
        /// </summary>
        CancellationTokenSource MicrophoneCancelToken = new CancellationTokenSource();
        AutoResetEvent MicrophoneWaitHandler = new AutoResetEvent(false);
        CancellationTokenSource SignalCancelToken = new CancellationTokenSource();
        AutoResetEvent SignalWaitHandler = new AutoResetEvent(false);
        CancellationTokenSource NoiseCancelToken = new CancellationTokenSource();
        AutoResetEvent NoiseWaitHandler = new AutoResetEvent(false);
        /// <summary>
        /// Replaced each time a loop starts; StopLoopAsync cancels it.
        /// </summary>
        CancellationTokenSource LoopCancelToken = new CancellationTokenSource();

        /// <summary>
        /// On every call it re-enables all three buttons and IsEnabledChanged and zeroes progress,
        /// but it starts a loop only if none is running. The loop reads until IsRun goes false or
        /// its token is cancelled. It then sets LoopWaitHandler so StopLoopAsync can return.
        /// </summary>
        public async override Task StartLoopAsync()
        {
            ButtonsStartStopMicrophone.IsEnabled = true;
            ButtonsStartStopSignal.IsEnabled = true;
            ButtonsStartStopNoise.IsEnabled = true;
            IsEnabledChanged = true;
            CurrentProgress = 0;
            // A second call while the loop runs ends here, after the re-enabling above, without
            // starting another loop.
            if (!IsRun)
            {
                IsRun = true;
                IsEnabledAll = true;
                if (ManagerAdcDac?.Selected != null)
                {
                    ManagerAdcDac.Selected.CountAveraging = 0;
                }
                LoopCancelToken = new CancellationTokenSource();
                while (IsRun)
                {
                    // The read is made so that the chart and the Signals list stay current.
                    var res = await GetDataAdcAsync(LoopCancelToken.Token);
                    if (LoopCancelToken.Token.IsCancellationRequested)
                    {
                        break;
                    }
                    // With no data the read may finish at once, so let input and rendering run.
                    if (res == null)
                    {
                        await Task.Delay(100);
                    }
                }
                // Set only by the call that actually ran the loop, which is the one StopLoopAsync
                // waits for.
                LoopWaitHandler.Set();
            }
        }

        /// <summary>
        /// Does nothing when the loop is not running, and then leaves the generator alone too.
        /// Otherwise it cancels the token so GetDataAdcAsync returns null at its next check, and
        /// clears IsRun so the while test fails. It waits off the calling thread for the loop to
        /// signal its exit, then turns the generator and its data playback off.
        /// </summary>
        public async override Task StopLoopAsync()
        {
            if (IsRun)
            {
                LoopCancelToken.Cancel();
                IsRun = false;
                IsEnabledAll = false;
                await Task.Run(() => { LoopWaitHandler.WaitOne(); });
                if (ManagerAudio?.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.Enable = false;
                    ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }
            }
        }

        /// <summary>
        /// One reading: the frequency and value at the requested band index, plus the whole
        /// per-band array that the noise paths use.
        /// </summary>
        private class ResultData
        {
            public double frequency;
            public double value;
            public double[] valuesNoiseMeter = new double[0];
        }

        /// <summary>
        /// Makes one reading. It reads the ADC again while the device reports IsAveraging,
        /// octave-filtering the spectrum and refreshing the chart and Signals on each pass. It
        /// returns the last pass's values with the entry at index picked out. It returns null if
        /// the ADC or generator is missing, the token is cancelled before a pass, a read fails, or
        /// the spectrum is empty.
        /// </summary>
        private async Task<ResultData?> GetDataAdcAsync(CancellationToken cancellationToken, int index = 0)
        {
            if (ManagerAdcDac?.Selected == null)
            {
                return null;
            }
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return null;
            }
            double[] values1 = new double[1];
            double[] frequencies1 = new double[1];
            // The spectrum is widened to at least 25000 Hz, above the highest band edge of 11200
            // Hz in OctaveRange.
            if (ManagerAdcDac.Selected.RightRangeSpectrum < 25000)
            {
                ManagerAdcDac.Selected.RightRangeSpectrum = 25000;
            }
            // Cancellation is checked only at the top of each pass, so a read already under way is
            // not interrupted.
            do
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                if (!await ManagerAdcDac.Selected.ReadDataAsync())
                {
                    return null;
                }
                if (ManagerAdcDac.Selected.Spectrum.Count == 0)
                {
                    return null;
                }

                // The filter gets the band table, the spectrum in microvolts, the resolution, both
                // sensor sensitivities and the target unit. It returns the Frequencies and Values
                // arrays used below.
                var filterData = ToolsMethodLF.OctaveFilter.ApplyFilter(new ToolsMethodLF.OctaveFilter.OctaveFilterData()
                {
                    OctaveRange = OctaveRange,
                    Spectrum_mkV = ManagerAdcDac.Selected.Spectrum_mkV.ToArray(),
                    Resolution = ManagerAdcDac.Selected.InputResolution.Value,
                    MicrophoneSensitivity = ManagerAdcDac.Selected.MicrophoneSensitivity,
                    VibrationSensorSensitivity = ManagerAdcDac.Selected.VibrationSensorSensitivity,
                    ResultTypeUnits = ManagerAdcDac.Selected.InputUnitMeasure.Type,
                });

                BarsChart.AxisX.LogarithmicBase = 2;
                BarsChart.SetData(filterData.Frequencies, filterData.Values);
                // Cleared and refilled so Signals holds exactly one entry per filtered value;
                // after Clear, every index takes the Add branch.
                Signals.Clear();
                for (int i = 0; i < filterData.Values.Length; i++)
                {
                    if (i >= Signals.Count)
                    {
                        Signals.Add("");
                    }
                    Signals[i] = Tools.ValueToString(filterData.Values[i]);
                }
                // Kept outside the loop so that the values of the last averaging pass are the ones
                // returned.
                frequencies1 = filterData.Frequencies;
                values1 = filterData.Values;
            } while (ManagerAdcDac.Selected.IsAveraging);
            // index must lie within the filtered arrays. value is rounded to two decimals in log
            // mode, while valuesNoiseMeter keeps the unrounded array.
            return new ResultData()
            {
                frequency = frequencies1[index],
                value = ManagerAdcDac.Selected.IsLog ? Math.Round(values1[index], 2) : values1[index],
                valuesNoiseMeter = values1
            };
        }

        /// <summary>
        /// Tone measurement at one frequency. When the generator was ticked, it sets a sine at freq
        /// and enables it, then averages the band index value over count readings. Any null reading
        /// makes the whole result null.
        /// </summary>
        private async Task<double?> GetSignalResultAsync(int count, int index, double freq, CancellationToken token)
        {
            if (ManagerAudio?.SelectedGenerator == null)
            {
                return null;
            }
            if (ManagerAdcDac?.Selected == null)
            {
                return null;
            }
            if (GeneratorLFInfo.IsSelected && ManagerAudio.SelectedGenerator != null)
            {
                ManagerAudio.SelectedGenerator.SelectedTypeSignal = TypeSignalGeneratorLf.Sin;
                ManagerAudio.SelectedGenerator.Frequency = freq;
                ManagerAudio.SelectedGenerator.Enable = true;
            }
            double sum = 0;
            for (int i = 0; i < count; i++)
            {
                // Zeroed before each reading, as in the other loops.
                ManagerAdcDac.Selected.CountAveraging = 0;
                if (await GetDataAdcAsync(token, index) is ResultData result)
                {
                    sum += result.value;
                }
                else
                {
                    return null;
                }
            }
            // For example, count 3 with values 60, 61 and 62 gives 61. With count 0 the loop is
            // skipped and 0.0/0 gives NaN.
            return sum / count;
        }
    }
}
