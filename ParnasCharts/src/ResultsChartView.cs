/*
 * Renders a ResultsChart as one scatter-line series per result set, each placed on the left or
 * right Y axis. Two levels of subscription are kept: detach holds those on the model (axes, series
 * collection, name), and unwatchSeries holds those on each result set's points. BuildSeries
 * rebuilds all series and their point subscriptions whenever the series collection changes. New
 * points are appended incrementally while the adapter is in step with the data; otherwise the
 * series is reloaded.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Charts;

namespace ParnasCharts;

/// <summary>
/// Draws a ResultsChart (DataContext): each SeriesResults as a line with points, against the left
/// axis or the right one.
/// </summary>
public class ResultsChartView : ChartViewBase
{
    /// <summary>
    /// Series with IsRightAxis get this AxisYKey, which matches axisRight.Key; all other series use
    /// an empty key.
    /// </summary>
    const string RightAxisKey = "right";
    readonly AxisX axisX = new();
    readonly AxisY axisLeft = new();
    readonly AxisY axisRight = new() { Key = RightAxisKey, Position = AxisPosition.Far };
    readonly List<Action> detach = new();
    ResultsChart model;

    public ResultsChartView()
    {
        Chart.AxesX.Add(axisX);
        Chart.AxesY.Add(axisLeft);
        Chart.AxesY.Add(axisRight);
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Both lists are undone and all series removed, so nothing of the old model stays
        // attached.
        foreach (var action in detach.Concat(unwatchSeries))
            action();
        detach.Clear();
        unwatchSeries.Clear();
        Chart.Series.Clear();
        model = DataContext as ResultsChart;
        if (model == null)
            return;
        var current = model;
        detach.Add(Attach(current.AxisX, () => ApplyAxis(current.AxisX, axisX)));
        detach.Add(Attach(current.AxisLeft, () => ApplyAxis(current.AxisLeft, axisLeft)));
        detach.Add(Attach(current.AxisRight, () => ApplyAxis(current.AxisRight, axisRight)));
        NotifyCollectionChangedEventHandler onSeries = (_, _) => OnUi(() => { if (current == model) BuildSeries(); });
        current.Series.CollectionChanged += onSeries;
        detach.Add(() => current.Series.CollectionChanged -= onSeries);
        // Any property change on the model refreshes the title, not only a change of Name.
        PropertyChangedEventHandler onName = (_, _) => OnUi(UpdateTitle);
        current.PropertyChanged += onName;
        detach.Add(() => current.PropertyChanged -= onName);
        UpdateTitle();
        BuildSeries();
    }

    void UpdateTitle()
    {
        Title.Text = model?.Name;
        Title.IsVisible = !string.IsNullOrEmpty(Title.Text);
    }

    readonly List<Action> unwatchSeries = new();

    void BuildSeries()
    {
        // Point subscriptions from the previous build are dropped before the series are recreated,
        // so a result set is never watched twice.
        foreach (var action in unwatchSeries)
            action();
        unwatchSeries.Clear();
        Chart.Series.Clear();
        foreach (var results in model.Series)
        {
            var series = new CartesianSeries
            {
                SeriesName = results.Name,
                AxisYKey = results.IsRightAxis ? RightAxisKey : string.Empty,
                View = new CartesianScatterLineSeriesView { Color = results.Color, ShowMarkers = true },
                DataAdapter = new ScatterDataAdapter(results.ToList()),
            };
            Chart.Series.Add(series);
            NotifyCollectionChangedEventHandler onPoints = (_, args) => OnUi(() =>
            {
                // Points are appended only when the adapter already holds everything except the
                // new items. For example, with 10 points shown and 2 added, results.Count is 12
                // and the 2 are appended; any other kind of change, or a count that disagrees,
                // reloads the whole series from results.
                if (args.Action == NotifyCollectionChangedAction.Add && series.DataAdapter is ScatterDataAdapter adapter
                    && adapter.ItemCount + args.NewItems.Count == results.Count)
                {
                    foreach ((double X, double Y) point in args.NewItems)
                        adapter.Add(point);
                }
                else
                    series.DataAdapter = new ScatterDataAdapter(results.ToList());
            });
            results.CollectionChanged += onPoints;
            unwatchSeries.Add(() => results.CollectionChanged -= onPoints);
        }
    }
}
