using Avalonia.Media;
using ParnasCharts;
using ParnasData;

namespace SOLBELIA
{
    /// <summary>
    /// ФСТЭК АЭП исследование: sound pressure of the acoustic emitter (microphone, right axis),
    /// signal+noise and noise per LF frequency of one signal.
    /// </summary>
    public partial class FstekAepResearchDataSignal : DataSignalFrequenciesBase
    {
        public SeriesResults ChartMicrophone { get; }
        public SeriesResults ChartSignal { get; }
        public SeriesResults ChartNoise { get; }
        public ColumnTableDataViewModel ColumnPowerAcousticEmitter { get; }
        public ColumnTableDataViewModel ColumnSignalNoise { get; }
        public ColumnTableDataViewModel ColumnNoise { get; }

        public FstekAepResearchDataSignal(string name, FstekAepResearch parent) : base(name, () => parent.CustomFrequencies)
        {
            ChartMicrophone = ResultsChart.AddSeries("АИ", Colors.Blue, true);
            ChartSignal = ResultsChart.AddSeries("с+ш", Colors.Red);
            ChartNoise = ResultsChart.AddSeries("ш", Colors.Green);
            ResultsChart.AxisRight.Label = "Звуковое давление, дБ(20 мкПа)";
            ColumnPowerAcousticEmitter = Table.AddColumn("microphone", "АИ, дБ(20 мкПа)").SetColor(Colors.Blue);
            ColumnSignalNoise = Table.AddColumn("signal", "с+ш").SetColor(Colors.Red);
            ColumnNoise = Table.AddColumn("noise", "ш").SetColor(Colors.Green);
        }
    }
}
