using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using ParnasCharts;
using ParnasData;

namespace SOLBELIA
{
    /// <summary>
    /// ФСБ ПДУ поиск: signal+noise and signal/noise ratio of the demodulated LF tone per HF
    /// frequency (MHz) of the HF generator sweep StartFrequency..StopFrequency (Hz).
    /// </summary>
    public partial class FsbPduFindDataSignal : DataSignalBase
    {
        public SeriesResults ChartSignal { get; }
        public SeriesResults ChartSnr { get; }
        public ColumnTableDataViewModel ColumnSignalNoise { get; }
        public ColumnTableDataViewModel ColumnSnr { get; }

        [ObservableProperty] private double _startFrequency = 100e6;
        [ObservableProperty] private double _stopFrequency = 500e6;
        [ObservableProperty] private double _stepFrequency = 1e6;
        [ObservableProperty] private bool _isAutoStepFrequency = true;
        /// <summary>
        /// Полоса НЧ, Гц: окно спектра вокруг тона и полоса расчёта с/ш.
        /// </summary>
        [ObservableProperty] private double _span = 40;
        /// <summary>
        /// Порог с/ш, дБ.
        /// </summary>
        [ObservableProperty] private double _limit = 10;

        public FsbPduFindDataSignal(string name) : base(name, "Частота, МГц")
        {
            ChartSignal = ResultsChart.AddSeries("с+ш", Colors.Red);
            ChartSnr = ResultsChart.AddSeries("с/ш", Colors.Green, true);
            ResultsChart.AxisRight.Label = "с/ш, дБ";
            ColumnSignalNoise = Table.AddColumn("signal", "с+ш").SetColor(Colors.Red);
            ColumnSnr = Table.AddColumn("snr", "с/ш, дБ").SetColor(Colors.Green);
        }
    }
}
