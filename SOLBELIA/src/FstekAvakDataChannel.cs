using Avalonia.Media;
using ParnasCharts;
using ParnasData;

namespace SOLBELIA
{
    /// <summary>
    /// ФСТЭК АВАК: results of one channel per octave band: sound pressure of the acoustic emitter,
    /// signal+noise and noise. The acoustic channels measure with the microphone, the vibration
    /// and laser channels with the vibration sensor.
    /// </summary>
    public partial class FstekAvakDataChannel : DataSignalBase
    {
        public Types Type { get; }

        public SeriesResults ChartMicrophone { get; }
        public SeriesResults ChartSignal { get; }
        public SeriesResults ChartNoise { get; }
        public ColumnTableDataViewModel ColumnPowerAcousticEmitter { get; }
        public ColumnTableDataViewModel ColumnSignalNoise { get; }
        public ColumnTableDataViewModel ColumnNoise { get; }

        public FstekAvakDataChannel(Types type) : base(GetName(type), "Частота, Гц")
        {
            Type = type;
            ChartMicrophone = ResultsChart.AddSeries("АИ", Colors.Blue, true);
            ChartSignal = ResultsChart.AddSeries("с+ш", Colors.Red);
            ChartNoise = ResultsChart.AddSeries("ш", Colors.Green);
            ResultsChart.AxisRight.Label = "Звуковое давление, дБ(20 мкПа)";
            ColumnPowerAcousticEmitter = Table.AddColumn("microphone", "АИ, дБ(20 мкПа)").SetColor(Colors.Blue);
            ColumnSignalNoise = Table.AddColumn("signal", "с+ш").SetColor(Colors.Red);
            ColumnNoise = Table.AddColumn("noise", "ш").SetColor(Colors.Green);
        }

        static string GetName(Types type) => type switch
        {
            Types.Acoustic => "Акустический",
            Types.AcousticRandom => "Акустический (случайный)",
            Types.Vibro => "Виброакустический",
            _ => "Лазерный",
        };

        public enum Types
        {
            Acoustic,
            AcousticRandom,
            Vibro,
            Laser,
        }
    }
}
