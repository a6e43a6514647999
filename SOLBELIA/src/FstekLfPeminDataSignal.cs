using Avalonia.Media;
using ParnasCharts;
using ParnasData;

namespace SOLBELIA
{
    /// <summary>
    /// ФСТЭК НЧ ПЭМИН: signal+noise and noise per test-signal frequency.
    /// </summary>
    public partial class FstekLfPeminDataSignal : DataSignalBase
    {
        public SeriesResults ChartSignal { get; }
        public SeriesResults ChartNoise { get; }
        public ColumnTableDataViewModel ColumnSignalNoise { get; }
        public ColumnTableDataViewModel ColumnNoise { get; }

        public FstekLfPeminDataSignal(string name) : base(name, "Частота, Гц")
        {
            ChartSignal = ResultsChart.AddSeries("с+ш", Colors.Red);
            ChartNoise = ResultsChart.AddSeries("ш", Colors.Green);
            ColumnSignalNoise = Table.AddColumn("signal", "с+ш").SetColor(Colors.Red);
            ColumnNoise = Table.AddColumn("noise", "ш").SetColor(Colors.Green);
        }
    }
}
