/*
 * Holds a static slot for the octave noise meter's view model, and that view model, which turns
 * the selected ADC's spectrum into octave or third-octave band levels and shows them in a table
 * and a bar chart. The start/stop buttons call StartAutoAsync and StopAutoAsync. Each of these
 * stops any running loop, sets the auto flag and restarts StartAsync, which calls GetDataAsync
 * repeatedly while IsRun holds. In auto mode each pass reads the device and rebuilds the bands;
 * otherwise it only updates device parameters or idles. StopAsync and StartAsync hand off through
 * a shared AutoResetEvent, and table imports are redrawn through TableToCharts.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Charts.Utils;
using SOLBELIA.ViewModels;
using SolriTra;
using SyvaRa;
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
    /// <summary>
    /// Октавный шумомер
    /// </summary>
    public class OctaveNoiseMeter
    {
        /// <summary>
        /// Модель представления октавного шумомера
        /// </summary>
        public static OctaveNoiseMeterViewModel ViewModel = null!;

        /// <summary>
        /// Конструктор
        /// </summary>
        public OctaveNoiseMeter()
        {

        }
    }

    public partial class OctaveNoiseMeterViewModel : ObservableObject
    {
        /// <summary>
        /// Текущий запуск
        /// </summary>
        [ObservableProperty]
        bool isRun;

        /// <summary>
        /// Режимы запуска
        /// </summary>
        [ObservableProperty]
        ButtonsStartStopViewModel buttonsStartStop;

        /// <summary>
        /// Таблица данных
        /// </summary>
        [ObservableProperty]
        TableDataViewModel table = new();

        /// <summary>
        /// Значение общего уровня
        /// </summary>
        [ObservableProperty]
        double sum;

        /// <summary>
        /// Столбец с номерами октав
        /// </summary>
        [ObservableProperty]
        ColumnTableDataViewModel columnNumberOctave;

        /// <summary>
        /// Столбец с центральными частотами
        /// </summary>
        [ObservableProperty]
        ColumnTableDataViewModel columnCentralFrequency;

        /// <summary>
        /// Столбец со значениями
        /// </summary>
        [ObservableProperty]
        ColumnTableDataViewModel columnValue;

        /// <summary>
        /// Chart source of (center frequency, level) pairs; it is cleared before every refill so
        /// bars never mix two measurements.
        /// </summary>
        [ObservableProperty]
        Zenlavo.AvaloniaUI.Charts.SortedNumericDataAdapter dataAdapterBars = new();

        /// <summary>
        /// Starts at 10 until data arrives, then is set to 2 for octave bands and 1.25 for any
        /// other band type.
        /// </summary>
        [ObservableProperty]
        double logarithmicBase = 10;

        /// <summary>
        /// Тип октавных данных
        /// </summary>
        [ObservableProperty]
        TypeListFreqsLF listFreqsNoiseMeter = listFreqsNoiseMeterList[0];

        /// <summary>
        /// Типы октавных данных
        /// </summary>
        [ObservableProperty]
        private static ObservableCollection<TypeListFreqsLF> listFreqsNoiseMeterList = new() { TypeListFreqsLF._1_1_Octave, TypeListFreqsLF._1_3_Octave };

        /// <summary>
        /// Значения
        /// </summary>
        [ObservableProperty]
        double[] values = Array.Empty<double>();

        /// <summary>
        /// Частоты
        /// </summary>
        [ObservableProperty]
        double[] frequencies = Array.Empty<double>();

        /// <summary>
        /// Reference to the device's raw spectrum from the last auto pass; Clear replaces it with
        /// an empty list.
        /// </summary>
        [ObservableProperty]
        List<double> spectrum;

        /// <summary>
        /// Input resolution value that the last band computation used.
        /// </summary>
        [ObservableProperty]
        double periodSpectrum;

        /// <summary>
        /// Starts unsignaled; StartAsync sets it on exit after StopAsync has cleared IsRun, and the
        /// auto-reset releases exactly one waiting StopAsync.
        /// </summary>
        private AutoResetEvent waitHandler = new AutoResetEvent(false);

        public OctaveNoiseMeterViewModel()
        {
            ButtonsStartStop = new ButtonsStartStopViewModel();

            // Both handlers restart the loop, so the loop keeps running after auto mode is
            // switched off, serving parameter updates instead of measurements.
            ButtonsStartStop.StartAuto = StartAutoAsync;
            ButtonsStartStop.StopAuto = StopAutoAsync;

            Table = new TableDataViewModel();
            Table.DataTable.TableName = "Noise";
            // The three columns are kept in fields so cells can be read and headers changed by
            // column later.
            ColumnNumberOctave = Table.AddColumn("octave", "Номер октавы");
            ColumnNumberOctave.SetColor(Colors.SteelBlue);
            ColumnCentralFrequency = Table.AddColumn("freq", "Центральная частота, Гц");
            ColumnCentralFrequency.SetColor(Colors.Red);
            ColumnValue = Table.AddColumn("value", "Значение, мкВ");
            ColumnValue.SetColor(Colors.Green);

            // When the table is cleared, the spectrum and bars are cleared with it.
            Table.Clear += () => Clear();

            // After an import, the bars are rebuilt from the imported rows.
            Table.EndDataImport = () => TableToCharts();
        }

        /// <summary>
        /// Автоматический запуск измерений
        /// </summary>
        public async Task StartAutoAsync()
        {
            // Stopping first guarantees that only one polling loop runs when the mode changes.
            await StopAsync();
            ButtonsStartStop.IsAuto = true;
            await StartAsync();
        }

        /// <summary>
        /// Остановка автоматического измерения
        /// </summary>
        public async Task StopAutoAsync()
        {
            await StopAsync();

            // Auto mode is off before the restart, so the new loop only handles parameter updates.
            ButtonsStartStop.IsAuto = false;
            await StartAsync();
        }

        /// <summary>
        /// Сброс
        /// </summary>
        public void Reset()
        {
            // Falls back to the first list entry, which is octave bands.
            ListFreqsNoiseMeter = listFreqsNoiseMeterList[0];
            Clear();

            Table.Clear();

        }

        void Clear()
        {
            Spectrum = new List<double>();
            DataAdapterBars.Clear();
        }

        /// <summary>
        /// Перевод таблицы в график
        /// </summary>
        void TableToCharts()
        {
            DataAdapterBars.Clear();

            // An imported table with more than 10 rows is treated as third-octave data, and any
            // other as octave data.
            if (Table.Rows.Count > 10)
            {
                ListFreqsNoiseMeter = TypeListFreqsLF._1_3_Octave;
            }
            else
            {
                ListFreqsNoiseMeter = TypeListFreqsLF._1_1_Octave;
            }

            // Octave data gives base 2; third-octave data gives 1.25.
            LogarithmicBase = ListFreqsNoiseMeter.Type == TypeSignalLF.Type._1_1_Octave ? 2 : 1.25;

            // A row is charted only when both its frequency cell and its value cell read as
            // doubles; other rows are skipped.
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                var xValue = Table.GetValueCellDouble(ColumnCentralFrequency, i);
                if (xValue is double x)
                {
                    var yValue = Table.GetValueCellDouble(ColumnValue, i);
                    if (yValue is double y)
                    {
                        DataAdapterBars.Add(x, y);
                    }
                }
            }
        }

        /// <summary>
        /// Старт
        /// </summary>
        public async Task StartAsync()
        {
            // A second call while a loop is running returns at once without starting another loop.
            if (!IsRun)
            {
                if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
                {
                    // Resets the selected device's averaging counter before polling; this is
                    // skipped when no device is selected.
                    MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                }

                IsRun = true;
                try
                {
                    // The loop exits only when StopAsync or another writer clears IsRun, or when
                    // GetDataAsync throws.
                    while (IsRun == true)
                    {
                        await GetDataAsync();
                    }
                }
                finally
                {
                    // If IsRun is still true, the loop ended by an exception and nobody is
                    // waiting, so only the flag is cleared. Otherwise StopAsync is blocked in
                    // WaitOne and must be signaled.
                    if (IsRun)
                    {
                        IsRun = false;
                    }
                    else
                    {
                        waitHandler.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Стоп
        /// </summary>
        public async Task StopAsync()
        {
            if (IsRun)
            {
                IsRun = false;
                // Waiting runs on a thread-pool thread so the caller's thread stays free; it
                // returns once the current pass finishes and the finally block signals.
                await Task.Run(() => waitHandler.WaitOne());
            }
        }

        /// <summary>
        /// Получение данных
        /// </summary>
        public async Task<bool> GetDataAsync()
        {
            // With no device selected, the else branch delays 100 ms so the loop does not spin.
            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                if (ButtonsStartStop.IsAuto)
                {
                    if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
                    {
                        await MainViewModel.Instance.ManagerAdcDac.Selected.ReadDataAsync();

                        // Settings and a copied spectrum array are captured before the background
                        // work, so the computation uses one consistent snapshot.
                        var listFreqsNoiseMeterValue = ListFreqsNoiseMeter;
                        var typeUnits = MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Type;
                        var microphoneSensitivity = (double)MainViewModel.Instance.ManagerAdcDac.Selected.MicrophoneSensitivity;
                        var vibrationSensorSensitivity = (double)MainViewModel.Instance.ManagerAdcDac.Selected.VibrationSensorSensitivity;
                        var resolution = MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution.Value;
                        var spectrum_mkV = MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum_mkV.ToArray();

                        // When the device spectrum is empty, nothing is updated and the previous
                        // results stay on screen.
                        if (MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.Count > 0)
                        {
                            await Task.Run(() =>
                            {
                                // Computes the band levels, their center frequencies and the
                                // overall level on the thread pool.
                                ToolsMethodLF.OctaveFilter.GetOctaveResearchDataNew(spectrum_mkV, resolution, microphoneSensitivity, vibrationSensorSensitivity, listFreqsNoiseMeterValue, typeUnits, out double[] values, out double[] frequencies, out double sum);

                                Values = values;
                                Frequencies = frequencies;
                                Sum = sum;

                            });

                            // The table is refilled from scratch on each pass, so it always shows
                            // only the latest measurement.
                            Table.Clear();
                            Spectrum = MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum;
                            PeriodSpectrum = resolution;
                            List<(double x, double y)> rowSeries = new List<(double x, double y)>();

                            // Pairs are bounded by the shorter of the two arrays.
                            for (int i = 0; i < Frequencies.Length && i < Values.Length; i++)
                            {
                                rowSeries.Add((Frequencies[i], Values[i]));
                            }

                            LogarithmicBase = ListFreqsNoiseMeter.Type == TypeSignalLF.Type._1_1_Octave ? 2 : 1.25;
                            DataAdapterBars.Clear();
                            DataAdapterBars.AddRange(rowSeries);
                            // The value column header follows the device's current input unit
                            // name.
                            ColumnValue.SetHeader("Значение, " + MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name);

                            for (int i = 0; i < Frequencies.Length; i++)
                            {
                                // Row numbers are 1-based, so the first band is octave 1.
                                Table.Rows.Add(i + 1, Frequencies[i], Values[i]);
                            }
                        }
                    }
                }
                else
                {
                    // In manual mode, pending device parameter changes are pushed; otherwise the
                    // loop waits 100 ms before the next pass.
                    if (MainViewModel.Instance.ManagerAdcDac.Selected.IsNeedUpdate)
                    {
                        await MainViewModel.Instance.ManagerAdcDac.Selected.UpdateParametersAsync();
                    }
                    else
                    {
                        await Task.Delay(100);
                    }
                }
            }
            else
            {
                await Task.Delay(100);
            }
            // Every path returns true; StartAsync ignores the result.
            return true;

        }

    }
}
