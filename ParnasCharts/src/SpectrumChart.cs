/*
 * Holds a sampled trace and its markers, and keeps every marker's Value equal to the data level at
 * its Position. Values are recomputed when Data, Period or OffsetX is replaced, when a marker is
 * added, when a marker's Position changes, and when the whole Markers collection is swapped; the
 * marker subscriptions move along with the collection. GetIndex and GetValue do the mapping from X
 * to sample that all of these use.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ParnasCharts;

/// <summary>
/// A spectrum (or oscillogram) shown by SpectrumChartView: point i of Data lies at
/// X = OffsetX + i * Period. Markers are vertical lines at their Position, each told the level
/// of the spectrum there.
/// </summary>
public partial class SpectrumChart : ObservableObject
{
    [ObservableProperty] private string _name = "";
    [ObservableProperty] private IList<double> _data = new List<double>();
    [ObservableProperty] private double _period = 1;
    [ObservableProperty] private double _offsetX;
    [ObservableProperty] private ObservableCollection<MarkerSpectrumChart> _markers = new();
    [ObservableProperty] private Color _color = Colors.SteelBlue;
    [ObservableProperty] private bool _isVisibleCountPoints = true;

    /// <summary>X is set by the methods (frequency or time window); Y follows the data.</summary>
    public AxisChart AxisX { get; } = new() { IsAutoScale = false };
    public AxisChart AxisY { get; } = new();

    /// <summary>
    /// Cycled by AddMarker, so the sixth marker reuses the first colour.
    /// </summary>
    static readonly Color[] markerColors = { Colors.Red, Colors.Green, Colors.Orange, Colors.Magenta, Colors.DarkCyan };

    public SpectrumChart()
    {
        // The initial collection is subscribed here because OnMarkersChanged runs only when the
        // property is assigned later.
        Markers.CollectionChanged += OnMarkersCollectionChanged;
    }

    /// <summary>Index of the point nearest to X = position.</summary>
    public int GetIndex(double position) => Period > 0 ? (int)Math.Round((position - OffsetX) / Period) : -1;

    /// <summary>The level at X = position, or null outside the data.</summary>
    public double? GetValue(double position)
    {
        var data = Data;
        // GetIndex rounds to the nearest sample: OffsetX 100, Period 10 and position 137 give 3.7,
        // so index 4. Math.Round sends exact halves to the even index, and a Period of 0 or less
        // gives -1.
        var index = GetIndex(position);
        // A position more than half a period before OffsetX gives a negative index and null, and a
        // null Data also gives null.
        if (data == null || index < 0 || index >= data.Count)
            return null;
        return data[index];
    }

    [RelayCommand]
    private void AddMarker()
    {
        // When the X window is automatic or empty, the marker goes to the middle of the data span
        // (1000 points at Period 0.5 from OffsetX 0 give 250); otherwise it goes to the middle of
        // the visible window.
        var position = AxisX.IsAutoScale || AxisX.Stop <= AxisX.Start
            ? OffsetX + (Data?.Count ?? 0) * Period / 2
            : (AxisX.Start + AxisX.Stop) / 2;
        Markers.Add(new MarkerSpectrumChart { Color = markerColors[Markers.Count % markerColors.Length], Position = position });
    }

    [RelayCommand]
    private void RemoveMarker(MarkerSpectrumChart marker)
    {
        // A null argument is ignored.
        if (marker != null)
            Markers.Remove(marker);
    }

    /// <summary>
    /// These run only when the property is assigned; changing items inside the existing Data list
    /// does not update the markers.
    /// </summary>
    partial void OnDataChanged(IList<double> value) => UpdateMarkerValues();
    partial void OnPeriodChanged(double value) => UpdateMarkerValues();
    partial void OnOffsetXChanged(double value) => UpdateMarkerValues();

    partial void OnMarkersChanged(ObservableCollection<MarkerSpectrumChart> oldValue, ObservableCollection<MarkerSpectrumChart> newValue)
    {
        // Handlers move from the old collection and its markers to the new ones, so only the
        // current markers drive value updates.
        if (oldValue != null)
        {
            oldValue.CollectionChanged -= OnMarkersCollectionChanged;
            foreach (var marker in oldValue)
                marker.PropertyChanged -= OnMarkerPropertyChanged;
        }
        if (newValue != null)
        {
            newValue.CollectionChanged += OnMarkersCollectionChanged;
            foreach (var marker in newValue)
                marker.PropertyChanged += OnMarkerPropertyChanged;
        }
        UpdateMarkerValues();
    }

    void OnMarkersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Removed markers are unhooked; added markers are hooked and get their value at once,
        // instead of waiting for the next data change.
        if (e.OldItems != null)
            foreach (MarkerSpectrumChart marker in e.OldItems)
                marker.PropertyChanged -= OnMarkerPropertyChanged;
        if (e.NewItems != null)
            foreach (MarkerSpectrumChart marker in e.NewItems)
            {
                marker.PropertyChanged += OnMarkerPropertyChanged;
                marker.Value = GetValue(marker.Position);
            }
    }

    void OnMarkerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only Position triggers a recompute; assigning Value raises a Value change that this
        // check ignores, so there is no feedback loop.
        if (e.PropertyName == nameof(MarkerSpectrumChart.Position) && sender is MarkerSpectrumChart marker)
            marker.Value = GetValue(marker.Position);
    }

    void UpdateMarkerValues()
    {
        // Markers can be assigned null, and this method also runs from OnMarkersChanged after such
        // an assignment.
        if (Markers == null)
            return;
        foreach (var marker in Markers)
            marker.Value = GetValue(marker.Position);
    }
}
