/*
 * Measures signal level and signal-to-noise ratio at each frequency of a chosen list. For each
 * frequency it tunes the selected audio generator, reads a spectrum from the selected ADC, and
 * records the result both in a signal/SNR chart pair and in a table with three columns per
 * measurement (frequency, signal, SNR). StartAutoAsync prepares a new measurement through dialogs
 * and new columns, then StartAsync calls GetDataAsync in a loop until IsRun is cleared. StopAsync
 * clears IsRun and waits on waitHandler, which StartAsync sets when its loop ends. Outside a
 * sweep, StartAsync also runs with IsAuto off, following the generator's frequency without
 * recording. Imported XML tables are turned back into chart series by TableToCharts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.Input;
using SyvaRa;
using SyvaRa.MessageBox;
using ParnasCharts;
using ParnasData;
using SOLBELIA.ViewModels;
using System.Data;
using PelriLix;

namespace SOLBELIA;

public partial class FindAepViewModel : ObservableObject
{
    /// <summary>
    /// Signalled by StartAsync once its loop exits. StopAsync blocks on it on a worker thread, so
    /// it does not return until the running loop has finished its current GetDataAsync pass.
    /// </summary>
    AutoResetEvent waitHandler = new AutoResetEvent(false);

    [ObservableProperty] ButtonsStartStopViewModel buttonsStartStop;

    /// <summary>
    /// Static, so the generator choice made in the dialog is shared by every instance. IsSelected
    /// decides whether GetDataAsync drives the generator and whether DisableGenerator switches it
    /// off.
    /// </summary>
    static GeneratorInfo GeneratorLFInfo = new GeneratorInfo("Генератор НЧ", true, true); // Настройки генератора для измерений

    /// <summary>
    /// Width in Hz of the spectrum window around the current frequency. GetDataAsync centres it, so
    /// 40 at 100 Hz gives 80 to 120 Hz.
    /// </summary>
    [ObservableProperty] double _spanLF = 40; // полоса захвата частот НЧ
    [ObservableProperty] double _limit = 10;
    [ObservableProperty] double _startSpectrumFrequencyLF; // начальная частота НЧ
    [ObservableProperty] double _stopSpectrumFrequencyLF = 1; // конечная частота НЧ
    [ObservableProperty] double _currentFrequencyLF = 100; // текущая частота НЧ

    [ObservableProperty] List<TypeListFreqsLF> _typeListFrequenciesList = new() { TypeListFreqsLF.FSB, TypeListFreqsLF.FSTEK, TypeListFreqsLF._1_1_Octave,
        TypeListFreqsLF._1_3_Octave, TypeListFreqsLF._1_6_Octave, TypeListFreqsLF._1_12_Octave, TypeListFreqsLF._1_24_Octave, TypeListFreqsLF.Custom }; //Тип измерений
    [ObservableProperty] TypeListFreqsLF _typeListFrequencies; // Выбранный тип измерений
    [ObservableProperty] List<double> _listFrequencies = new List<double>(); // Лист частот
    [ObservableProperty] List<double> _customListFrequencies = new List<double>(); // Информация о частотах пользователя
    [ObservableProperty] bool _isCustomListLF;
    /// <summary>
    /// Position of CurrentFrequencyLF in ListFrequencies during a sweep. StartAsync resets it to 0,
    /// and so does SetNextFrequencyListLF when the list is exhausted.
    /// </summary>
    [ObservableProperty] int _indexListLF; //Индекс листа
    [ObservableProperty] Action<List<double>> saveListLF; // Сохранение частот пользователя
    [ObservableProperty] Func<List<double>> loadListLF; // Загрузка частот пользователя

    [ObservableProperty] bool isRun;

    [ObservableProperty] ObservableCollection<SeriesResultsViewModel> results = new();
    /// <summary>
    /// Number of recorded or imported measurements. Measurement n owns table columns 3(n-1) to
    /// 3(n-1)+2.
    /// </summary>
    [ObservableProperty] int countResult = 0;

    /// <summary>
    /// The series the running sweep appends to. Each new measurement replaces it with a new
    /// instance, while earlier instances stay in Results.
    /// </summary>
    [ObservableProperty] SeriesResultsViewModel chartSignal = new();
    [ObservableProperty] SeriesResultsViewModel chartSNR = new();

    [ObservableProperty] TableDataViewModel table = new TableDataViewModel();

    [ObservableProperty] double signal = default; // Слушается сигнал
    [ObservableProperty] double sNR = default; // Слушается шум

    [ObservableProperty] ObservableCollection<MarkerSpectrumViewModel> markers = new ObservableCollection<MarkerSpectrumViewModel>();
    [ObservableProperty] MarkerSpectrumViewModel marker;

    public FindAepViewModel()
    {
        TypeListFrequenciesList = new List<TypeListFreqsLF>()
        {
            TypeListFreqsLF.FSB,
            TypeListFreqsLF.FSTEK, // Список категорий
            TypeListFreqsLF._1_1_Octave,
            TypeListFreqsLF._1_3_Octave,
            TypeListFreqsLF._1_6_Octave,
            TypeListFreqsLF._1_12_Octave,
            TypeListFreqsLF._1_24_Octave,
            TypeListFreqsLF.Custom
        };
        TypeListFrequencies = TypeListFrequenciesList[0];

        // The start/stop buttons call back into StartAutoAsync and StopAutoAsync, which begin and
        // end a recorded sweep.
        ButtonsStartStop = new ButtonsStartStopViewModel();
        ButtonsStartStop.StartAuto = StartAutoAsync;
        ButtonsStartStop.StopAuto = StopAutoAsync;

        ListFrequencies = TypeListFrequencies.Data;


        Table= new TableDataViewModel();
        Table.DataTable.TableName = "AEPTab";
        Table.ExtensionsImport.Clear();
        // Files with the aep extension are read by ImportData. The clear action and end-of-import
        // callback keep the charts and CountResult in step with the table contents.
        Table.ExtensionsImport.Add(new ExtensionImport("aep", ImportData));
        Table.Clear += () => Clear();
        Table.EndDataImport = () => TableToCharts();

        // A single static red marker that OnCurrentFrequencyLFChanged moves to the current
        // frequency.
        Marker = new MarkerSpectrumViewModel("", 0);
        Marker.Color = Colors.Red;
        Marker.IsStatic = true;
        Markers = new ObservableCollection<MarkerSpectrumViewModel>() { Marker };
    }

    partial void OnCurrentFrequencyLFChanged(double value)
    {
        Marker.Position = value;
        Marker.Title = value.ToString();
    }

    /// <summary>
    /// The custom category makes ListFrequencies the same list instance as CustomListFrequencies.
    /// Other categories use the category's built-in Data.
    /// </summary>
    partial void OnTypeListFrequenciesChanged(TypeListFreqsLF oldValue, TypeListFreqsLF newValue)
    {
        if (newValue != oldValue)
        {
            if (newValue.Type == TypeListFreqsLF.Types.Custom)
            {
                IsCustomListLF = true;
                ListFrequencies = CustomListFrequencies;
                return;
            }
            IsCustomListLF = false;
            ListFrequencies = newValue.Data;
        }
    }

    /// <summary>
    /// Runs when a save delegate is assigned and immediately passes it the custom list, unless that
    /// list is empty.
    /// </summary>
    partial void OnSaveListLFChanged(Action<List<double>> value)
    {
        if (CustomListFrequencies.Count > 0)
            SaveListLF?.Invoke(CustomListFrequencies);
    }

    /// <summary>
    /// Assigning a loader immediately replaces CustomListFrequencies with its result. Assigning
    /// null leaves the list unchanged.
    /// </summary>
    partial void OnLoadListLFChanged(Func<List<double>> value)
    {
        if (value == null)
            return;
        CustomListFrequencies = value();
    }

    /// <summary>
    /// Rewinds the stream and parses it as an XML DataSet, returning null if parsing fails or no
    /// table is found. The existing columns are rebuilt from the first table's column names, each
    /// used as both header and tag. CountResult is derived assuming three columns per measurement.
    /// </summary>
    DataTable ImportData(FileStream fileStream)
    {
        fileStream.Position = 0;

        DataSet dataset = new DataSet();
        try { dataset.ReadXml(fileStream); }
        catch { return null; }

        if (dataset.Tables.Count == 0)
            return null;

        Table.ClearAll();

        DataTable dt = dataset.Tables[0];
        for (int i = 0; i < dt.Columns.Count; i++)
        {
            Table.AddColumn(dt.Columns[i].ColumnName, dt.Columns[i].ColumnName).SetColor(RandomColors.GetNextColor()).SetWidth(GridLength.Auto);
        }

        // Integer division: 7 columns give 2 measurements.
        CountResult = dt.Columns.Count / 3; //Количество результатов по числу столбцов таблицы (по 3 столбца на результат)

        return dt;
    }
    public void Reset()
    {
        Limit = 10;
        SpanLF = 40;
        TypeListFrequencies = TypeListFrequenciesList[0];
        Clear();
    }
    void Clear()
    {
        Table.ClearAll();

        CountResult = 0;
        Results.Clear();

        ChartSignal.Clear();
        ChartSNR.Clear();
    }
    /// <summary>
    /// Rebuilds Results from the table after an import. Columns are scanned left to right and their
    /// tags are checked in this order: containing F marks the frequency column used by the columns
    /// after it; containing Сигнал but not С/Ш gives a hidden primary-axis series; containing С/Ш
    /// gives a secondary-axis series. Rows whose frequency or value cell does not yield a double
    /// are skipped.
    /// </summary>
    void TableToCharts()
    {
        ChartSignal.Clear();
        ChartSNR.Clear();
        Results.Clear();
        int index = 0;
        for (int column_index = 0; column_index < Table.Columns.Count; column_index++)
        {
            if (Table.Columns[column_index].Tag.Contains("F"))
            {
                index = column_index;
            }
            else  if (Table.Columns[column_index].Tag.Contains("Сигнал") && !Table.Columns[column_index].Tag.Contains("С/Ш"))
            {
                // Only the header is shortened; the tag keeps the full name that later matching
                // relies on.
                Table.Columns[column_index].SetHeader("Сигнал");
                ChartSignal = new SeriesResultsViewModel(Table.Columns[column_index].Tag, TypeVerticalAxis.Primary, Table.Columns[column_index].ColorBrush?.Color);
                for (int index_value = 0; index_value < Table.DataTable.Rows.Count; index_value++)
                {
                    double frequency;
                    if (Table.GetValueCellDouble(index, index_value) is double freq_buf)
                    {
                        frequency = freq_buf;
                        if (Table.GetValueCellDouble(column_index, index_value) is double col_buf)
                        {
                            ChartSignal.Add(frequency, col_buf);
                        }
                    }
                }
                // Signal series start hidden, as new measurements in StartAutoAsync do.
                ChartSignal.IsVisible = false;
                Results.Add(ChartSignal);
            }
            else  if (Table.Columns[column_index].Tag.Contains("С/Ш"))
                {
                    Table.Columns[column_index].SetHeader("С/Ш");
                    ChartSNR = new SeriesResultsViewModel(Table.Columns[column_index].Tag, TypeVerticalAxis.Secondary, Table.Columns[column_index].ColorBrush?.Color);
                    for (int index_value = 0; index_value < Table.DataTable.Rows.Count; index_value++)
                    {
                        double frequency;
                        if (Table.GetValueCell(index, index_value) is double freq_buf)
                        {
                            frequency = freq_buf;
                            if (Table.GetValueCell(column_index, index_value) is double col_buf)
                            {
                                ChartSNR.Add(frequency, col_buf);
                            }
                        }
                    }
                    Results.Add(ChartSNR);
                }
        }
    }

    /// <summary>
    /// Shows an editable copy of the custom list. Only on OK is CustomListFrequencies refilled in
    /// place and handed to SaveListLF. If the custom category is active, ListFrequencies is
    /// replaced by a fresh copy, a new instance so the property change is raised.
    /// </summary>
    [CommunityToolkit.Mvvm.Input.RelayCommand]
    async Task OpenCustomListLF()
    {
        var panel = new FrequencyList() { ShowUnits = false, SelectedIndexUnit = 0, Width = 300, Height = 400};
        panel.ListFrequencies = new ObservableCollection<double>();
        foreach (var item in CustomListFrequencies)
            panel.ListFrequencies.Add(item);


        var ResultButton = await MessageBoxWindow.ShowPanel(panel, "Список частот", TypeButtonsMessageBox.OK_Cancel);
        if (ResultButton)
        {
            CustomListFrequencies.Clear();
            foreach (var item in panel.ListFrequencies)
                CustomListFrequencies.Add(item);

            if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
            {
                ListFrequencies = new List<double>();
                foreach (var item in CustomListFrequencies)
                    ListFrequencies.Add(item);
            }

            SaveListLF?.Invoke(CustomListFrequencies);
        }
    }

    /// <summary>
    /// Starts a recorded sweep and does nothing if no ADC is selected. With 10 measurements already
    /// present it shows an error and starts the live loop instead. Otherwise the user chooses to
    /// add or erase, confirms the generator and names the measurement. Then the running loop is
    /// stopped, three columns and a new series pair are created, and StartAsync resumes in auto
    /// mode. Cancelling either of the first two dialogs falls back to the live loop.
    /// </summary>
    public async Task StartAutoAsync()
    {
        // Defaults to adding, so when the table is empty no question is asked and existing columns
        // are kept.
        bool isNewSignal = true;
        bool isContinue = true;

        bool isStop = false;

        if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
            return;

        if (CountResult < 10)
        {
            if (CountResult > 0)
            {
                var buttonsMess = new List<ButtonMessageBoxViewModel>()
                {
                    new ButtonMessageBoxViewModel()
                    {
                        Content="Добавить",
                        Command=()=>{ isNewSignal = true; isStop = true; }
                    },
                    new ButtonMessageBoxViewModel()
                    {
                        Content="Стереть",
                        Command=()=>{ isNewSignal = false; isStop = true; }
                    },
                };
                var messageBoxSettings = new MessageBoxSettings()
                {
                    Message = "У вас есть данные в таблице, стереть их или добавить новый сигнал?",
                    Buttons = buttonsMess,
                    TypeButtons = TypeButtonsMessageBox.RequestAfterMeasurement,
                    TypeImage = TypeImageMessageBox.Question
                };
                _ = await MessageBoxWindow.Show(messageBoxSettings);
                // isStop is set only by the two buttons, so closing the box any other way cancels
                // the start.
                isContinue = isStop;
            }



            if (isContinue)
            {
                {
                    // The generator entry can be enabled only when an audio generator is selected.
                    GeneratorLFInfo.IsEnabled = MainViewModel.Instance.ManagerAudio.SelectedGenerator != null;

                    var panel = new SelectEnableGenerators() { GeneratorsInfo = new ObservableCollection<GeneratorInfo>() { GeneratorLFInfo } };
                    isContinue = await MessageBoxWindow.ShowPanel(panel, "Генератор", TypeButtonsMessageBox.OK_Cancel);
                }
            }
            if (isContinue)
            {
                // Any running loop is stopped and waited for before the table and counters change;
                // StopAsync also switches the generator off.
                await StopAsync();

                if (!isNewSignal)
                {
                    Clear();
                    Table.ClearAll();
                }

                ButtonsStartStop.IsAuto = true;

                
                // After Clear the count is 0, so an erased table restarts at Сигнал 1 with columns
                // 0 to 2.
                int count;
                count = CountResult;
                CountResult = count + 1;

                SetNameResultView panelSetName = new SetNameResultView();
                string new_signal_name = "Сигнал " + CountResult, buf = new_signal_name;

                foreach (var column in Table.Columns)
                {
                    panelSetName.ExistingNamesResult.Add(column.Tag);
                }
                panelSetName.NameResult = new_signal_name;


                // A changed name is compared, trimmed, with every existing column tag. On a match
                // the error is shown and the default name is restored. The default name itself is
                // not compared.
                if (await MessageBoxWindow.ShowPanel(panelSetName, "Название нового измерения", TypeButtonsMessageBox.OK) && new_signal_name != panelSetName.NameResult)
                {
                    foreach (var column in Table.Columns)
                    {
                        if (column.Tag.ToString().Trim() == panelSetName.NameResult.ToString().Trim())
                        {
                            await MessageBoxWindow.ShowError("Данное название уже существует");
                            panelSetName.NameResult = new_signal_name;
                        }
                    }
                }
                new_signal_name = panelSetName.NameResult.ToString().Trim();

                // These series names become the column tags that TableToCharts later matches on.
                ChartSignal = new SeriesResultsViewModel(new_signal_name, TypeVerticalAxis.Primary);
                ChartSNR = new SeriesResultsViewModel(new_signal_name + " (С/Ш)", TypeVerticalAxis.Secondary);
                
                Results.Add(ChartSignal); 
                Results.Add(ChartSNR);

                ChartSignal.IsVisible = false;

                // Columns are added in the frequency, signal, SNR order that GetDataAsync's 3(n-1)
                // offsets expect. For the second measurement the frequency column is tagged "F2,
                // Гц".
                count = CountResult; buf = "F" + count + ", Гц";
                Table.AddColumn(buf, buf).SetWidth(GridLength.Auto).SetColor(RandomColors.GetNextColor());
                Table.AddColumn(ChartSignal.NameResult + ", " + MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Type, ChartSignal.NameResult).SetWidth(GridLength.Auto).SetColor(ChartSignal.SolidColorBrush.Color);
                Table.AddColumn(ChartSNR.NameResult + ", дБ", ChartSNR.NameResult).SetWidth(GridLength.Auto).SetColor(ChartSNR.SolidColorBrush.Color);
                await StartAsync();
            }
            else
            {
                // Live mode: StartAsync runs without recording points.
                ButtonsStartStop.IsAuto = false;
                StartAsync();
            }
        }
        else
        {
            await MessageBoxWindow.ShowError("Превышен лимит сигналов!");
            ButtonsStartStop.IsAuto = false;
            StartAsync();
        }
    }
    /// <summary>
    /// Ends a sweep, switches the generator off if it was chosen, then restarts the loop in live
    /// mode.
    /// </summary>
    public async Task StopAutoAsync()
    {
        await StopAsync();
        DisableGenerator();

        ButtonsStartStop.IsAuto = false;
        await StartAsync();
    }
    void DisableGenerator()
    {
        if (MainViewModel.Instance.ManagerAudio.SelectedGenerator != null)
        {
            if (GeneratorLFInfo.IsSelected)
            {
                MainViewModel.Instance.ManagerAudio.SelectedGenerator.Enable = false;
            }
        }
    }

    /// <summary>
    /// Does nothing if the loop is already running. It resets averaging and the list position,
    /// tunes to the first frequency if the list is non-empty, then calls GetDataAsync until IsRun
    /// is cleared or the ADC selection disappears. A false result means the list is exhausted: auto
    /// mode ends, and StopAutoAsync clears IsRun so this loop exits, then restarts it in live mode.
    /// A null result, a failed read, keeps looping.
    /// </summary>
    public async Task StartAsync()
    {
        if (!IsRun)
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
                MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;

            IsRun = true;
            IndexListLF = 0;


            if (IndexListLF < ListFrequencies.Count)
                CurrentFrequencyLF = ListFrequencies[IndexListLF];

            while (IsRun)
            {
                if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
                {
                    IsRun = false;
                    return;
                }

                var isUpdate = await GetDataAsync();
                if (isUpdate == false)
                {
                    ButtonsStartStop.IsAuto = false;
                                DisableGenerator();
                    StopAutoAsync();
                }
            }

            // Releases StopAsync, which waits on this signal.
            waitHandler.Set();
        }
    }
    /// <summary>
    /// Clears IsRun and waits, off the UI thread, until the loop signals waitHandler, then turns
    /// the generator and its playback off. If nothing is running, it returns at once and leaves the
    /// generator as it is.
    /// </summary>
    public async Task StopAsync()
    {
        if (IsRun)
        {
            IsRun = false;
            await Task.Run(() => waitHandler.WaitOne());

            if (MainViewModel.Instance.ManagerAudio.SelectedGenerator != null)
            {
                MainViewModel.Instance.ManagerAudio.SelectedGenerator.Enable = false;
                MainViewModel.Instance.ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
            }
        }
    }
    /// <summary>
    /// Advances to the next list frequency and returns true. Past the end it resets the index to 0
    /// and returns false, leaving CurrentFrequencyLF at the last frequency. With a 3-item list, the
    /// call made after measuring the third item returns false.
    /// </summary>
    public bool SetNextFrequencyListLF()
    {
        IndexListLF++;
        if (IndexListLF < ListFrequencies.Count)
        {
            CurrentFrequencyLF = ListFrequencies[IndexListLF];
            return true;
        }

        IndexListLF = 0;

        return false;
    }
    /// <summary>
    /// One measurement pass. In auto mode with the LF generator selected, it tunes and enables the
    /// generator at CurrentFrequencyLF; in live mode it follows the generator's frequency instead.
    /// It then reads the ADC, returning null on failure, and computes signal and SNR if a spectrum
    /// is present. Points are recorded and the frequency advanced only in auto mode while the
    /// device is not averaging. Otherwise the pass returns true.
    /// </summary>
    public async Task<bool?> GetDataAsync()
    {
        if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
        {
            if (MainViewModel.Instance.ManagerAudio.SelectedGenerator != null)
            {
                if (ButtonsStartStop.IsAuto)
                {
                    if (GeneratorLFInfo.IsSelected)
                    {
                        MainViewModel.Instance.ManagerAudio.SelectedGenerator.Frequency = CurrentFrequencyLF;
                        MainViewModel.Instance.ManagerAudio.SelectedGenerator.Enable = true;
                    }
                }
                else
                {
                    CurrentFrequencyLF = MainViewModel.Instance.ManagerAudio.SelectedGenerator.Frequency;
                }
            }

            StartSpectrumFrequencyLF = (CurrentFrequencyLF - SpanLF / 2);
            StopSpectrumFrequencyLF = (CurrentFrequencyLF + SpanLF / 2);

            if (await MainViewModel.Instance.ManagerAdcDac.Selected.ReadDataAsync() == false)
                return null;

            if (MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.Count > 0)
            {
                Tools.GetSignalAndSNR(CurrentFrequencyLF, SpanLF, MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution.Value, MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.ToArray(), MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum_mkV.ToArray(), out double signal, out double SNR);

                this.Signal = signal;
                this.SNR = SNR;

                bool isLog = MainViewModel.Instance.ManagerAdcDac.Selected.IsLog;
                // Signal is rounded to two decimals only in log mode; SNR is always rounded.
                this.Signal = isLog == true ? Math.Round(this.Signal, 2) : this.Signal;
                this.SNR = Math.Round(this.SNR, 2);


                if (ButtonsStartStop.IsAuto && !(MainViewModel.Instance.ManagerAdcDac.Selected.IsAveraging))
                {
                    ChartSignal.Add(new(CurrentFrequencyLF, Signal));
                    ChartSNR.Add(new(CurrentFrequencyLF, SNR));

                    // A row is added only when this measurement has more points than the table has
                    // rows, so measurements share rows by point index.
                    if (Table.DataTable.Rows.Count < ChartSignal.Count)
                        Table.DataTable.Rows.Add();

                    // Example: the fifth point of the third measurement goes to columns 6, 7 and 8
                    // of row 4.
                    Table.SetValueCell((CountResult - 1) * 3, ChartSignal.Count - 1, CurrentFrequencyLF.ToString());
                    Table.SetValueCell((CountResult - 1) * 3 + 1, ChartSignal.Count - 1, Signal.ToString());
                    Table.SetValueCell((CountResult - 1) * 3 + 2, ChartSignal.Count - 1, SNR.ToString());

                    // Resets the averaging count so the next point starts its own averaging.
                    MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                }

                if (ButtonsStartStop.IsAuto && !(MainViewModel.Instance.ManagerAdcDac.Selected.IsAveraging))
                {
                    return SetNextFrequencyListLF();
                }
            }
        }
        return true;
    }
}
