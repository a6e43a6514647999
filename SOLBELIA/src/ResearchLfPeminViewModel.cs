/*
 * Measures low-frequency levels from the selected ADC/DAC device and stores them as two chart
 * series and a three-column table. StartAsync runs a loop that calls GetDataAsync until IsRun is
 * cleared. StopAsync clears that flag and then waits on a shared AutoResetEvent, which the loop
 * sets when it exits. The signal pass moves the device output through ListFrequencies, storing one
 * point per finished reading. The noise pass samples a single spectrum at every listed frequency
 * and then ends. Outside both passes the loop keeps reading and moves the marker and spectrum
 * window to the device's output frequency.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolriTra;
using SyvaRa;
using SyvaRa.MessageBox;
using ParnasCharts;
using ParnasData;
using SOLBELIA.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObdeTra.Virtual;

namespace SOLBELIA;

public partial class ResearchLfPeminViewModel : ObservableObject
{
    /// <summary>
    /// Start/stop pair for the signal pass. Its start and stop callbacks are wired in the
    /// constructor, and its IsAuto flag marks a running signal pass.
    /// </summary>
    [ObservableProperty]
    private ButtonsStartStopViewModel _buttonsStartStopSignal;
    [ObservableProperty]
    private ButtonsStartStopViewModel _buttonsStartStopNoise;
    #region List Frequencies
    /// <summary>
    /// The constructor assigns these same two entries again and selects the first one.
    /// </summary>
    [ObservableProperty]
    private List<TypeListFreqsLF> _typeListFrequenciesList = [TypeListFreqsLF.PeminLf, TypeListFreqsLF.Custom];
    [ObservableProperty]
    private TypeListFreqsLF _typeListFrequencies;
    /// <summary>
    /// Frequencies that both passes iterate. For the custom type this is the CustomListFrequencies
    /// instance itself, not a copy, so editing one changes the other.
    /// </summary>
    [ObservableProperty]
    private List<double> _listFrequencies = [];
    [ObservableProperty]
    private List<double> _customListFrequencies = [];
    [ObservableProperty]
    private bool _isCustomListLF;
    /// <summary>
    /// Guards the list type. With no measured points the new type is accepted at once. With points
    /// present the user must agree to clear them, or the previously accepted type is put back.
    /// </summary>
    async partial void OnTypeListFrequenciesChanged(TypeListFreqsLF oldValue, TypeListFreqsLF newValue)
    {
        if (!ReferenceEquals(newValue, oldValue))
        {
            // Results counts as empty only if every series in it has zero points.
            bool isEmpty = true;
            foreach (var item in Results)
            {
                if (item.Count > 0)
                {
                    isEmpty = false;
                    break;
                }
            }
            if (isEmpty)
            {
                // Remembers the accepted type so that a later refusal can restore it.
                oldValueListLF = newValue;
                IsCustomListLF = false;
                if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
                {
                    IsCustomListLF = true;
                    ListFrequencies = CustomListFrequencies;
                }
                else
                {
                    IsCustomListLF = false;
                    ListFrequencies = TypeListFrequencies.Data;
                }
            }
            else if (!ReferenceEquals(oldValueListLF, newValue))
            {
                // Each branch sets IsCustomListLF and ListFrequencies from the chosen type.
                // Reverting the property in the refusal branch runs this handler again with
                // newValue equal to oldValueListLF, and this check makes that second run do
                // nothing.
                bool resultClear = false;
                // resultClear stays false unless the clear button's command runs, so any other
                // outcome keeps the data.
                await MessageBoxWindow.Show(new MessageBoxSettings
                {
                    Message = "У вас есть данные измерений. Для смены списка частот необходимо их очистить",
                    Buttons = [
                        new ButtonMessageBoxViewModel
                        {
                            Content = "Очистить",
                            Command = () =>
                            {
                                resultClear = true;
                            }
                        },
                        new ButtonMessageBoxViewModel
                        {
                            Content = "Отмена",
                            Command = () =>
                            {
                                resultClear = false;
                            }
                        }
                    ],
                    TypeButtons = TypeButtonsMessageBox.OkCancel,
                    TypeImage = TypeImageMessageBox.Warning,
                });
                if (resultClear)
                {
                    // The list is switched before Clear, which then wipes every series and table
                    // column.
                    oldValueListLF = newValue;
                    if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
                    {
                        IsCustomListLF = true;
                        ListFrequencies = CustomListFrequencies;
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
                    // Refusal: the last accepted type is restored together with its list.
                    if (oldValueListLF != null)
                    {
                        TypeListFrequencies = oldValueListLF;
                        if (TypeListFrequencies.Type == TypeListFreqsLF.Types.Custom)
                        {
                            IsCustomListLF = true;
                            ListFrequencies = CustomListFrequencies;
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
    /// <summary>
    /// Last type the user accepted, set first by the constructor. A refused change reverts to it.
    /// </summary>
    private TypeListFreqsLF oldValueListLF;
    /// <summary>
    /// True while list frequencies drive CurrentFrequencyLF. While false, each reading copies the
    /// device's output frequency instead.
    /// </summary>
    [ObservableProperty]
    private bool _isAutoSet;
    [ObservableProperty]
    private bool _isRun;
    /// <summary>
    /// Each start sequence clears the other pass's flag so that only one pass starts at a time. The
    /// flag is set back when the sequence ends.
    /// </summary>
    [ObservableProperty]
    private bool _isEnableChangingStatusSignal = true;
    [ObservableProperty]
    private bool _isEnableChangingStatusNoise = true;
    /// <summary>
    /// Cleared once a measured point is stored. Clear sets it again.
    /// </summary>
    [ObservableProperty]
    private bool _isEnableCustomListLF = true;
    /// <summary>
    /// Frequency at which the spectrum is read. The marker and the spectrum window follow it.
    /// </summary>
    [ObservableProperty]
    private double _currentFrequencyLF = 100;
    partial void OnCurrentFrequencyLFChanged(double value)
    {
    }
    [ObservableProperty]
    private List<double> _customListLF = [];
    /// <summary>
    /// Position in ListFrequencies during the signal pass. It goes back to 0 when the loop starts
    /// and after the last frequency.
    /// </summary>
    [ObservableProperty]
    private int _indexListLF;

    [RelayCommand]
    async Task OpenEditCustomListFrequencies()
    {
        if (IsCustomListLF)
        {
            var selectionListFrequencies = new SelectionListFrequenciesView
            {
                MinHeight = 450,
            };
            // The editor gets a copy. CustomListFrequencies is emptied and refilled only on
            // OK.
            selectionListFrequencies.ListFrequenciesLF.Clear();
            foreach (var item in CustomListFrequencies)
            {
                selectionListFrequencies.ListFrequenciesLF.Add(item);
            }
            var resultMessageBox = await MessageBoxWindow.ShowPanel(
                selectionListFrequencies,
                "Список частот");
            // On OK the list is refilled in place, so the ListFrequencies reference stays the same
            // instance.
            if (resultMessageBox)
            {
                CustomListFrequencies.Clear();
                foreach (double item in selectionListFrequencies.ListFrequenciesLF)
                {
                    CustomListFrequencies.Add(item);
                }
                ListFrequencies = CustomListFrequencies;
            }
        }
    }
    #endregion List Frequencies

    public ResearchLfPeminViewModel()
    {
        // The field is static, so each new instance replaces the event for all instances with a
        // fresh unsignalled one.
        waitHandler = new(false);

        // Both pairs route their start and stop through the async methods below.
        ButtonsStartStopSignal = new ButtonsStartStopViewModel
        {
            TextStart = "Старт сигнал",
            StartAuto = StartSignalAsync,
            StopAuto = StopSignalAsync
        };
        ButtonsStartStopNoise = new ButtonsStartStopViewModel
        {
            TextStart = "Старт шум",
            StartAuto = StartNoiseAsync,
            StopAuto = StopNoiseAsync
        };
        if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
        {
            lastTypeUnits = MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure;
        }
        TypeListFrequenciesList = [TypeListFreqsLF.PeminLf, TypeListFreqsLF.Custom];
        // This assignment runs the change handler while Results is still the empty initial
        // collection, so the type is accepted without a prompt.
        TypeListFrequencies = TypeListFrequenciesList[0];
        ListFrequencies = TypeListFrequencies.Data;
        oldValueListLF = TypeListFrequencies;
        // Results is replaced with a collection holding the signal series, then the noise series.
        Results = [];
        ChartSignal = new SeriesResultsViewModel("Uс+ш", TypeVerticalAxis.Left, Colors.SteelBlue);
        ChartNoise = new SeriesResultsViewModel("Uш", TypeVerticalAxis.Left, Colors.Green);
        Results.Add(ChartSignal);
        Results.Add(ChartNoise);
        Table = new TableDataViewModel();
        Table.DataTable.TableName = "AEPTab";
        Table.AddExportXml("siaep");
        Table.AddImportXml("siaep");
        // The columns are added in the order F, S1, S2, which gives them cell indices 0, 1 and 2
        // as read by TableToCharts.
        ColumnFrequencyLF = Table.AddColumn("F", "Частота, Гц");
        ColumnSignal = Table.AddColumn("S1", ChartSignal.NameResult);
        ColumnSignal.SetColor(ChartSignal.SolidColorBrush.Color);
        ColumnNoise = Table.AddColumn("S2", ChartNoise.NameResult);
        ColumnNoise.SetColor(ChartNoise.SolidColorBrush.Color);
        // Clearing from the table clears the charts too. After an import the charts are rebuilt
        // from the table rows.
        Table.Clear += () =>
        {
            Clear();
        };
        Table.EndDataImport = () =>
        {
            TableToCharts();
        };
        Application.Current!.ActualThemeVariantChanged += (s, a) =>
        {
            UpdateColorTheme();
        };
        UpdateColorTheme();
        // Static red marker. GetDataAsync moves it to the current frequency and sets its title to
        // that frequency on each reading.
        Marker = new MarkerSpectrumViewModel("", 0)
        {
            Color = Colors.Red,
            IsStatic = true
        };
        Markers = [Marker];
    }

    /// <summary>
    /// Restores the default units, resolution and list type, then clears. Without a device it does
    /// nothing. The list type is set before Clear, so if data exists and the type differs, the
    /// change handler's prompt appears.
    /// </summary>
    public void Reset()
    {
        if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
        {
            return;
        }
        MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure = UnitMeasure.mkV;
        MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution = Resolution._10;
        TypeListFrequencies = TypeListFrequenciesList[0];
        Clear();
    }

    void UpdateColorTheme()
    {
    }

    /// <summary>
    /// Shared by all instances. GetDataAsync drives the DAC output only when the generator dialog
    /// left IsSelected true.
    /// </summary>
    static GeneratorInfo GeneratorLFInfo = new("Генератор НЧ (ЦАП)");

    #region Measure
    [ObservableProperty]
    private ObservableCollection<SeriesResultsViewModel> _results = [];
    [ObservableProperty]
    private ObservableCollection<MarkerSpectrumViewModel> _markers = [];
    [ObservableProperty]
    private SeriesResultsViewModel _chartSignal = new();
    [ObservableProperty]
    private SeriesResultsViewModel _chartNoise = new();
    [ObservableProperty]
    double _signal;
    [ObservableProperty]
    double _sNR;

    [ObservableProperty]
    private TableDataViewModel _table = new();

    [ObservableProperty]
    private string _resultsLabelLeft = "Уровень";

    [ObservableProperty]
    private string _resultsLabelRight = "Уровень";

    private ColumnTableDataViewModel ColumnFrequencyLF;
    private ColumnTableDataViewModel ColumnSignal;
    private ColumnTableDataViewModel ColumnNoise;

    /// <summary>
    /// StartAsync sets this event after its loop ends. StopAsync waits for it.
    /// </summary>
    static AutoResetEvent waitHandler = new(false);

    [ObservableProperty]
    private string _signalMarker = "";

    /// <summary>
    /// Spectrum window. StartAsync and GetDataAsync set span and centre from the current frequency.
    /// </summary>
    [ObservableProperty]
    double _spanSpectrum = 500;

    [ObservableProperty]
    double _centralSpectrum = 1000;

    [ObservableProperty]
    double _leftRangeSpectrum = 750;

    [ObservableProperty]
    double _rightRangeSpectrum = 1250;

    [ObservableProperty]
    MarkerSpectrumViewModel _marker;

    UnitMeasure lastTypeUnits;
    #endregion Measure
    #region Measure
    /// <summary>
    /// Stops any loop and checks that the list is not empty. It asks before discarding existing
    /// signal points, then asks which generator to use. Only after all three succeed does it start
    /// an automatic pass.
    /// </summary>
    public async Task StartSignalAsync()
    {
        if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
        {
            return;
        }
        await StopAsync();
        IsEnableChangingStatusNoise = false;
        // An empty list skips both dialogs, and the loop restarts in free-running mode.
        bool result = ListFrequencies.Count > 0;
        if (result && ChartSignal.Count > 0)
        {
            result = await BaseMessages.ShowMessageClearDataAsync();
        }
        if (result)
        {
            GeneratorLFInfo.IsEnabled = MainViewModel.Instance.ManagerAdcDac.Selected != null;
            result =
                await MessageBoxWindow.ShowPanel(
                    new SyvaRa.SelectEnableGenerators()
                    {
                        GeneratorsInfo = [GeneratorLFInfo]
                    },
                    "Генератор");
        }
        if (result)
        {
            ChartSignal.Clear();
            ColumnSignal.Clear();
            ButtonsStartStopSignal.IsAuto = true;
            IsAutoSet = true;
            // Awaited, so this method returns only after the loop ends. Then IsAutoSet and the
            // noise button are restored.
            await StartAsync();
        }
        else
        {
            ButtonsStartStopSignal.IsAuto = false;
            // On refusal, free-running reading is restarted without waiting for it.
            StartAsync();
        }
        IsAutoSet = false;
        IsEnableChangingStatusNoise = true;
    }

    /// <summary>
    /// Ends the loop, drops both auto flags and restarts free-running reading. The awaited
    /// StartAsync runs until the next stop.
    /// </summary>
    public async Task StopSignalAsync()
    {
        await StopAsync();
        ButtonsStartStopSignal.IsAuto = false;
        ButtonsStartStopSignal.IsAuto = false;
        ButtonsStartStopNoise.IsAuto = false;
        IsEnableChangingStatusNoise = true;
        IsAutoSet = false;
        await StartAsync();
    }

    /// <summary>
    /// Unlike the signal start, it needs no generator dialog and no list check. It only asks before
    /// discarding existing noise points.
    /// </summary>
    public async Task StartNoiseAsync()
    {
        if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
        {
            return;
        }
        await StopAsync();
        IsEnableChangingStatusSignal = false;
        bool result = true;
        if (ChartNoise.Count > 0)
        {
            result = await BaseMessages.ShowMessageClearDataAsync();
        }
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
        IsEnableChangingStatusSignal = true;
    }

    public async Task StopNoiseAsync()
    {
        await StopAsync();
        ButtonsStartStopNoise.IsAuto = false;
        ButtonsStartStopSignal.IsAuto = false;
        ButtonsStartStopNoise.IsAuto = false;
        IsEnableChangingStatusSignal = true;
        IsAutoSet = false;
        await StartAsync();
    }

    /// <summary>
    /// After an import, rebuilds both series from the table rows. The headers lose any unit suffix,
    /// because the imported unit is not known here.
    /// </summary>
    void TableToCharts()
    {
        ChartSignal.Clear();
        ChartNoise.Clear();
        ColumnSignal.SetHeader(ChartSignal.NameResult);
        ColumnNoise.SetHeader(ChartNoise.NameResult);
        ResultsLabelLeft = "Уровень";
        ResultsLabelRight = "Уровень";
        for (int i = 0; i < Table.DataTable.Rows.Count; i++)
        {
            // Columns 0, 1 and 2 are read as frequency, signal and noise. A row feeds a chart only
            // when both of its cells parse, so a row with one measurement appears in one chart
            // only.
            if (Table.GetValueCellDouble(0, i) is double b1 &&
                Table.GetValueCellDouble(1, i) is double b2)
            {
                ChartSignal.Add(b1, b2);
            }
            if (Table.GetValueCellDouble(0, i) is double b31 &&
                Table.GetValueCellDouble(2, i) is double b32)
            {
                ChartNoise.Add(b31, b32);
            }
        }
    }

    /// <summary>
    /// Clears every column and series and re-enables editing of the custom list.
    /// </summary>
    public void Clear()
    {
        ColumnFrequencyLF.Clear();
        ColumnSignal.Clear();
        ColumnNoise.Clear();
        ChartNoise.Clear();
        ChartSignal.Clear();
        IsEnableCustomListLF = true;
    }

    /// <summary>
    /// Does nothing if a loop is already running. In auto mode the first list frequency is used,
    /// otherwise the device's current output frequency.
    /// </summary>
    public async Task StartAsync()
    {
        if (MainViewModel.Instance.ManagerAdcDac.Selected == null)
        {
            return;
        }
        if (!IsRun)
        {
            IsRun = true;
            IndexListLF = 0;
            if (IsAutoSet)
            {
                CurrentFrequencyLF = ListFrequencies[IndexListLF];
            }
            else
            {
                CurrentFrequencyLF = MainViewModel.Instance.ManagerAdcDac.Selected.OutputFrequency;
            }
            // Above 250 the window centre follows the frequency. At or below 250 the centre is
            // held at 251 in auto mode and left unchanged in free mode. For example, 1000 centres
            // the window at 1000, and 100 in auto mode centres it at 251.
            if (CurrentFrequencyLF > 250)
            {
                if (IsAutoSet)
                {
                    SpanSpectrum = 500;
                }
                CentralSpectrum = CurrentFrequencyLF;
            }
            else
            {
                if (IsAutoSet)
                {
                    SpanSpectrum = 500;
                }
                if (IsAutoSet)
                {
                    CentralSpectrum = 251;
                }
            }

            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                // The averaging count goes back to zero before the first reading.
                MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
            }
            while (IsRun)
            {
                var result = await GetDataAsync();
                // False means a pass has finished. A failed read returns null, which is not equal
                // to false, so the loop just reads again.
                if (result == false)
                {
                    IsAutoSet = false;
                    if (ButtonsStartStopSignal.IsAuto)
                    {
                        // The stop call is not awaited. It clears IsRun and blocks a pool thread
                        // on the event. This loop then exits and sets the event, after which the
                        // stop method disables output and starts a new free-running loop.
                        StopNoiseAsync();
                    }
                    if (ButtonsStartStopNoise.IsAuto)
                    {
                        StopSignalAsync();
                    }
                    ButtonsStartStopSignal.IsAuto = false;
                    ButtonsStartStopNoise.IsAuto = false;
                }
            }
            // Releases the StopAsync call that is waiting for this loop to end.
            waitHandler.Set();
        }
    }

    /// <summary>
    /// WaitOne runs on a pool thread, so the caller's thread stays free while the loop finishes its
    /// current reading and sets the event. Output writing is switched off only after the loop has
    /// ended.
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
            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                MainViewModel.Instance.ManagerAdcDac.Selected.EnableWrite = false;
            }
        }
    }

    /// <summary>
    /// Advances through the list. With three frequencies, indices 1 and 2 return true. The next
    /// call reaches 3, resets the index to 0 and returns false, which ends the signal pass.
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
    /// Returns null when the read fails and false when a pass has finished. Otherwise it returns
    /// true, which includes having no device, an empty spectrum, averaging still running, and
    /// free-running mode.
    /// </summary>
    public async Task<bool?> GetDataAsync()
    {
        if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
        {
            // During the signal pass, with the generator selected, the DAC is tuned to the current
            // frequency before each read.
            if (ButtonsStartStopSignal.IsAuto &&
                GeneratorLFInfo.IsSelected)
            {
                MainViewModel.Instance.ManagerAdcDac.Selected.OutputFrequency = CurrentFrequencyLF;
                MainViewModel.Instance.ManagerAdcDac.Selected.EnableWrite = true;
            }
            // In free-running mode the reading follows whatever output frequency the device has.
            if (!IsAutoSet)
            {
                CurrentFrequencyLF = MainViewModel.Instance.ManagerAdcDac.Selected.OutputFrequency;
            }
            var resultRead = await MainViewModel.Instance.ManagerAdcDac.Selected.ReadDataAsync();
            if (!resultRead)
            {
                return null;
            }
            if (MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.Count > 0)
            {
                // Spectrum bin index is frequency divided by resolution, rounded. For example,
                // 1000 at a resolution value of 10 reads bin 100.
                int index = (int)Math.Round(CurrentFrequencyLF / MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution.Value);
                double tmp = MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum[index];
                Signal = tmp;
                bool isLog = MainViewModel.Instance.ManagerAdcDac.Selected.IsLog;
                // Values from a logarithmic spectrum are rounded to two decimals. Linear values
                // are kept unrounded.
                Signal = isLog ? Math.Round(Signal, 2) : Signal;
                SignalMarker = Tools.ValueToString(Signal);
                Marker.Position = CurrentFrequencyLF;
                Marker.Title = CurrentFrequencyLF.ToString();
                if (CurrentFrequencyLF > 250)
                {
                    if (IsAutoSet)
                    {
                        SpanSpectrum = 500;
                    }
                    CentralSpectrum = CurrentFrequencyLF;
                }
                else
                {
                    if (IsAutoSet)
                    {
                        SpanSpectrum = 500;
                    }
                    if (IsAutoSet)
                    {
                        CentralSpectrum = 251;
                    }
                }

                // Points are stored only when the device reports it is not averaging. Until then
                // the loop keeps reading the same frequency.
                if (!MainViewModel.Instance.ManagerAdcDac.Selected.IsAveraging)
                {
                    IsEnableCustomListLF = false;
                    if (ButtonsStartStopSignal.IsAuto)
                    {
                        IsAutoSet = true;
                        ColumnSignal.SetHeader($"{ChartSignal.NameResult}, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}");
                        ChartSignal.Add((CurrentFrequencyLF, Signal));
                        ResultsLabelLeft = $"Уровень, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}";
                        // Point n goes to row n. Rows are appended only when the table is too
                        // short. Signal and noise therefore share rows, and each pass rewrites the
                        // frequency cell.
                        int indexRow = ChartSignal.Count - 1;
                        if (Table.DataTable.Rows.Count < indexRow + 1)
                        {
                            Table.DataTable.Rows.Add();
                        }
                        Table.SetValueCell(ColumnFrequencyLF, indexRow, CurrentFrequencyLF.ToString());
                        Table.SetValueCell(ColumnSignal, indexRow, Signal.ToString());
                        MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                    }
                    else if (ButtonsStartStopNoise.IsAuto)
                    {
                        IsAutoSet = true;
                        // A single spectrum serves every listed frequency. Rows 0 to count-1
                        // receive the noise values, and the last frequency stays current
                        // afterwards.
                        for (int i = 0; i < ListFrequencies.Count; i++)
                        {
                            CurrentFrequencyLF = ListFrequencies[i];
                            index = (int)Math.Round(CurrentFrequencyLF / MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution.Value);
                            tmp = MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum[index];
                            Signal = tmp;
                            Signal = isLog ? Math.Round(Signal, 2) : Signal;
                            ColumnNoise.SetHeader($"{ChartNoise.NameResult}, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}");
                            ResultsLabelLeft = $"Уровень, {MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name}";
                            ChartNoise.Add((CurrentFrequencyLF, Signal));

                            index = ChartNoise.Count - 1;
                            if (Table.DataTable.Rows.Count < index + 1)
                            {
                                Table.DataTable.Rows.Add();
                            }
                            Table.SetValueCell(ColumnFrequencyLF, index, CurrentFrequencyLF.ToString());
                            Table.SetValueCell(ColumnNoise, index, Signal.ToString());
                        }
                        MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                        // False ends the noise pass after this one spectrum.
                        return false;
                    }
                    if (ButtonsStartStopSignal.IsAuto)
                    {
                        // After storing a point, moves to the next frequency. False after the last
                        // one ends the pass.
                        return SetNextFrequencyListLF();
                    }
                }
            }
        }
        // Reached when nothing was stored or the signal pass is not running, so the loop keeps
        // reading.
        return true;
    }
    #endregion Measure
}
