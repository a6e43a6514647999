/*
 * Runs a frequency sweep of an HF generator. At each step it reads the selected ADC spectrum,
 * measures signal level and signal-to-noise ratio around a low-frequency line, and stores each
 * point both in chart series and in a shared table. Every measurement occupies three adjacent
 * table columns (frequency in MHz, signal, SNR), so CountResult and column indices stay tied by a
 * factor of three. StartAsync runs a measuring loop that StopAsync ends through IsRun and
 * waitHandler. StartAutoAsync stops that loop, prepares a new measurement's columns and series,
 * and restarts the loop in sweep mode. Imported "ppdu" XML files rebuild the same columns and
 * series through TableToCharts.
 */
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using PelriLix;
using SyvaRa;
using SyvaRa.MessageBox;
using ParnasCharts;
using ParnasData;
using ObdeTra;
using SOLBELIA.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace SOLBELIA
{
    public partial class FindPduViewModel : ObservableObject
    {
        /// <summary>
        /// Start/stop buttons whose StartAuto and StopAuto callbacks are wired to this view model's
        /// sweep methods; its IsAuto flag tells every other method whether a sweep is in progress.
        /// </summary>
        [ObservableProperty]
        private ButtonsStartStopViewModel buttonsStartStop;

        /// <summary>
        /// Wires the table, its import, warning filter and cell clicks, and the spectrum marker
        /// before any measurement can run.
        /// </summary>
        public FindPduViewModel()
        {
            ButtonsStartStop = new();
            ButtonsStartStop.StartAuto = StartAutoAsync;
            ButtonsStartStop.StopAuto = StopAutoAsync;

            Table = new();
            Table.SetSaveTableName("PDUTab");
            // Only the "ppdu" importer stays registered, and ImportData rebuilds the columns
            // before the rows arrive, so TableToCharts can run once the import ends.
            Table.ExtensionsImport.Clear();
            Table.ExtensionsImport.Add(new ExtensionImport("ppdu", ImportData));
            Table.Clear += () => { Clear(); };
            Table.EndDataImport = () => { TableToCharts(); };

            // Flags a row when any column whose header contains "С/Ш" holds a value at or above
            // Limit; with Limit 10, an SNR of 12.3 in any such column marks the row.
            FilterWarning = new(indexRow =>
            {
                foreach (ColumnTableDataViewModel column in Table.Columns)
                {
                    if (column.Header.Contains("С/Ш"))
                    {
                        double? value = Table.GetValueCellDouble(column, indexRow);
                        if (value != null)
                        {
                            double val = (double)value;
                            if (val >= Limit)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }, Table);

            // Clicking a cell in a field whose name contains "F" treats its value as MHz and tunes
            // the generator, but only outside a sweep: a cell reading 250 sets CurrentFrequencyHF
            // to 250e6.
            CellClick cellClick = new((args) => 
            {
                if(double.TryParse(args.CellValue?.ToString(), out double frq))
                {
                    if (args.FieldName.Contains("F") && !ButtonsStartStop.IsAuto)
                    {
                        CurrentFrequencyHF = frq * 1e6;
                    }
                }
            });

            Table.Filters.Add(FilterWarning);
            Table.CellClicks.Add(cellClick);

            // A single static red marker, moved by OnFrequencyLFChanged, shows the low-frequency
            // line on the spectrum.
            Marker = new("", 0);
            Marker.Color = Colors.Red;
            Marker.IsStatic = true;
            Markers = new ObservableCollection<MarkerSpectrumViewModel>() { Marker};
        }

        /// <summary>
        /// Reads an XML DataSet from the file and recreates one table column per source column,
        /// using the column name as both header and tag; returns null when parsing fails or there
        /// is no table.
        /// </summary>
        private DataTable? ImportData(FileStream fileStream)
        {
            // The stream may already have been read while picking the importer, so reading
            // restarts from the beginning.
            fileStream.Position = 0;
            DataSet dataSet = new();
            try
            {
                dataSet.ReadXml(fileStream);
            }
            catch
            {
                return null;
            }

            if (dataSet.Tables.Count == 0)
            {
                return null;
            }

            // Existing columns are cleared only after the file has parsed, so a bad file leaves
            // the current table intact.
            Table.ClearAll();

            DataTable dataTableImport = dataSet.Tables[0];

            for (int i = 0; i < dataTableImport.Columns.Count; i++)
            {
                Table.AddColumn(dataTableImport.Columns[i].ColumnName, dataTableImport.Columns[i].ColumnName).SetColor(RandomColors.GetNextColor()).SetWidth();
            }

            // Integer division by the three-columns-per-measurement layout: 7 columns give 2, and
            // the next sweep then adds measurement 3.
            CountResult = dataTableImport.Columns.Count / 3;

            return dataTableImport;
        }

        /// <summary>
        /// Shared by every instance: the generator selection dialog edits IsEnabled and IsSelected
        /// here, and GetDataAsync and DisableGenerator read IsSelected later.
        /// </summary>
        private static GeneratorInfo GeneratorHFInfo = new("Генератор ВЧ", true, true);
        private static GeneratorInfo GeneratorHFModulationInfo = new("Модуляция", true, true);
        public static ObservableCollection<GeneratorInfo> GeneratorsInfo = new()
        {
            GeneratorHFInfo,
            GeneratorHFModulationInfo
        };

        /// <summary>
        /// Restores the sweep and analysis defaults, then drops all measurements.
        /// </summary>
        public void Reset()
        {
            Limit = 10.0;
            SpanLF = 40;

            CurrentFrequencyHF = 100e6;
            StartFrequencyHF = 100e6;
            StopFrequencyHF = 500e6;
            StepFrequencyHF = 1e6;
            IsAutoStepFrequencyHF = true;

            Clear();
        }

        /// <summary>
        /// Sets CountResult back to 0 together with the table, so the next measurement again starts
        /// at column 0.
        /// </summary>
        private void Clear()
        {
            CountResult = 0;
            Results.Clear();
            Table.ClearAll();
            ChartSignal.Clear();
            ChartSNR.Clear();
        }

        /// <summary>
        /// Rebuilds chart series from the table after an import. A column whose tag contains "F"
        /// becomes the frequency source for the signal and SNR columns after it.
        /// </summary>
        private void TableToCharts()
        {
            ChartSignal.Clear();
            ChartSNR.Clear();
            Results.Clear();

            // Column 0 serves as the frequency column until a tag containing "F" is met.
            int indexFrequency = 0;

            for (int column = 0; column < Table.Columns.Count; column++)
            {
                if (Table.Columns[column].Tag.Contains("F"))
                {
                    indexFrequency = column;
                    continue;
                }

                // SNR tags such as "Сигнал 1 (С/Ш)" also contain "Сигнал", so the "С/Ш" exclusion
                // keeps them out of the signal branch.
                if (Table.Columns[column].Tag.Contains("Сигнал") && !Table.Columns[column].Tag.Contains("С/Ш"))
                {
                    Table.Columns[column].SetHeader("Сигнал");
                    ChartSignal = new(Table.Columns[column].Tag, TypeVerticalAxis.Left, Table.Columns[column].ColorBrush?.Color);
                    for (int row = 0; row < Table.DataTable.Rows.Count; row++)
                    {
                        double? frequency = Table.GetValueCellDouble(indexFrequency, row);

                        if (frequency != null)
                        {
                            // Table frequencies are in MHz and chart x values in Hz: 250 becomes
                            // 250e6, matching what GetDataAsync plots.
                            double x = (double)frequency * 1e6;
                            double? value = Table.GetValueCellDouble(column, row);

                            if (value != null)
                            {
                                double y = (double)value;
                                ChartSignal.Add(x, y);
                            }
                        }
                    }
                    // Signal series start hidden, the same as in StartAutoAsync, so only SNR
                    // curves appear at first.
                    ChartSignal.IsVisible = false;
                    Results.Add(ChartSignal);
                }
                else if (Table.Columns[column].Tag.Contains("С/Ш"))
                {
                    Table.Columns[column].SetHeader("С/Ш");
                    ChartSNR = new(Table.Columns[column].Tag, TypeVerticalAxis.Right, Table.Columns[column].ColorBrush?.Color);
                    for (int row = 0; row < Table.DataTable.Rows.Count; row++)
                    {
                        double? frequency = Table.GetValueCellDouble(indexFrequency, row);

                        if (frequency != null)
                        {
                            double x = (double)frequency * 1e6;
                            double? value = Table.GetValueCellDouble(column, row);

                            if (value != null)
                            {
                                double y = (double)value;
                                ChartSNR.Add(x, y);
                            }
                        }
                    }
                    Results.Add(ChartSNR);
                }
            }
        }

        /// <summary>
        /// Asks whether to add to or erase the existing data, lets the user pick generators and a
        /// name, then adds three columns and two series and starts the loop in sweep mode. Any
        /// cancellation restarts the loop in manual mode instead.
        /// </summary>
        public async Task StartAutoAsync()
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
            {
                return;
            }

            bool AddSignal = true;
            bool resultMessageBox = true;
            bool isContinue = false;


            // Caps the table at 10 measurements, that is 30 columns.
            if (CountResult < 10)
            {
                if (CountResult > 0)
                {
                    await MessageBoxWindow.Show(new()
                    {
                        Message = "У вас есть данные в таблице, стереть их или добавить новый сигнал?",
                        Buttons = new List<ButtonMessageBoxViewModel>()
                        {
                            new()
                            {
                                Content = "Добавить",
                                Command = () =>
                                {
                                    AddSignal = true;
                                    isContinue = true;
                                }
                            },
                            new()
                            {
                                Content = "Стереть",
                                Command = () =>
                                {
                                    AddSignal = false;
                                    isContinue = true;
                                }
                            }
                        },
                        TypeButtons = TypeButtonsMessageBox.RequestCancel,
                        TypeImage = TypeImageMessageBox.Warning
                    });

                    // isContinue stays false unless one of the two buttons ran, so cancelling the
                    // dialog ends up in the manual-mode branch.
                    resultMessageBox = isContinue;
                }

                if (resultMessageBox)
                {
                    // Modulation can only be chosen when the selected generator is a GSG384, the
                    // only type this class drives directly.
                    GeneratorHFInfo.IsEnabled = MainViewModel.Instance.ManagerGenerators.Selected != null;
                    GeneratorHFModulationInfo.IsEnabled = MainViewModel.Instance.ManagerGenerators.Selected is GSG384;
                    resultMessageBox = await MessageBoxWindow.ShowPanel(new SelectEnableGenerators() { GeneratorsInfo = GeneratorsInfo }, "Генератор", TypeButtonsMessageBox.OkCancel);
                }

                if (resultMessageBox)
                {
                    // The running manual loop must end before columns change and IsAuto turns on.
                    await StopAsync();
                    if (resultMessageBox)
                    {
                        if (AddSignal == false)
                        {
                            Clear();
                            Table.ClearAll();
                        }

                        // IsAuto must be set before StartAsync, which only then resets
                        // CurrentFrequencyHF to StartFrequencyHF.
                        ButtonsStartStop.IsAuto = true;

                        //Получаем название для сформированного измерения и проверяем его корректность
                        CountResult += 1;
                        SetNameResultView panelSetName = new();
                        string new_signal_name = "Сигнал " + CountResult.ToString();
                        foreach (ColumnTableDataViewModel column in Table.Columns)
                            panelSetName.ExistingNamesResult.Add(column.Tag);
                        panelSetName.NameResult = new_signal_name;
                        // A changed name that matches an existing tag after trimming falls back to
                        // the default "Сигнал N", with N the new CountResult.
                        if (await MessageBoxWindow.ShowPanel(panelSetName, "Название нового измерения"))
                            if (new_signal_name != panelSetName.NameResult)
                                foreach (ColumnTableDataViewModel column in Table.Columns)
                                {
                                    if (column.Tag.ToString().Trim() == panelSetName.NameResult.ToString().Trim())
                                    {
                                        await MessageBoxWindow.ShowError("Данное название уже существует");
                                        panelSetName.NameResult = new_signal_name;
                                    }
                                }
                        new_signal_name = panelSetName.NameResult.ToString().Trim();
                        
                        //Создаём объекты для отрисовки данных с заданным названием
                        ChartSignal = new(new_signal_name, TypeVerticalAxis.Left);
                        ChartSNR = new(new_signal_name + " (С/Ш)", TypeVerticalAxis.Right);
                        Results.Add(ChartSignal);
                        Results.Add(ChartSNR);
                        ChartSignal.IsVisible = false;
                        // The column order frequency, signal, SNR must match the offsets
                        // (CountResult − 1) * 3 + 0, 1, 2 used in GetDataAsync.
                        string name = "F" + CountResult.ToString() + ", МГц";
                        Table.AddColumn(name, name).SetWidth().SetColor(RandomColors.GetNextColor());
                        Table.AddColumn(ChartSignal.NameResult + ", " + MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Type.ToString(), ChartSignal.NameResult).SetWidth().SetColor(ChartSignal.SolidColorBrush.Color);
                        Table.AddColumn(ChartSNR.NameResult + ", дБ", ChartSNR.NameResult).SetWidth().SetColor(ChartSNR.SolidColorBrush.Color);

                        await StartAsync();
                    }
                }
                else
                {
                    // Cancelled at either dialog: the loop restarts without a sweep; CountResult
                    // and the table are unchanged.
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
        /// Ends the loop, switches the generator off, leaves sweep mode and restarts the loop for
        /// manual readings.
        /// </summary>
        public async Task StopAutoAsync()
        {
            await StopAsync();
            DisableGenerator();
            ButtonsStartStop.IsAuto = false;
            await StartAsync();
        }

        /// <summary>
        /// Acts only on a GSG384 whose HF output was selected; modulation is turned off only when
        /// both options were selected.
        /// </summary>
        private void DisableGenerator()
        {
            if (MainViewModel.Instance.ManagerGenerators.Selected is GSG384 generator)
            {
                if (GeneratorHFInfo.IsSelected)
                {
                    generator.Enable = false;
                    if (GeneratorHFModulationInfo.IsSelected)
                    {
                        generator.EnableModulation = false;
                    }
                }
            }
        }

        [ObservableProperty]
        private double currentFrequencyHF = 100e6;
        /// <summary>
        /// Manual tuning snaps to whole MHz and pushes the value to any selected generator: 123.4e6
        /// becomes 123e6. During a sweep the value is left as the sweep sets it.
        /// </summary>
        partial void OnCurrentFrequencyHFChanged(double value)
        {
            if (!ButtonsStartStop.IsAuto)
            {
                CurrentFrequencyHF = Math.Round(CurrentFrequencyHF / 1e6) * 1e6;
                if (MainViewModel.Instance.ManagerGenerators.Selected != null)
                    MainViewModel.Instance.ManagerGenerators.Selected.Frequency = CurrentFrequencyHF;
            }
        }

        [ObservableProperty]
        private double startFrequencyHF = 100e6;
        [ObservableProperty]
        private double stopFrequencyHF = 500e6;
        [ObservableProperty]
        private double stepFrequencyHF = 1e6;
        [ObservableProperty]
        private bool isAutoStepFrequencyHF = true;



        [ObservableProperty]
        private double spanLF = 40;
        [ObservableProperty]
        private double limit = 10.0;


        [ObservableProperty]
        private double frequencyLF = 1;
        /// <summary>
        /// Keeps the marker on the line being analysed and labels it with the frequency.
        /// </summary>
        partial void OnFrequencyLFChanged(double value)
        {
            Marker.Position = value;
            Marker.Title = value.ToString();
        }
        [ObservableProperty]
        private double startSpectrumFrequencyLF;
        [ObservableProperty]
        private double stopSpectrumFrequencyLF = 1;


        [ObservableProperty]
        private bool isRun;

        /// <summary>
        /// Set once when the loop in StartAsync exits; StopAsync waits on it so the caller resumes
        /// only after the last GetDataAsync call has finished.
        /// </summary>
        private AutoResetEvent waitHandler = new AutoResetEvent(false);

        [ObservableProperty]
        private ObservableCollection<SeriesResultsViewModel> results = new();

        [ObservableProperty]
        private ObservableCollection<MarkerSpectrumViewModel> markers = new();

        [ObservableProperty]
        private MarkerSpectrumViewModel marker;

        /// <summary>
        /// Number of measurements in the table; it selects the column triplet that GetDataAsync
        /// writes to.
        /// </summary>
        [ObservableProperty]
        private int countResult;

        [ObservableProperty]
        private SeriesResultsViewModel chartSignal = new();

        [ObservableProperty]
        private SeriesResultsViewModel chartSNR = new();

        [ObservableProperty]
        private double signal;

        [ObservableProperty]
        private double sNR;

        [ObservableProperty]
        private TableDataViewModel table = new();

        public async Task StartAsync()
        {
            // This guard keeps a second loop from running alongside the first. StopAsync clears
            // IsRun, and so does the loop itself when no ADC is selected.
            if (IsRun)
            {
                return;
            }

            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                // Zero restarts the ADC's averaging count for the new run.
                MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
            }

            IsRun = true;

            // A sweep always begins at StartFrequencyHF; manual mode keeps the current frequency.
            if (ButtonsStartStop.IsAuto)
            {
                CurrentFrequencyHF = StartFrequencyHF;
            }

            while (IsRun)
            {
                if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
                {
                    IsRun = false;
                    return;
                }

                // Only false, meaning the sweep passed its stop frequency, ends the sweep; null
                // from a failed read and true both let the loop continue.
                bool? result = await GetDataAsync();
                if (result == false)
                {
                    ButtonsStartStop.IsAuto = false;
                    StopAutoAsync();
                    DisableGenerator();
                }
            }

            // Reached only when IsRun was cleared from outside, and it releases StopAsync.
            waitHandler.Set();
        }

        /// <summary>
        /// Clearing IsRun lets the loop finish its current iteration. The wait runs on a pool
        /// thread so the UI thread is not blocked until waitHandler is set.
        /// </summary>
        public async Task StopAsync()
        {
            if (IsRun)
            {
                IsRun = false;
                await Task.Run(() =>
                {
                    waitHandler.WaitOne();
                });
            }
        }

        private FilterDataTable FilterWarning;
        [ObservableProperty]
        private bool filterWarningIsEnabled;
        /// <summary>
        /// Changing the flag re-applies the filter at once through Table.Update.
        /// </summary>
        partial void OnFilterWarningIsEnabledChanged(bool value)
        {
            FilterWarning.IsEnabled = FilterWarningIsEnabled;
            Table.Update();
        }

        /// <summary>
        /// Takes one spectrum reading and computes Signal and SNR. In sweep mode it also stores the
        /// point, writes the table row and steps the frequency. Returns null on a failed read,
        /// false once the next frequency exceeds StopFrequencyHF, and true otherwise.
        /// </summary>
        public async Task<bool?> GetDataAsync()
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                // Default analysis frequency, replaced by the generator's modulation frequency
                // when a GSG384 with HF output is selected.
                FrequencyLF = 2025;
                if (MainViewModel.Instance.ManagerGenerators.Selected is GSG384 generator && GeneratorHFInfo.IsSelected)
                {
                    if (ButtonsStartStop.IsAuto)
                    {
                        generator.Frequency = CurrentFrequencyHF;
                        generator.Enable = true;
                        if (GeneratorHFModulationInfo.IsSelected)
                        {
                            generator.EnableModulation = true;
                        }

                        // Waits the generator's configured delay before reading.
                        if (generator.IsEnableDelay)
                        {
                            await Task.Delay((int)generator.Delay);
                        }
                    }
                    FrequencyLF = generator.FrequencyModulation;
                }

                // The analysis window is centred on FrequencyLF: with 2025 and SpanLF 40 it runs
                // from 2005 to 2045.
                StartSpectrumFrequencyLF = FrequencyLF - SpanLF / 2.0;
                StopSpectrumFrequencyLF = FrequencyLF + SpanLF / 2.0;

                if(!await MainViewModel.Instance.ManagerAdcDac.Selected.ReadDataAsync())
                {
                    return null;
                }

                if (MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.Count > 0)
                {
                    Tools.GetSignalAndSNR(FrequencyLF,
                                         SpanLF,
                                         MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution.Value,
                                         MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.ToArray(),
                                         MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum_mkV.ToArray(),
                                         out double signal,
                                         out double snr);

                    Signal = signal;
                    SNR = snr;

                    bool isLog = MainViewModel.Instance.ManagerAdcDac.Selected.IsLog;


                    // Signal is rounded to two decimals only in log mode, while SNR is always
                    // rounded.
                    Signal = isLog ? Math.Round(Signal, 2) : Signal;

                    SNR = Math.Round(SNR, 2);

                    // A point is stored only when the ADC is not averaging, and its count is reset
                    // for the next frequency.
                    if (ButtonsStartStop.IsAuto && !MainViewModel.Instance.ManagerAdcDac.Selected.IsAveraging)
                    {
                        MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;

                        ChartSignal.Add((CurrentFrequencyHF, Signal));
                        ChartSNR.Add((CurrentFrequencyHF, SNR));

                        // The table row index equals the point index in this series, so a row is
                        // added only when this measurement runs longer than the earlier ones.
                        if (Table.DataTable.Rows.Count < ChartSignal.Count)
                        {
                            Table.DataTable.Rows.Add();
                        }

                        // For measurement 2, columns 3, 4 and 5 get the frequency in MHz, the
                        // signal and the SNR.
                        Table.SetValueCell((CountResult - 1) * 3, ChartSignal.Count - 1, (CurrentFrequencyHF / 1e6).ToString());
                        Table.SetValueCell((CountResult - 1) * 3 + 1, ChartSignal.Count - 1, Signal.ToString());
                        Table.SetValueCell((CountResult - 1) * 3 + 2, ChartSignal.Count - 1, SNR.ToString());

                        // GetStepPDU replaces the step for the current frequency before the
                        // increment.
                        if (IsAutoStepFrequencyHF)
                        {
                            StepFrequencyHF = ToolsMethodLF.GetStepPDU(CurrentFrequencyHF);
                        }

                        CurrentFrequencyHF += StepFrequencyHF;

                        // With start 100e6, stop 500e6 and step 1e6, the step after recording 500
                        // MHz gives 501e6, which ends the sweep after 401 points.
                        if (CurrentFrequencyHF > StopFrequencyHF)
                        {
                            return false;
                        }
                    }
                }
            }
            // Reached with no ADC selected, with an empty spectrum, in manual mode, or while
            // averaging.
            return true;
        }
    }
}
