/*
 * Renders a SpectrumChart as a line series, with one constant line on the X axis for each marker.
 * Update routes the model's property notifications by name so only the affected part is refreshed,
 * and a null name means a full refresh. Subscriptions on the model and on the markers are recorded
 * in detach and undone when DataContext changes; the marker subscriptions are also replaced
 * whenever the Markers collection itself is swapped.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Charts;

namespace ParnasCharts;

/// <summary>Draws a SpectrumChart (DataContext): its data as a line, its markers as vertical lines.</summary>
public class SpectrumChartView : ChartViewBase
{
    readonly AxisX axisX = new();
    readonly AxisY axisY = new();
    readonly CartesianLineSeriesView lineView = new();
    readonly CartesianSeries series;
    readonly List<Action> detach = new();
    SpectrumChart model;

    public SpectrumChartView()
    {
        series = new CartesianSeries { View = lineView, DataAdapter = new SortedNumericDataAdapter() };
        Chart.AxesX.Add(axisX);
        Chart.AxesY.Add(axisY);
        Chart.Series.Add(series);
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        foreach (var action in detach)
            action();
        detach.Clear();
        model = DataContext as SpectrumChart;
        if (model == null)
            return;

        detach.Add(Attach(model.AxisX, () => ApplyAxis(model.AxisX, axisX)));
        detach.Add(Attach(model.AxisY, () => ApplyAxis(model.AxisY, axisY)));
        var current = model;
        // Events from a model that is no longer the DataContext are dropped by comparing it with
        // the captured current.
        PropertyChangedEventHandler onChart = (_, args) => OnUi(() => { if (current == model) Update(args.PropertyName); });
        current.PropertyChanged += onChart;
        detach.Add(() => current.PropertyChanged -= onChart);
        Update(null);
    }

    void Update(string property)
    {
        switch (property)
        {
            case nameof(SpectrumChart.Data) or nameof(SpectrumChart.Period) or nameof(SpectrumChart.OffsetX):
                UpdateData();
                break;
            case nameof(SpectrumChart.Markers):
                WatchMarkers();
                break;
            case nameof(SpectrumChart.Color):
                lineView.Color = model.Color;
                break;
            case nameof(SpectrumChart.Name) or nameof(SpectrumChart.IsVisibleCountPoints):
                UpdateTitle();
                break;
            // Null covers both the first call from OnDataContextChanged and a notification that
            // all properties changed.
            case null:
                lineView.Color = model.Color;
                UpdateData();
                WatchMarkers();
                break;
        }
    }

    void UpdateData()
    {
        // ToArray takes a copy, so the X arguments and the values built below come from the same
        // snapshot of the list.
        var data = model.Data?.ToArray() ?? Array.Empty<double>();
        var period = model.Period;
        // A period of 0 or less is treated as no data, in line with GetIndex returning -1 for it.
        if (period <= 0)
            data = Array.Empty<double>();
        var arguments = new double[data.Length];
        // Sample i sits at OffsetX + i * period: OffsetX 5, period 2 and three samples give X
        // values 5, 7 and 9.
        for (int i = 0; i < data.Length; i++)
            arguments[i] = model.OffsetX + i * period;
        series.SeriesName = model.Name;
        series.DataAdapter = new SortedNumericDataAdapter(arguments, data);
        // The title shows the point count, so it has to be refreshed after the new adapter is set.
        UpdateTitle();
    }

    void UpdateTitle()
    {
        // The count comes from the adapter, so it shows the points actually drawn, which is 0 when
        // the period is 0 or less.
        var count = series.DataAdapter?.ItemCount ?? 0;
        Title.Text = model.IsVisibleCountPoints ? $"{model.Name} (точек: {count})" : model.Name;
        Title.IsVisible = !string.IsNullOrEmpty(Title.Text);
    }

    Action unwatchMarkers;

    void WatchMarkers()
    {
        // Drops the handlers of the previous Markers collection before hooking up the current one.
        unwatchMarkers?.Invoke();
        var markers = model.Markers;
        if (markers == null)
        {
            axisX.ConstantLines.Clear();
            unwatchMarkers = null;
            return;
        }
        // The markers currently hooked; unhooking goes through this list, so markers already
        // removed from the collection are still released.
        var watched = new List<MarkerSpectrumChart>();
        PropertyChangedEventHandler onMarker = (_, args) =>
        {
            // Only Position and Color affect the drawn lines; other marker changes, such as Value
            // updates, are ignored.
            if (args.PropertyName is nameof(MarkerSpectrumChart.Position) or nameof(MarkerSpectrumChart.Color))
                OnUi(UpdateMarkers);
        };
        void Rewatch()
        {
            foreach (var marker in watched)
                marker.PropertyChanged -= onMarker;
            watched.Clear();
            watched.AddRange(markers);
            foreach (var marker in watched)
                marker.PropertyChanged += onMarker;
            UpdateMarkers();
        }
        // Any collection change re-hooks every marker and redraws all lines, rather than tracking
        // individual adds and removes.
        NotifyCollectionChangedEventHandler onCollection = (_, _) => OnUi(Rewatch);
        markers.CollectionChanged += onCollection;
        Rewatch();
        unwatchMarkers = () =>
        {
            markers.CollectionChanged -= onCollection;
            foreach (var marker in watched)
                marker.PropertyChanged -= onMarker;
        };
        // Each call adds one more detach entry; every entry calls whichever unwatchMarkers is
        // current and then sets it to null, so the later entries do nothing.
        detach.Add(() => { unwatchMarkers?.Invoke(); unwatchMarkers = null; });
    }

    void UpdateMarkers()
    {
        // Lines are rebuilt from scratch, one per marker, with their titles hidden.
        axisX.ConstantLines.Clear();
        if (model?.Markers == null)
            return;
        foreach (var marker in model.Markers)
            axisX.ConstantLines.Add(new ConstantLine { AxisValue = marker.Position, Color = marker.Color, ShowTitle = false });
    }
}
