using System.Collections.ObjectModel;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ParnasCharts;

/// <summary>
/// A method's results over frequency, shown by ResultsChartView: each series is drawn against
/// AxisLeft, or against AxisRight when IsRightAxis (e.g. signal/noise ratio beside levels).
/// </summary>
public partial class ResultsChart : ObservableObject
{
    [ObservableProperty] private string _name = "";

    public AxisChart AxisX { get; } = new();
    public AxisChart AxisLeft { get; } = new();
    public AxisChart AxisRight { get; } = new();
    public ObservableCollection<SeriesResults> Series { get; } = new();

    public SeriesResults AddSeries(string name, Color color, bool isRightAxis = false)
    {
        var series = new SeriesResults { Name = name, Color = color, IsRightAxis = isRightAxis };
        Series.Add(series);
        return series;
    }
}

/// <summary>Points (x, y) of one result curve.</summary>
public class SeriesResults : ObservableCollection<(double X, double Y)>
{
    public string Name { get; set; } = "";
    public Color Color { get; set; } = Colors.SteelBlue;
    public bool IsRightAxis { get; set; }
}
