/*
 * Runs a frequency-by-frequency measurement of three level series (microphone, signal and noise)
 * from the selected converter's spectrum, and shows them as charts and a four-column table. Each
 * start method asks the user a question or two, sets its button's IsAuto flag and restarts
 * StartAsync. The StartAsync loop calls GetDataAsync until StopAsync clears IsRun, and StopAsync
 * then blocks on the shared waitHandler until the loop signals that it has left. GetDataAsync
 * tunes the generator to CurrentFrequencyLF, reads a spectrum and measures the level in a
 * SpanLF-wide window. Once averaging is done it appends a point and steps through ListFrequencies
 * with SetNextFrequencyListLF. Table import and the frequency-list selector feed back into the
 * same charts and list.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SOLBELIA.ViewModels;
using SolriTra;
using PelriLix;
using SyvaRa;
using SyvaRa.MessageBox;
using ParnasCharts;
using ParnasData;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SOLBELIA
{
    public partial class ResearchAEPViewModel : ObservableObject
    {
        /// <summary>
        /// Shared by every instance. The generator dialogs edit its IsSelected flag, which
        /// GetDataAsync and DisableGenerator read to decide whether the generator is switched on
        /// and off.
        /// </summary>
        static GeneratorInfo GeneratorLFInfo = new GeneratorInfo("Генератор НЧ", true, true);

        /// <summary>
        /// StartAsync sets it after its loop exits and StopAsync waits on it, so a stop returns
        /// only once the running loop has left. As an AutoResetEvent, each Set releases a single
        /// wait.
        /// </summary>
        static AutoResetEvent waitHandler = new AutoResetEvent(false);

        [ObservableProperty]
        ButtonsStartStopViewModel buttonsStartStopMicrophone;

        [ObservableProperty]
        ButtonsStartStopViewModel buttonsStartStopSignal;

        [ObservableProperty]
        ButtonsStartStopViewModel buttonsStartStopNoise;

        [ObservableProperty]
        bool isEnableChangingStatusMicrophone = true;

        [ObservableProperty]
        bool isEnableChangingStatusSignal = true;

        [ObservableProperty]
        bool isEnableChangingStatusNoise = true;

        /// <summary>
        /// Selected frequency-list kind. Changing it runs OnTypeListFrequenciesChanged, which may
        /// ask to clear measured data or put the old choice back.
        /// </summary>
        [ObservableProperty]
        TypeListFreqsLF _typeListFrequencies;

        [ObservableProperty]
        List<TypeListFreqsLF> _typeListFrequenciesList = new List<TypeListFreqsLF>
        {
            TypeListFreqsLF.FSB,
            TypeListFreqsLF.FSTEK,
            TypeListFreqsLF._1_1_Octave,
            TypeListFreqsLF._1_3_Octave,
            TypeListFreqsLF._1_6_Octave,
            TypeListFreqsLF._1_12_Octave,
            TypeListFreqsLF._1_24_Octave,
            TypeListFreqsLF.Custom,
        };

        /// <summary>
        /// The frequencies a run steps through: either the selected kind's Data or the contents of
        /// CustomListLF. StartAsync does nothing while it is empty.
        /// </summary>
        [ObservableProperty]
        List<double> _listFrequencies = new List<double>();

        [ObservableProperty]
        List<double> _customListFrequencies = new List<double>();

        [ObservableProperty]
        bool _isCustomListLF;

        [ObservableProperty]
        bool isEnableCustomListLF = true;

        /// <summary>
        /// Position of CurrentFrequencyLF in ListFrequencies. StartAsync resets it to 0 and
        /// SetNextFrequencyListLF advances it.
        /// </summary>
        [ObservableProperty]
        int _indexListLF;

        /// <summary>
        /// Last list kind the user committed to, used to restore the selector when the user
        /// declines to clear data.
        /// </summary>
        TypeListFreqsLF oldValueListLF;

        /// <summary>
        /// Frequency under measurement; each change moves the chart marker through
        /// OnCurrentFrequencyLFChanged.
        /// </summary>
        [ObservableProperty]
        double currentFrequencyLF = 100;

        /// <summary>
        /// Width of the spectrum window, centred on CurrentFrequencyLF, in which the level is
        /// measured.
        /// </summary>
        [ObservableProperty]
        double spanLF = 40;

        /// <summary>
        /// User-edited frequencies for the Custom kind, filled by OpenCustomListLF or the
        /// LoadListLF callback and handed to SaveListLF.
        /// </summary>
        [ObservableProperty]
        List<double> customListLF = new List<double>();

        [ObservableProperty]
        double startSpectrumFrequencyLF;

        [ObservableProperty]
        double stopSpectrumFrequencyLF = 1;

        /// <summary>
        /// Set true when an auto series records a point, and set false when any start or stop
        /// method ends or a series finishes.
        /// </summary>
        [ObservableProperty]
        bool isAutoSet;

        /// <summary>
        /// Loop flag of StartAsync; clearing it is how StopAsync ends the loop.
        /// </summary>
        [ObservableProperty]
        bool isRun;

        [ObservableProperty]
        ObservableCollection<SeriesResultsViewModel> results = new ObservableCollection<SeriesResultsViewModel>();

        [ObservableProperty]
        ObservableCollection<MarkerSpectrumViewModel> markers = new ObservableCollection<MarkerSpectrumViewModel>();

        [ObservableProperty]
        MarkerSpectrumViewModel marker;

        [ObservableProperty]
        SeriesResultsViewModel chartMicrophone = new SeriesResultsViewModel();

        [ObservableProperty]
        SeriesResultsViewModel chartSignal = new SeriesResultsViewModel();

        [ObservableProperty]
        SeriesResultsViewModel chartNoise = new SeriesResultsViewModel();

        [ObservableProperty]
        double signal;

        [ObservableProperty]
        double sNR;

        [ObservableProperty]
        TableDataViewModel table = new TableDataViewModel();

        /// <summary>
        /// Table columns in index order 0 to 3. SetValueCell and GetValueCellDouble address them by
        /// these positions, not by these fields.
        /// </summary>
        ColumnTableDataViewModel ColumnFrequencyLF;
        ColumnTableDataViewModel ColumnMicrophone;
        ColumnTableDataViewModel ColumnSignal;
        ColumnTableDataViewModel ColumnNoise;

        [ObservableProperty]
        string resultsLabelLeft = "Уровень";

        [ObservableProperty]
        string resultsLabelRight = "Уровень";

        /// <summary>
        /// Callback supplied by the host to store CustomListLF; attaching it pushes a non-empty
        /// list at once.
        /// </summary>
        [ObservableProperty]
        Action<List<double>> saveListLF = null;

        [ObservableProperty]
        Func<List<double>> loadListLF = null;

        /// <summary>
        /// Converter input unit saved before microphone mode forces dB_Pa, and restored when that
        /// mode ends.
        /// </summary>
        UnitMeasure lastTypeUnits;

        /// <summary>
        /// Builds the three start/stop button models, the chart series, the table and the marker.
        /// The series are created before their columns so that the column headers and colours can
        /// be taken from them.
        /// </summary>
        public ResearchAEPViewModel()
        {
            waitHandler = new AutoResetEvent(false);

            ButtonsStartStopMicrophone = new ButtonsStartStopViewModel();
            ButtonsStartStopMicrophone.TextStart = "Старт микрофон";
            ButtonsStartStopMicrophone.StartAuto = StartMicrophoneAsync;
            ButtonsStartStopMicrophone.StopAuto = StopMicrophoneAsync;

            ButtonsStartStopSignal = new ButtonsStartStopViewModel();
            ButtonsStartStopSignal.TextStart = "Старт сигнал";
            ButtonsStartStopSignal.StartAuto = StartSignalAsync;
            ButtonsStartStopSignal.StopAuto = StopSignalAsync;

            ButtonsStartStopNoise = new ButtonsStartStopViewModel();
            ButtonsStartStopNoise.TextStart = "Старт шум";
            ButtonsStartStopNoise.StartAuto = StartNoiseAsync;
            ButtonsStartStopNoise.StopAuto = StopNoiseAsync;

            if(MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                lastTypeUnits = MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure;
            }

            TypeListFrequenciesList = new List<TypeListFreqsLF>
            {
                TypeListFreqsLF.FSB,
                TypeListFreqsLF.FSTEK,
                TypeListFreqsLF._1_1_Octave,
                TypeListFreqsLF._1_3_Octave,
                TypeListFreqsLF._1_6_Octave,
                TypeListFreqsLF._1_12_Octave,
                TypeListFreqsLF._1_24_Octave,
                TypeListFreqsLF.Custom,
            };

            // Setting the kind fires OnTypeListFrequenciesChanged. Results holds no series yet, so
            // the handler takes its empty path and assigns ListFrequencies without asking.
            TypeListFrequencies = TypeListFrequenciesList[0];

            ListFrequencies = TypeListFrequencies.Data;
            oldValueListLF = TypeListFrequencies;

            Results = new ObservableCollection<SeriesResultsViewModel>();

            // Microphone levels go on the right axis, signal and noise on the left; GetDataAsync
            // sets ResultsLabelRight and ResultsLabelLeft to match.
            ChartMicrophone = new SeriesResultsViewModel("Микрофон", TypeVerticalAxis.Right, Colors.Red);
            ChartSignal = new SeriesResultsViewModel("Сигнал", TypeVerticalAxis.Left, Colors.SteelBlue);
            ChartNoise = new SeriesResultsViewModel("Помеха", TypeVerticalAxis.Left, Colors.Green);

            Results.Add(ChartMicrophone);
            Results.Add(ChartSignal);
            Results.Add(ChartNoise);

            Table = new TableDataViewModel();
            Table.DataTable.TableName = "AEPTab";
            Table.AddExportXml("siaep", 0);
            Table.AddImportXml("siaep", 0);

            ColumnFrequencyLF = Table.AddColumn("F", "Частота, Гц");
            ColumnMicrophone = Table.AddColumn("S0", ChartMicrophone.NameResult);
            ColumnMicrophone.SetColor(ChartMicrophone.SolidColorBrush.Color);
            ColumnSignal = Table.AddColumn("S1", ChartSignal.NameResult);
            ColumnSignal.SetColor(ChartSignal.SolidColorBrush.Color);
            ColumnNoise = Table.AddColumn("S2", ChartNoise.NameResult);
            ColumnNoise.SetColor(ChartNoise.SolidColorBrush.Color);
            // Clearing the table also clears the charts, and a finished XML import rebuilds the
            // charts from the table.
            Table.Clear += () => Clear();
            Table.EndDataImport = () => TableToCharts();

            Application.Current.ActualThemeVariantChanged += (s, a) => UpdateColorTheme();
            UpdateColorTheme();

            // A single static red marker tracks CurrentFrequencyLF on the chart.
            Marker = new MarkerSpectrumViewModel("", 0);
            Marker.Color = Colors.Red;
            Marker.IsStatic = true;

            Markers = new ObservableCollection<MarkerSpectrumViewModel>
            {
                Marker
            };
        }

        /// <summary>
        /// The list kind is set before Clear runs, so the change handler still sees any measured
        /// data and asks before switching.
        /// </summary>
        public void Reset()
        {
            SpanLF = 40;
            TypeListFrequencies = TypeListFrequenciesList[0];
            Clear();
        }

        private void UpdateColorTheme()
        {
            
        }

        /// <summary>
        /// Stops free-running acquisition first, then asks whether to discard existing microphone
        /// data and whether the generator is used. If both are confirmed and the converter input
        /// ends up in pressure measurement, it runs a microphone series. Otherwise it restores
        /// voltage input and the saved units and resumes plain acquisition.
        /// </summary>
        public async Task StartMicrophoneAsync()
        {
            await StopAsync();

            if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
                return;

            bool result = true;

            // The question is asked only when points exist; declining skips the generator dialog
            // and leads to the restore branch.
            if (ChartMicrophone.Count > 0)
                result = await BaseMessages.ShowMessageClearDataAsync();

            if (result)
            {
                // The generator entry is offered as enabled only when an audio generator is
                // selected.
                GeneratorLFInfo.IsEnabled = MainViewModel.Instance.ManagerAudio.SelectedGenerator != null;
                result = await MessageBoxWindow.ShowPanel(new SelectEnableGenerators() { GeneratorsInfo = new ObservableCollection<GeneratorInfo>() { GeneratorLFInfo } }, "Генератор", TypeButtonsMessageBox.OkCancel);
            }

            if (result)
            {
                // Switches the input to microphone measurement when needed. The check below
                // confirms that the switch took effect before dB_Pa is forced.
                if (MainViewModel.Instance.ManagerAdcDac.Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.Pressure)
                    await MainViewModel.Instance.ManagerAdcDac.Selected.SetTypeMeasureMicrophone();

                if (MainViewModel.Instance.ManagerAdcDac.Selected.InputTypeMeasure.Type == TypeInputMeasure.Types.Pressure)
                {
                    // Saves the current units so the stop path can restore them after dB_Pa is
                    // forced.
                    lastTypeUnits = MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure;
                    MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.dB_Pa;
                    ChartMicrophone.Clear();
                    ColumnMicrophone.Clear();
                    // The signal and noise start buttons stay locked for the whole series.
                    IsEnableChangingStatusSignal = false;
                    IsEnableChangingStatusNoise = false;

                    ButtonsStartStopMicrophone.IsAuto = true;
                    // The awaited StartAsync returns once its loop ends, so the unlock steps after
                    // this branch run only when the series is stopped or finished.
                    await StartAsync();
                }
                else
                {
                    await StopAsync();
                    MainViewModel.Instance.ManagerAdcDac.Selected.InputTypeMeasure = TypeInputMeasure.Voltage;
                    MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure = lastTypeUnits;
                    ButtonsStartStopMicrophone.IsAuto = false;
                    DisableGenerator();
                    // Not awaited: free acquisition resumes in the background while the method
                    // goes on to unlock the other buttons.
                    StartAsync();
                }
            }
            else
            {
                await StopAsync();
                MainViewModel.Instance.ManagerAdcDac.Selected.InputTypeMeasure = TypeInputMeasure.Voltage;
                MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure = lastTypeUnits;
                DisableGenerator();
                ButtonsStartStopMicrophone.IsAuto = false;
                StartAsync();
            }

            IsAutoSet = false;
            IsEnableChangingStatusSignal = true;
            IsEnableChangingStatusNoise = true;
        }


        /// <summary>
        /// Ends a microphone series. It waits for the loop to stop, restores voltage input and the
        /// saved units, and clears every auto flag. It switches the generator off if it was chosen,
        /// unlocks the buttons and restarts free-running acquisition.
        /// </summary>
        public async Task StopMicrophoneAsync()
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
                return;

            await StopAsync();
            MainViewModel.Instance.ManagerAdcDac.Selected.InputTypeMeasure = TypeInputMeasure.Voltage;
            MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure = lastTypeUnits;
            ButtonsStartStopMicrophone.IsAuto = false;
            ButtonsStartStopSignal.IsAuto = false;
            ButtonsStartStopNoise.IsAuto = false;
            DisableGenerator();
            IsEnableChangingStatusSignal = true;
            IsEnableChangingStatusNoise = true;
            IsAutoSet = false;
            await StartAsync();
        }


        /// <summary>
        /// Same flow as the microphone start, without the input-type switch. It asks whether to
        /// clear existing signal points and about the generator, then runs an awaited signal series
        /// with the other two buttons locked.
        /// </summary>
        public async Task StartSignalAsync()
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
                return;

            await StopAsync();
            IsEnableChangingStatusMicrophone = false;
            IsEnableChangingStatusNoise = false;

            bool result = true;

            if (ChartSignal.Count > 0)
                result = await BaseMessages.ShowMessageClearDataAsync();

            if (result)
            {
                GeneratorLFInfo.IsEnabled = MainViewModel.Instance.ManagerAudio.SelectedGenerator != null;
                result = await MessageBoxWindow.ShowPanel(new SelectEnableGenerators() { GeneratorsInfo = new ObservableCollection<GeneratorInfo>() { GeneratorLFInfo } }, "Генератор", TypeButtonsMessageBox.OkCancel);
            }

            if (result)
            {
                ChartSignal.Clear();
                ColumnSignal.Clear();
                ButtonsStartStopSignal.IsAuto = true;

                await StartAsync();
            }
            else
            {
                ButtonsStartStopSignal.IsAuto = false;
                StartAsync();
            }

            IsAutoSet = false;
            IsEnableChangingStatusMicrophone = true;
            IsEnableChangingStatusNoise = true;
        }


        /// <summary>
        /// Stops the loop, drops the auto modes and the generator, then restarts free acquisition
        /// with no series selected.
        /// </summary>
        public async Task StopSignalAsync()
        {
            await StopAsync();
            ButtonsStartStopSignal.IsAuto = false;
            ButtonsStartStopSignal.IsAuto = false;
            ButtonsStartStopNoise.IsAuto = false;
            DisableGenerator();

            IsEnableChangingStatusMicrophone = true;
            IsEnableChangingStatusNoise = true;
            IsAutoSet = false;
            await StartAsync();
        }

        /// <summary>
        /// Noise has no generator dialog. After old noise points are optionally cleared, it runs
        /// one noise pass, in which GetDataAsync fills the whole noise series from a single
        /// reading.
        /// </summary>
        public async Task StartNoiseAsync()
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
                return;

            await StopAsync();
            IsEnableChangingStatusMicrophone = false;
            IsEnableChangingStatusSignal = false;

            bool result = true;

            if (ChartNoise.Count > 0)
                result = await BaseMessages.ShowMessageClearDataAsync();

            if (result)
            {
                ChartNoise.Clear();
                ColumnNoise.Clear();
                ButtonsStartStopNoise.IsAuto = true;

                await StartAsync();
            }
            else
            {
                ButtonsStartStopNoise.IsAuto = false;
                StartAsync();
            }

            IsAutoSet = false;
            IsEnableChangingStatusMicrophone = true;
            IsEnableChangingStatusSignal = true;
        }

        /// <summary>
        /// Mirror of StopSignalAsync for the noise series.
        /// </summary>
        public async Task StopNoiseAsync()
        {
            await StopAsync();
            ButtonsStartStopNoise.IsAuto = false;
            ButtonsStartStopSignal.IsAuto = false;
            ButtonsStartStopNoise.IsAuto = false;
            DisableGenerator();

            IsEnableChangingStatusMicrophone = true;
            IsEnableChangingStatusSignal = true;
            IsAutoSet = false;
            await StartAsync();
        }

        // загрузка данных из таблицы в графики
        private void TableToCharts()
        {
            // Rebuilds all three series from the table. Each row needs a numeric frequency in
            // column 0, and each level column adds a point only where its own cell holds a number,
            // so the series can end up with different lengths.
            ChartMicrophone.Clear();
            ChartSignal.Clear();
            ChartNoise.Clear();
            // Headers and axis labels drop the unit suffix that GetDataAsync adds while measuring.
            ColumnMicrophone.SetHeader(ChartMicrophone.NameResult);
            ColumnSignal.SetHeader(ChartSignal.NameResult);
            ColumnNoise.SetHeader(ChartNoise.NameResult);
            ResultsLabelLeft = $"Уровень";
            ResultsLabelRight = $"Уровень";

            for (int i = 0; i < Table.DataTable.Rows.Count; i++)
            {
                double? valueF0 = Table.GetValueCellDouble(0, i); // очень плохо, что только  по индексу ищем колонки
                if (valueF0 != null)
                {
                    double xValueF0 = (double)valueF0;

                    var valueS0 = Table.GetValueCellDouble(1, i);
                    if (valueS0 != null)
                    {
                        double yValueS0 = (double)valueS0;
                        ChartMicrophone.Add(xValueF0, yValueS0);
                    }

                    var valueS1 = Table.GetValueCellDouble(2, i);
                    if (valueS1 != null)
                    {
                        double yValueS1 = (double)valueS1;
                        ChartSignal.Add(xValueF0, yValueS1);
                    }

                    var valueS2 = Table.GetValueCellDouble(3, i);
                    if (valueS2 != null)
                    {
                        double yValueS2 = (double)valueS2;
                        ChartNoise.Add(xValueF0, yValueS2);
                    }

                }
            }
        }
        /// <summary>
        /// Empties the table columns and the series, and re-allows editing of the custom list,
        /// which GetDataAsync locks once a point is measured.
        /// </summary>
        public void Clear()
        {
            ColumnFrequencyLF.Clear();
            ColumnMicrophone.Clear();
            ColumnSignal.Clear();
            ColumnNoise.Clear();

            ChartMicrophone.Clear();
            ChartNoise.Clear();
            ChartSignal.Clear();
            IsEnableCustomListLF = true;
        }

        /// <summary>
        /// Turns the generator off only if it was chosen in the generator dialog; a generator left
        /// out of the run is not touched.
        /// </summary>
        private void DisableGenerator()
        {
            if (MainViewModel.Instance.ManagerAudio.SelectedGenerator != null && GeneratorLFInfo.IsSelected)
                MainViewModel.Instance.ManagerAudio.SelectedGenerator.Enable = false;
        }

        /// <summary>
        /// Запуск режима спектроанализа
        /// </summary>
        public async Task StartAsync()
        {
            if (!IsRun && ListFrequencies.Count > 0)
            {
                // IsRun is set before the first await, so a second StartAsync call made meanwhile
                // sees it and returns at once.
                IsRun = true;
                IndexListLF = 0;
                // ListFrequencies must hold at least one frequency; with an empty list, such as an
                // empty custom list, no run starts.
                CurrentFrequencyLF = ListFrequencies[IndexListLF];

                // CountAveraging is zeroed here and after each recorded point in GetDataAsync, so
                // every point starts from a zero count.
                if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
                    MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;

                // Runs until StopAsync clears IsRun or no converter is selected. A null from
                // GetDataAsync means a failed read, and the loop simply reads again.
                while (IsRun)
                {
                    // Losing the converter during a run ends the loop at once.
                    if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
                    {
                        IsRun = false;
                        return;
                    }

                    // если счетчик измерений закончился, то отключаем все авто режимы
                    bool? stopProcess = await GetDataAsync();
                    // The stop methods here are not awaited. Each one clears IsRun and waits on
                    // waitHandler, so this loop ends at its next check, and the Set below lets
                    // that stop method continue and restart free acquisition.
                    if (stopProcess == false)
                    {
                        DisableGenerator();
                        IsAutoSet = false;

                        if (ButtonsStartStopMicrophone.IsAuto)
                            StopMicrophoneAsync();

                        if (ButtonsStartStopSignal.IsAuto)
                            StopNoiseAsync();

                        if (ButtonsStartStopNoise.IsAuto)
                            StopSignalAsync();

                        ButtonsStartStopMicrophone.IsAuto = false;
                        ButtonsStartStopSignal.IsAuto = false;
                        ButtonsStartStopNoise.IsAuto = false;
                    }
                }

                // Releases a StopAsync that is waiting for this loop to leave.
                waitHandler.Set();
            }
        }

        /// <summary>
        /// Остановить режим спектроанализа
        /// </summary>
        public async Task StopAsync()
        {
            // Does nothing when no loop is running, so it never waits on an event that nothing
            // will set.
            if (IsRun)
            {
                IsRun = false;
                // The wait runs on a thread-pool thread, so the calling thread is not blocked
                // while the loop finishes its current reading.
                await Task.Run(() => waitHandler.WaitOne());

                // Once the loop is gone, the generator is silenced and its data playback stopped,
                // whatever the auto mode was.
                if (MainViewModel.Instance.ManagerAudio.SelectedGenerator != null)
                {
                    MainViewModel.Instance.ManagerAudio.SelectedGenerator.Enable = false;
                    MainViewModel.Instance.ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }
            }
        }

        /// <summary>
        /// With no measured points, the new kind is applied directly; otherwise the user must clear
        /// the data or cancel. Cancelling assigns oldValueListLF back to the selector, which
        /// re-enters this handler with newValue equal to oldValueListLF, so the nested call changes
        /// nothing. Example: FSB is selected with data, the user picks Custom and cancels, and the
        /// selector and ListFrequencies return to FSB.
        /// </summary>
        async partial void OnTypeListFrequenciesChanged(TypeListFreqsLF oldValue, TypeListFreqsLF newValue)
        {
            if (newValue != oldValue)
            {
                bool empty = true;
                foreach (SeriesResultsViewModel item in Results)
                    if (item.Count > 0)
                    {
                        empty = false;
                        break;
                    }

                if (empty == true)
                {
                    oldValueListLF = newValue;
                    IsCustomListLF = false;
                    if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
                    {
                        IsCustomListLF = true;
                        // On this path Custom uses the CustomListLF instance itself, not a copy.
                        ListFrequencies = CustomListLF;
                    }
                    else
                    {
                        IsCustomListLF = false;
                        ListFrequencies = TypeListFrequencies.Data;
                    }
                    return;
                }
                else
                {
                    if (oldValueListLF != newValue)
                    {
                        bool resultClear = false;

                        // The dialog shows only the two custom buttons. If it is closed without
                        // either being pressed, resultClear stays false and counts as cancel.
                        await MessageBoxWindow.Show(new MessageBoxSettings()
                        {
                            Message = $"У вас есть данные измерений. Для смены списка частот необходимо их очистить",
                            Buttons = new List<ButtonMessageBoxViewModel>()
                            {
                            new ButtonMessageBoxViewModel()
                            {
                                Content = "Очистить",
                                Command = () => { resultClear = true; }
                            },
                            new ButtonMessageBoxViewModel()
                            {
                                Content = "Отмена",
                                Command = () => { resultClear = false; }
                            },
                            },
                            TypeButtons = TypeButtonsMessageBox.NoButtons,
                            TypeImage = TypeImageMessageBox.Question
                        });

                        if (resultClear)
                        {
                            oldValueListLF = newValue;
                            if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
                            {
                                IsCustomListLF = true;
                                ListFrequencies.Clear();
                                foreach (double item in CustomListLF)
                                    ListFrequencies.Add(item);
                            }
                            else
                            {
                                IsCustomListLF = false;
                                ListFrequencies = TypeListFrequencies.Data;
                            }

                            Clear();
                        }
                        else
                        {
                            if (oldValueListLF != null)
                            {
                                TypeListFrequencies = oldValueListLF;

                                if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
                                {
                                    IsCustomListLF = true;
                                    ListFrequencies = new List<double>();
                                    foreach (double item in CustomListLF)
                                        ListFrequencies.Add(item);
                                }
                                else
                                {
                                    IsCustomListLF = false;
                                    ListFrequencies = TypeListFrequencies.Data;
                                }
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Steps to the next frequency. With three frequencies and IndexListLF at 1, the call moves
        /// to 2 and returns true; the next call reaches 3, wraps the index to 0 and returns false.
        /// GetDataAsync passes that false to StartAsync as the end of the series, and
        /// CurrentFrequencyLF stays on the last frequency.
        /// </summary>
        public bool SetNextFrequencyListLF()
        {
            IndexListLF++;
            if (IndexListLF < ListFrequencies.Count)
            {
                CurrentFrequencyLF = ListFrequencies[IndexListLF];
                return true;
            }
            else
            {
                IndexListLF = 0;
                return false;
            }
        }

        /// <summary>
        /// Keeps the static marker and its label on the frequency under test.
        /// </summary>
        partial void OnCurrentFrequencyLFChanged(double value)
        {
            Marker.Position = value;
            Marker.Title = value.ToString();
        }


        /// <summary>
        /// Edits a copy of CustomListLF in a dialog. Only on OK is the list replaced,
        /// ListFrequencies rebuilt when Custom is active, and the result handed to SaveListLF.
        /// </summary>
        [RelayCommand]
        async Task OpenCustomListLF()
        {
            FrequencyList panel = new FrequencyList()
            {
                ShowUnits = false,
                SelectedIndexUnit = 0,
                Width = 300,
                Height = 400,
            };

            panel.ListFrequencies = new ObservableCollection<double>();
            foreach (var item in CustomListLF)
                panel.ListFrequencies.Add(item);

            var result = await SyvaRa.MessageBox.MessageBoxWindow.ShowPanel(panel, "Список частот", TypeButtonsMessageBox.OkCancel);

            if (result)
            {
                CustomListLF.Clear();
                foreach (var item in panel.ListFrequencies)
                    CustomListLF.Add(item);

                if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
                {
                    // A new list instance is assigned so the generated setter sees a different
                    // value and raises the property change.
                    ListFrequencies = new List<double>();
                    foreach (var item in CustomListLF)
                        ListFrequencies.Add(item);
                }

                SaveListLF?.Invoke(CustomListLF);
            }
        }

        /// <summary>
        /// Attaching a save callback stores the current custom list straight away when it has
        /// entries.
        /// </summary>
        partial void OnSaveListLFChanged(Action<List<double>> value)
        {
            if (CustomListLF.Count > 0)
                SaveListLF?.Invoke(CustomListLF);
        }

        /// <summary>
        /// Attaching a loader replaces CustomListLF with what it returns; a null loader is ignored.
        /// </summary>
        partial void OnLoadListLFChanged(Func<List<double>> value)
        {
            if (value == null)
                return;

            CustomListLF = value.Invoke();
        }

        /// <summary>
        /// Takes one reading and returns null when ReadDataAsync fails and false when a series is
        /// complete. It returns true to keep looping, including while averaging is still running,
        /// when no auto mode is active and when the spectrum is empty. While averaging runs, no
        /// point is recorded and the frequency does not change, so the loop reads again at the same
        /// frequency.
        /// </summary>
        public async Task<bool?> GetDataAsync()
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                // In microphone or signal mode the generator is tuned and switched on only if
                // chosen in the dialog. In other modes its frequency still follows
                // CurrentFrequencyLF, but its on/off state is left alone.
                if (MainViewModel.Instance.ManagerAudio.SelectedGenerator != null)
                {
                    if (ButtonsStartStopMicrophone.IsAuto || ButtonsStartStopSignal.IsAuto)
                    {
                        if (GeneratorLFInfo.IsSelected)
                        {
                            MainViewModel.Instance.ManagerAudio.SelectedGenerator.Frequency = CurrentFrequencyLF;
                            MainViewModel.Instance.ManagerAudio.SelectedGenerator.Enable = true;
                        }
                    }
                    else
                        MainViewModel.Instance.ManagerAudio.SelectedGenerator.Frequency = CurrentFrequencyLF;
                }

                // Window for the spectrum view: at 100 Hz with SpanLF at 40 it runs from 80 to 120
                // Hz.
                StartSpectrumFrequencyLF = CurrentFrequencyLF - SpanLF / 2;
                StopSpectrumFrequencyLF = CurrentFrequencyLF + SpanLF / 2;

                if (!await MainViewModel.Instance.ManagerAdcDac.Selected.ReadDataAsync())
                    return null;

                if (MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.Count > 0)
                {
                    double result;
                    double SNRLocal;

                    // Measures the level at CurrentFrequencyLF within SpanLF, using both spectrum
                    // arrays and the converter's input resolution.
                    Tools.GetSignalAndSNR(
                        CurrentFrequencyLF,
                        SpanLF,
                        (double)MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution,
                        MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.ToArray(),
                        MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum_mkV.ToArray(),
                        out result,
                        out SNRLocal);

                    Signal = result;

                    bool isLog = MainViewModel.Instance.ManagerAdcDac.Selected.IsLog;
                    // Levels on a logarithmic scale are rounded to two decimals before they are
                    // shown and stored.
                    Signal = (isLog) ? Math.Round(Signal, 2) : Signal;

                    // A point is recorded only once the converter reports that averaging is no
                    // longer in progress.
                    if (!MainViewModel.Instance.ManagerAdcDac.Selected.IsAveraging)
                    {
                        // Locks custom-list editing once a point is measured; Clear unlocks it.
                        IsEnableCustomListLF = false;
                        if (ButtonsStartStopMicrophone.IsAuto)
                        {
                            IsAutoSet = true;
                            ColumnMicrophone.SetHeader($"{ChartMicrophone.NameResult}, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}");
                            ResultsLabelRight = $"Уровень, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}";

                            ChartMicrophone.Add((CurrentFrequencyLF, Signal));

                            // Point n of the series goes to table row n, and rows are added as
                            // needed. Column 0 of that row is rewritten with the current frequency
                            // by whichever series writes to it.
                            int indexMic = ChartMicrophone.Count - 1;
                            if (Table.DataTable.Rows.Count < indexMic + 1)
                                Table.DataTable.Rows.Add();

                            Table.SetValueCell(0, indexMic, CurrentFrequencyLF.ToString());
                            Table.SetValueCell(1, indexMic, Signal.ToString());
                            // Zeroed after each recorded point, as StartAsync does before the
                            // first one.
                            MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                        }
                        else if (ButtonsStartStopSignal.IsAuto)
                        {
                            IsAutoSet = true;
                            ColumnSignal.SetHeader($"{ChartSignal.NameResult}, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}");
                            ChartSignal.Add((CurrentFrequencyLF, Signal));
                            ResultsLabelLeft = $"Уровень, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}";

                            int indexSignal = ChartSignal.Count - 1;
                            if (Table.DataTable.Rows.Count < indexSignal + 1)
                                Table.DataTable.Rows.Add();

                            Table.SetValueCell(0, indexSignal, CurrentFrequencyLF.ToString());
                            Table.SetValueCell(2, indexSignal, Signal.ToString());
                            MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                        }
                        else if (ButtonsStartStopNoise.IsAuto)
                        {
                            IsAutoSet = true;

                            // Noise is measured on the one spectrum just read. Every frequency in
                            // the list is evaluated in turn, moving CurrentFrequencyLF and the
                            // marker through the list and writing one noise point per frequency to
                            // column 3.
                            for (int f = 0; f < ListFrequencies.Count; f++)
                            {
                                CurrentFrequencyLF = ListFrequencies[f];

                                double resultLocal;
                                double SNRLocal_1;

                                Tools.GetSignalAndSNR(
                                    CurrentFrequencyLF,
                                    SpanLF,
                                    (double)MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution,
                                    MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.ToArray(),
                                    MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum_mkV.ToArray(),
                                    out resultLocal,
                                    out SNRLocal_1);

                                Signal = resultLocal;
                                Signal = (isLog) ? Math.Round(Signal, 2) : Signal;

                                ColumnNoise.SetHeader($"{ChartNoise.NameResult}, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}");
                                ResultsLabelLeft = $"Уровень, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}";

                                ChartNoise.Add((CurrentFrequencyLF, Signal));

                                int indexNoise = ChartNoise.Count - 1;
                                if (Table.DataTable.Rows.Count < indexNoise + 1)
                                    Table.DataTable.Rows.Add();

                                Table.SetValueCell(0, indexNoise, CurrentFrequencyLF.ToString());
                                Table.SetValueCell(3, indexNoise, Signal.ToString());
                            }
                            MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                            // A single pass completes the noise series, so false ends the run.
                            return false;
                        }

                        // Microphone and signal advance one frequency per recorded point; false
                        // from the last step ends the series.
                        if (ButtonsStartStopMicrophone.IsAuto || ButtonsStartStopSignal.IsAuto)
                        {
                            return SetNextFrequencyListLF();
                        }
                    }
                }
            }

            return true;
        }
    }
}
