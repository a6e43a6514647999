using CommunityToolkit.Mvvm.ComponentModel;

namespace ParnasCharts;

/// <summary>
/// Bars of values over frequencies (octave bands), shown by BarsChartView; AxisX.LogarithmicBase
/// gives the octave scale.
/// </summary>
public partial class BarsChart : ObservableObject
{
    [ObservableProperty] private string _name = "";
    [ObservableProperty] private double[] _frequencies = Array.Empty<double>();
    [ObservableProperty] private double[] _values = Array.Empty<double>();

    public AxisChart AxisX { get; } = new();
    public AxisChart AxisY { get; } = new();

    /// <summary>Replaces the bars: one bar per frequency, frequencies[i] with height values[i].</summary>
    public void SetData(double[] frequencies, double[] values)
    {
        if (frequencies.Length != values.Length)
            throw new ArgumentException("frequencies and values differ in length");
        Frequencies = frequencies;
        Values = values;
    }
}
