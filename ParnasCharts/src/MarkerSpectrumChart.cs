using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ParnasCharts;

/// <summary>
/// A vertical marker on a spectrum at Position (the X axis unit, Hz for a spectrum). Value is the
/// spectrum's level at that position, kept up to date by the owning SpectrumChart.
/// </summary>
public partial class MarkerSpectrumChart : ObservableObject
{
    [ObservableProperty] private Color _color = Colors.Red;
    [ObservableProperty] private double _position;
    [ObservableProperty] private double? _value;

    public SolidColorBrush SolidColorBrush { get; private set; } = new(Colors.Red);

    partial void OnColorChanged(Color value)
    {
        SolidColorBrush = new SolidColorBrush(value);
        OnPropertyChanged(nameof(SolidColorBrush));
    }
}
