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
        /// Bar chart data as pairs of central frequency and band value.
        /// </summary>
        [ObservableProperty]
        Zenlavo.AvaloniaUI.Charts.SortedNumericDataAdapter dataAdapterBars = new();

        /// <summary>
        /// Base of the chart's logarithmic frequency axis.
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
        /// Last spectrum taken from the selected converter.
        /// </summary>
        [ObservableProperty]
        List<double> spectrum;

        /// <summary>
        /// Frequency resolution of that spectrum, in Hz per bin.
        /// </summary>
        [ObservableProperty]
        double periodSpectrum;

        /// <summary>
        /// Signalled by StartAsync when its loop ends, and waited on by StopAsync.
        /// </summary>
        private AutoResetEvent waitHandler = new AutoResetEvent(false);

        public OctaveNoiseMeterViewModel()
        {
            ButtonsStartStop = new ButtonsStartStopViewModel();

            ButtonsStartStop.StartAuto = StartAutoAsync;
            ButtonsStartStop.StopAuto = StopAutoAsync;

            Table = new TableDataViewModel();
            // This name labels the table's data.
            Table.DataTable.TableName = "Noise";
            ColumnNumberOctave = Table.AddColumn("octave", "Номер октавы");
            ColumnNumberOctave.SetColor(Colors.SteelBlue);
            ColumnCentralFrequency = Table.AddColumn("freq", "Центральная частота, Гц");
            ColumnCentralFrequency.SetColor(Colors.Red);
            // This header is replaced with the current unit on every reading.
            ColumnValue = Table.AddColumn("value", "Значение, мкВ");
            ColumnValue.SetColor(Colors.Green);

            // Clearing the table also clears the chart and the stored spectrum.
            Table.Clear += () => Clear();

            // After an import, the chart is redrawn from the table's frequency and value columns.
            Table.EndDataImport = () => TableToCharts();
        }

        /// <summary>
        /// Автоматический запуск измерений
        /// </summary>
        public async Task StartAutoAsync()
        {
            // The running loop is stopped first, so the new mode takes effect in a freshly started
            // loop.
            await StopAsync();
            ButtonsStartStop.IsAuto = true;
            await StartAsync();
        }

        /// <summary>
        /// Остановка автоматического измерения
        /// </summary>
        public async Task StopAutoAsync()
        {
            // After stopping, the loop is restarted in manual mode. There it only applies
            // parameter updates and does not read spectra.
            await StopAsync();

            ButtonsStartStop.IsAuto = false;
            await StartAsync();
        }

        /// <summary>
        /// Сброс
        /// </summary>
        public void Reset()
        {
            // Reset returns to the first band type, which is octave, and empties both the chart
            // and the table.
            ListFreqsNoiseMeter = listFreqsNoiseMeterList[0];
            Clear();

            Table.Clear();

        }

        /// <summary>
        /// Clears the stored spectrum and the chart. The table is left as it is.
        /// </summary>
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

            // An imported table with more than 10 columns is treated as third-octave data, and any
            // other as octave data.
            if (Table.Columns.Count > 10)
            {
                ListFreqsNoiseMeter = TypeListFreqsLF._1_3_Octave;
            }
            else
            {
                ListFreqsNoiseMeter = TypeListFreqsLF._1_1_Octave;
            }

            // The chart's logarithmic base follows the band type: 2 for octaves and 1.25 for
            // third-octaves.
            LogarithmicBase = ListFreqsNoiseMeter.Type == TypeSignalLF.Type._1_1_Octave ? 2 : 1.25;

            for (int i = 0; i < Table.Rows.Count; i++)
            {
                // Rows whose frequency or value cell does not read as a number are left out of the
                // chart.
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
            // A second call while running does nothing, so only one read loop exists at a time.
            if (!IsRun)
            {
                if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
                {
                    // Averaging is reset on the converter each time measurement starts.
                    MainViewModel.Instance.ManagerAdcDac.Selected.CountAveraging = 0;
                }

                IsRun = true;
                // This loop keeps reading until StopAsync clears IsRun. The loop only ends after
                // the GetDataAsync call in progress has finished.
                while (IsRun == true)
                {
                    await GetDataAsync();
                }
                // Releases StopAsync, which waits on this handle until the loop has really exited.
                waitHandler.Set();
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
                // The wait runs on the thread pool so the caller's thread is not blocked while the
                // loop finishes its current pass.
                await Task.Run(() => waitHandler.WaitOne());
            }
        }

        /// <summary>
        /// Получение данных
        /// </summary>
        public async Task<bool> GetDataAsync()
        {
            if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
            {
                if (ButtonsStartStop.IsAuto)
                {
                    if (MainViewModel.Instance.ManagerAdcDac.Selected != null)
                    {
                        await MainViewModel.Instance.ManagerAdcDac.Selected.ReadDataAsync();

                        // These inputs are captured on the calling thread before the background
                        // calculation. The spectrum is copied with ToArray so the calculation
                        // works on one fixed snapshot.
                        var listFreqsNoiseMeterValue = ListFreqsNoiseMeter;
                        var typeUnits = MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Type;
                        var microphoneSensitivity = (double)MainViewModel.Instance.ManagerAdcDac.Selected.MicrophoneSensitivity;
                        var vibrationSensorSensitivity = (double)MainViewModel.Instance.ManagerAdcDac.Selected.VibrationSensorSensitivity;
                        var resolution = MainViewModel.Instance.ManagerAdcDac.Selected.InputResolution.Value;
                        var spectrum_mkV = MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum_mkV.ToArray();

                        // Nothing is computed or shown until the converter has produced a
                        // spectrum.
                        if (MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum.Count > 0)
                        {
                            await Task.Run(() =>
                            {
                                // The band calculation runs on the thread pool. Its results are
                                // stored in the properties from there.
                                GetOctaveResearchDataNew(spectrum_mkV, resolution, microphoneSensitivity, vibrationSensorSensitivity, listFreqsNoiseMeterValue, typeUnits, out double[] values, out double[] frequencies, out double sum);

                                Values = values;
                                Frequencies = frequencies;
                                Sum = sum;

                            });

                            // The table is rebuilt from scratch on every reading, so rows never
                            // accumulate across passes.
                            Table.Clear();
                            Spectrum = MainViewModel.Instance.ManagerAdcDac.Selected.Spectrum;
                            PeriodSpectrum = resolution;
                            List<(double x, double y)> rowSeries = new List<(double x, double y)>();

                            // Both lengths bound the loop, so pairs are only formed where a
                            // frequency and a value both exist.
                            for (int i = 0; i < Frequencies.Length && i < Values.Length; i++)
                            {
                                rowSeries.Add((Frequencies[i], Values[i]));
                            }

                            // The same base rule as for imported tables, applied to the band type
                            // used for this reading.
                            LogarithmicBase = ListFreqsNoiseMeter.Type == TypeSignalLF.Type._1_1_Octave ? 2 : 1.25;
                            DataAdapterBars.Clear();
                            DataAdapterBars.AddRange(rowSeries);
                            // The value column header follows the converter's current input unit.
                            ColumnValue.SetHeader("Значение, " + MainViewModel.Instance.ManagerAdcDac.Selected.InputUnitMeasure.Name);

                            for (int i = 0; i < Frequencies.Length; i++)
                            {
                                // Octave numbers in the table start at 1.
                                Table.Rows.Add(i + 1, Frequencies[i], Values[i]);
                            }
                        }
                    }
                }
                else
                {
                    // In manual mode the loop only pushes changed converter parameters.
                    if (MainViewModel.Instance.ManagerAdcDac.Selected.IsNeedUpdate)
                    {
                        await MainViewModel.Instance.ManagerAdcDac.Selected.UpdateParametersAsync();
                    }
                    else
                    {
                        // With nothing to update, the manual-mode loop pauses 100 ms per pass
                        // rather than spinning.
                        await Task.Delay(100);
                    }
                }
            }
            return true;

        }


        /// <summary>
        /// Получение 1/1-октавного и 1/3-октавного спектра
        /// </summary>
        /// <param name="spectrum_mkV">Спектр в мкВ или мм/c, гфор2</param>
        /// <param name="resolution">Разрешение по частоте</param>
        /// <param name="microphoneSensitivity">Чувствительность микрофона</param>
        /// <param name="vibrationSensorSensitivity">Чувствительность виброизмерительного преобразователя</param>
        /// <param name="typeListFreqsNoiseMeter">Тип октавного спектра</param>
        /// <param name="typeUnits">Единицы измерения</param>
        /// <param name="dataNoiseMeter">Октавный спектр</param>
        /// <param name="freqs">Центральные частоты, Гц</param>
        /// <param name="sum">Обобщенный уровень</param>
        public static void GetOctaveResearchDataNew(double[] spectrum_mkV, double resolution, double microphoneSensitivity,
            double vibrationSensorSensitivity, TypeListFreqsLF typeListFreqsNoiseMeter, UnitMeasure.Types typeUnits, out double[] dataNoiseMeter, out double[] freqs, out double sum)
        {
            sum = 0;

            // Band limits and centres in Hz for the octave mode. Each band runs from Llimit to
            // Ulimit around its central frequency.
            var listTreeThirdsOfOctave = new List<(double Llimit, double central, double Ulimit)>()
            {
                (88,125,177),
                (177,250,355),
                (355,500,710),
                (710,1000,1420),
                (1420,2000,2840),
                (2840,4000,5680),
                (5680,8000,11360),
            };

            // Band limits and centres in Hz for the third-octave mode, 125 Hz to 10 kHz.
            var listTreeThirdsOfOctave2 = new List<(double Llimit, double central, double Ulimit)>()
            {
                (112,125,141),
                (141,160,178),
                (178,200,224),
                (224,250,282),
                (282,315,355),
                (355,400,447),
                (447,500,562),
                (562,630,708),
                (708,800,891),
                (891,1000,1122),
                (1122,1250,1413),
                (1413,1600,1778),
                (1778,2000,2239),
                (2239,2500,2818),
                (2818,3150,3548),
                (3548,4000,4467),
                (4467,5000,5623),
                (5623,6300,7079),
                (7079,8000,8913),
                (8913,10000,11220),
            };

            var f = new List<double>();
            var dfs = new List<double>();

            // Only the 1/1-octave type selects the first list. Any other type selects the
            // third-octave list.
            var list = typeListFreqsNoiseMeter == TypeListFreqsLF._1_1_Octave ? listTreeThirdsOfOctave : listTreeThirdsOfOctave2;

            foreach (var el in list)
            {
                double gfor2 = 0.0;

                double delta;
                double s;
                double s1;
                double s2;
                    delta = resolution;
                    s = Math.Round(el.central / delta);
                    s1 = Math.Round(el.Llimit / delta);
                    s2 = Math.Round(el.Ulimit / delta);

                // Bins from round(Llimit/resolution) up to, but not including,
                // round(Ulimit/resolution) fall in the band. At 1 Hz resolution the 88–177 Hz band
                // takes bins 88..176. The spectrum must therefore reach bin
                // round(Ulimit/resolution) − 1 of the last band.
                for (var j = s1; j < s2; j++)
                {
                    gfor2 += (spectrum_mkV[(int)j] * spectrum_mkV[(int)j]);
                }

                // The band level is the root of the summed squares of its bins. Two bins of 3 and
                // 4 µV give 5 µV.
                gfor2 = Math.Sqrt(gfor2);
                f.Add(el.central);
                dfs.Add(gfor2);
                // The total adds the band levels arithmetically, before unit conversion. It is
                // converted with the same rules as the bands.
                sum = sum + gfor2;
            }

            freqs = f.ToArray();
            var length = dfs.Count;

            dataNoiseMeter = new double[length];

            // Spectrum values are in µV, so dividing by 1 000 000 gives volts before conversion.
            double value = sum / 1000000;

            switch (typeUnits)
            {
                // Voltage units and dBV are converted from volts by the shared converter. The
                // sensor sensitivities are not used for them.
                case UnitMeasure.Types.mkV:
                case UnitMeasure.Types.mV:
                case UnitMeasure.Types.V:
                case UnitMeasure.Types.dBV:
                    sum = ConverterUnitMeasure.ConvertFromV(value, typeUnits); break;
                case UnitMeasure.Types.Pa:
                    // Volts times 1000 divided by the sensitivity, so the sensitivity is taken in
                    // mV per Pa. 0.05 V at 50 mV/Pa gives 1 Pa.
                    sum = value * 1000 / microphoneSensitivity; break;
                case UnitMeasure.Types.dBPa:
                    // The reference is 2e-5 Pa: 1 Pa gives 20·log10(50000) ≈ 94 dB. A band with no
                    // energy gives log10(0), which is negative infinity.
                    sum = 20 * Math.Log10(value * 1000 / microphoneSensitivity / (2.0 * Math.Pow(10, -5))); break;
                case UnitMeasure.Types.ms2:
                    // As for pascals, the sensitivity is taken in mV per m/s².
                    sum = value * 1000 / vibrationSensorSensitivity; break;
                case UnitMeasure.Types.dBa:
                    // The reference is 1e-6 m/s². 1 m/s² gives 120 dB. A zero band gives negative
                    // infinity.
                    sum = 20 * Math.Log10(value * 1000 / vibrationSensorSensitivity / (0.000001)); break;
            }

            for (int i = 0; i < length; i++)
            {
                // Each band is converted from µV to volts exactly as the total is.
                value = dfs[i] / 1000000;
                switch (typeUnits)
                {
                    case UnitMeasure.Types.mkV:
                    case UnitMeasure.Types.mV:
                    case UnitMeasure.Types.V:
                    case UnitMeasure.Types.dBV:
                        dataNoiseMeter[i] = ConverterUnitMeasure.ConvertFromV(value, typeUnits); break;
                    case UnitMeasure.Types.Pa:
                        dataNoiseMeter[i] = value * 1000 / microphoneSensitivity; break;
                    case UnitMeasure.Types.dBPa:
                        dataNoiseMeter[i] = 20 * Math.Log10(value * 1000 / microphoneSensitivity / (2.0 * Math.Pow(10, -5))); break;
                    case UnitMeasure.Types.ms2:
                        dataNoiseMeter[i] = value * 1000 / vibrationSensorSensitivity; break;
                    case UnitMeasure.Types.dBa:
                        dataNoiseMeter[i] = 20 * Math.Log10(value * 1000 / vibrationSensorSensitivity / (0.000001)); break;
                }
            }
        }
    }
}
