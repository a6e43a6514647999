using Avalonia.Media;
using ParnasCharts;
using ParnasData;

namespace SOLBELIA
{
    /// <summary>
    /// ФСБ АЭП поиск: signal+noise and signal/noise ratio per LF frequency of one signal.
    /// </summary>
    public partial class FsbAepFindDataSignal : DataSignalFrequenciesBase
    {
        public SeriesResults ChartSignal { get; }
        public SeriesResults ChartSnr { get; }
        public ColumnTableDataViewModel ColumnSignalNoise { get; }
        public ColumnTableDataViewModel ColumnSnr { get; }

        /// <summary>
        /// Порог с/ш, дБ.
        /// </summary>
        [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty] private double _limit = 10;

        public FsbAepFindDataSignal(string name, FsbAepFind parent) : base(name, () => parent.CustomFrequencies)
        {
            ChartSignal = ResultsChart.AddSeries("с+ш", Colors.Red);
            ChartSnr = ResultsChart.AddSeries("с/ш", Colors.Green, true);
            ResultsChart.AxisRight.Label = "с/ш, дБ";
            ColumnSignalNoise = Table.AddColumn("signal", "с+ш").SetColor(Colors.Red);
            ColumnSnr = Table.AddColumn("snr", "с/ш, дБ").SetColor(Colors.Green);
        }
    }
}
