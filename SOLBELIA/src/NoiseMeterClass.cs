/*
 * A background loop keeps reading the selected ADC, shows its spectrum and folds it into bands of
 * the selected frequency list type. The Start and Stop buttons run a single measurement that fills
 * the bar chart and the table. StartSignal stops the loop, runs ProcessingSignal once, then
 * restarts the loop without awaiting it. StartLoopAsync and StopLoopAsync share IsRun,
 * LoopCancelToken and LoopWaitHandler: stop cancels, clears IsRun and waits until the loop's
 * finally block signals the handle.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SolriTra;
using SyvaRa;
using ParnasCharts;
using ParnasData;
using static SOLBELIA.ToolsMethodLF;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace SOLBELIA
{
    public partial class NoiseMeter : BaseMethodLf
    {
        #region PropertiesBinding

        [ObservableProperty] private ButtonsStartStopViewModel buttonsStartStop = new();

        [ObservableProperty] private BarsChart _barsChart = null!;
        [ObservableProperty] private SpectrumChart _spectrumChart = null!;

        [ObservableProperty] private TableDataViewModel table = null!;

        private ColumnTableDataViewModel ColumnNumberOctave = null!;
        private ColumnTableDataViewModel ColumnCentralFrequency = null!;
        private ColumnTableDataViewModel ColumnValue = null!;

        #endregion

        private bool IsRun = false;
        /// <summary>
        /// Holds one band result; values[i] is the level for frequencies[i], both arrays coming
        /// from OctaveFilter.
        /// </summary>
        private class ResultData
        {
            public double[] values = new double[0];
            public double[] frequencies = new double[0];
        }

        [ObservableProperty] private ObservableCollection<TypeListFreqsLF> _typeListFrequenciesList = new() { TypeListFreqsLF._1_1_Octave, TypeListFreqsLF._1_3_Octave };
        [ObservableProperty] private TypeListFreqsLF _selectedTypeListFrequencies = TypeListFreqsLF._1_1_Octave;

        /// <summary>
        /// A new source is made for each single measurement; StopSignal cancels it and waits for
        /// SignalWaitHandler, which StartSignal sets once ProcessingSignal returns.
        /// </summary>
        private CancellationTokenSource SignalCancelToken = new();
        private AutoResetEvent SignalWaitHandler = new(false);

        /// <summary>
        /// Recreated on each loop start, because a cancelled source stays cancelled.
        /// </summary>
        private CancellationTokenSource LoopCancelToken = new();
        private AutoResetEvent LoopWaitHandler = new(false);

        public NoiseMeter()
        {
            #region PropertiesBinding

            SpectrumChart = new();
            SpectrumChart.AxisX.Label = "Частота, Гц";
            SpectrumChart.AxisY.Label = "Уровень";

            BarsChart = new();
            BarsChart.AxisX.Label = "Частота, Гц";
            BarsChart.AxisY.Label = "Уровень";
            BarsChart.Name = "Гистограмма";

            Table = new TableDataViewModel();

            Table.DataTable.TableName = "Noise";

            // The columns are kept in fields so ProcessingSignal can fill cells row by row and
            // relabel the value column with the input unit.
            ColumnNumberOctave = Table.AddColumn("octave", "Номер октавы");
            ColumnNumberOctave.SetColor(Colors.SteelBlue);

            ColumnCentralFrequency = Table.AddColumn("freq", "Центральная частота, Гц");
            ColumnCentralFrequency.SetColor(Colors.Red);

            ColumnValue = Table.AddColumn("value", "Значение");
            ColumnValue.SetColor(Colors.Green);

            ButtonsStartStop = new();
            ButtonsStartStop.StartAuto = StartSignal;
            ButtonsStartStop.StopAuto = StopSignal;

            #endregion
        }

        private async Task StopSignal()
        {
            SignalCancelToken.Cancel();
            // WaitOne blocks, so it runs on the thread pool to keep the caller's thread free; the
            // auto-reset handle lets one waiter through per Set.
            await Task.Run(() => SignalWaitHandler.WaitOne());
        }
        private async Task StartSignal()
        {
            if (ManagerAdcDac?.Selected is null)
            {
                return;
            }

            if (ManagerAudio?.SelectedGenerator is null)
            {
                return;
            }

            // The loop and the single measurement both read the ADC, so the loop is stopped before
            // this read.
            await StopLoopAsync();

            if(CheckStartSignal())
            {
                // The frequency is saved so it can be restored after the measurement, with the
                // generator switched off.
                double startFrequency = ManagerAudio.SelectedGenerator.Frequency;

                SignalCancelToken = new();
                await ProcessingSignal(SignalCancelToken.Token);
                SignalWaitHandler.Set();

                ManagerAudio.SelectedGenerator.Enable = false;
                ManagerAudio.SelectedGenerator.Frequency = startFrequency;
            }
            // Not awaited: StartLoopAsync only completes after StopLoopAsync, so awaiting it would
            // keep StartSignal from returning.
            _ = StartLoopAsync();
        }

        #region Processing
        private bool CheckStartSignal()
        {
            if (ManagerAdcDac?.Selected is null)
            {
                return false;
            }
            return true;
        }
        private async Task ProcessingSignal(CancellationToken token)
        {
            if (ManagerAudio?.SelectedGenerator is null)
            {
                return;
            }

            if (ManagerAdcDac?.Selected is null)
            {
                return;
            }

            ManagerAdcDac.Selected.CountAveraging = 0;
            ResultData? result = await GetDataAdcAsync(token);
            if (result != null)
            {
                // A cancel during the read leaves the chart and table holding the previous result.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // The bar chart's log base is 2.0 when the selected type's Type is its default
                // value, otherwise 1.25.
                BarsChart.AxisX.LogarithmicBase = SelectedTypeListFrequencies.Type == default ? 2.0 : 1.25;
                BarsChart.SetData(result.frequencies, result.values);

                ColumnValue.SetHeader("Значение, " + ManagerAdcDac.Selected.InputUnitMeasure.Name);
                    
                Table.Clear();
                // Rows are numbered from 1, e.g. three bands give rows 1, 2 and 3, each with its
                // centre frequency and value.
                for (int i = 0; i < result.frequencies.Length; i++)
                {
                    Table.Rows.Add();
                    Table.SetValueCell(ColumnNumberOctave, i + 1);
                    Table.SetValueCell(ColumnCentralFrequency, result.frequencies[i]);
                    Table.SetValueCell(ColumnValue, result.values[i]);
                }
            }
        }
        public override async Task StartLoopAsync()
        {
            // The IsRun check keeps a second call from starting a parallel loop while one is
            // running.
            if (!IsRun)
            {
                IsRun = true;
                IsEnabledAll = true;

                if(ManagerAdcDac?.Selected != null)
                {
                    ManagerAdcDac.Selected.CountAveraging = 0;
                }

                LoopCancelToken = new();

                try
                {
                    while (IsRun)
                    {
                        ResultData? result = await GetDataAdcAsync(LoopCancelToken.Token);
                        if (LoopCancelToken.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        // Without a device the read returns at once, so the loop waits to let the
                        // UI thread run.
                        if (result == null)
                        {
                            await Task.Delay(100);
                        }
                    }
                }
                finally
                {
                    // Releases StopLoopAsync, which waits for this after cancelling, also when a
                    // read or the band calculation has thrown.
                    LoopWaitHandler.Set();
                }
            }
        }
        public override async Task StopLoopAsync()
        {
            // With no loop running the method returns at once instead of waiting on a handle
            // nothing will set.
            if (IsRun)
            {
                LoopCancelToken.Cancel();
                IsRun = false;
                IsEnabledAll = false;
                // Waits for the loop's finally block; IsRun is already false, so the loop exits at
                // its next check even if the read ignored the token.
                await Task.Run(() => LoopWaitHandler.WaitOne());

                // The generator and its playback data are switched off only after the loop has
                // ended.
                if (ManagerAudio?.SelectedGenerator != null)
                {
                    ManagerAudio.SelectedGenerator.Enable = false;
                    ManagerAudio.SelectedGenerator.EnablePlaybackData = false;
                }
            }
        }
        private async Task<ResultData?> GetDataAdcAsync(CancellationToken cancellationToken)
        {
            if (ManagerAdcDac?.Selected is null)
            {
                return null;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            // Raises the right spectrum limit to at least 25000, e.g. 20000 becomes 25000 while
            // 30000 stays; the same value becomes the visible X stop below.
            if (ManagerAdcDac.Selected.RightRangeSpectrum < 25000)
            {
                ManagerAdcDac.Selected.RightRangeSpectrum = 25000;
            }
            // A failed read or an empty spectrum yields null, which the loop answers with a 100 ms
            // pause.
            if (!await ManagerAdcDac.Selected.ReadDataAsync())
            {
                return null;
            }
            if (ManagerAdcDac.Selected.Spectrum.Count == 0)
            {
                return null;
            }

            // The spectrum chart is reconfigured on every read: X axis fixed from 0 to the device
            // maximum, scrollable, shown up to the right spectrum limit.
            SpectrumChart.Period = ManagerAdcDac.Selected.InputResolution.Value;
            SpectrumChart.OffsetX = 0;
            SpectrumChart.AxisX.AllowScrolling = true;
            SpectrumChart.AxisX.IsAutoScale = false;
            SpectrumChart.AxisX.MinimumRange = 0;
            SpectrumChart.AxisX.MaximumRange = ManagerAdcDac.Selected.MaximumRightRangeSpectrum;
            SpectrumChart.AxisY.Label = "Уровень, " + ManagerAdcDac.Selected.InputUnitMeasure.Name;
            SpectrumChart.AxisX.Stop = ManagerAdcDac.Selected.RightRangeSpectrum;
            SpectrumChart.Data = ManagerAdcDac.Selected.Spectrum;
            
            TypeListFreqsLF type = SelectedTypeListFrequencies;
            SyvaRa.UnitMeasure.Types unit = ManagerAdcDac.Selected.InputUnitMeasure.Type;
            double micSens = ManagerAdcDac.Selected.MicrophoneSensitivity;
            double accSens = ManagerAdcDac.Selected.VibrationSensorSensitivity;
            double resolution = ManagerAdcDac.Selected.InputResolution.Value;

            // OctaveFilter turns the microvolt spectrum into band values and centre frequencies,
            // using the resolution, both sensor sensitivities, the band type and the input unit;
            // the third output is discarded.
            OctaveFilter.GetOctaveResearchDataNew(
                    ManagerAdcDac.Selected.Spectrum_mkV.ToArray(),
                    resolution,
                    micSens,
                    accSens,
                    type,
                    unit,
                    out double[] values,
                    out double[] frequencies,
                    out double _);
            
            // The loop only checks this result for null; ProcessingSignal is the caller that puts
            // the arrays into the chart and table.
            ResultData result = new()
            {
                values = values,
                frequencies = frequencies
            };

            return result;
        }
        #endregion
    }
}
