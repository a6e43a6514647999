using CommunityToolkit.Mvvm.ComponentModel;

namespace ParnasCharts;

/// <summary>
/// One axis of a ParnasCharts chart. The chart views map it onto an axis of
/// Zenlavo.AvaloniaUI.Charts' CartesianChart: Label is the title, Start/Stop the visible range
/// (unless IsAutoScale), MinimumRange/MaximumRange the whole range scrolling may reach,
/// LogarithmicBase a logarithmic scale (null: linear).
/// </summary>
public partial class AxisChart : ObservableObject
{
    [ObservableProperty] private string _label = "";
    [ObservableProperty] private bool _isAutoScale = true;
    [ObservableProperty] private double _start;
    [ObservableProperty] private double _stop = 100;
    [ObservableProperty] private double _minimumRange = double.NaN;
    [ObservableProperty] private double _maximumRange = double.NaN;
    [ObservableProperty] private bool _allowScrolling;
    [ObservableProperty] private double? _logarithmicBase;
}
