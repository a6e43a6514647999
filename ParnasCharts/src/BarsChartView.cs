/*
 * Renders a BarsChart as bars placed by frequency. Axis settings are applied through Attach and
 * ApplyAxis from the base view. Any property change on the model rebuilds the whole series. Every
 * subscription is kept as an undo action in detach, so a new DataContext first releases the old
 * model.
 */
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Charts;

namespace ParnasCharts;

/// <summary>Draws a BarsChart (DataContext) as side-by-side bars over frequency.</summary>
public class BarsChartView : ChartViewBase
{
    readonly AxisX axisX = new();
    readonly AxisY axisY = new();
    readonly CartesianSideBySideBarSeriesView barView = new() { Color = Avalonia.Media.Colors.SteelBlue };
    readonly CartesianSeries series;
    /// <summary>
    /// Undo actions for every subscription made to the current model; they are run and cleared
    /// whenever DataContext changes.
    /// </summary>
    readonly List<Action> detach = new();
    BarsChart model;

    public BarsChartView()
    {
        series = new CartesianSeries { View = barView, DataAdapter = new SortedNumericDataAdapter() };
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
        model = DataContext as BarsChart;
        if (model == null)
            return;
        detach.Add(Attach(model.AxisX, () => ApplyAxis(model.AxisX, axisX)));
        detach.Add(Attach(model.AxisY, () => ApplyAxis(model.AxisY, axisY)));
        var current = model;
        // The captured current makes a late event from a replaced model do nothing once model has
        // moved on.
        PropertyChangedEventHandler onChart = (_, _) => OnUi(() => { if (current == model) UpdateData(); });
        current.PropertyChanged += onChart;
        detach.Add(() => current.PropertyChanged -= onChart);
        UpdateData();
    }

    void UpdateData()
    {
        var frequencies = model.Frequencies ?? Array.Empty<double>();
        var values = model.Values ?? Array.Empty<double>();
        // Zip stops at the shorter array, so 3 frequencies and 2 values give 2 bars; the pairs are
        // sorted by frequency before they reach the adapter.
        var points = frequencies.Zip(values).OrderBy(p => p.First).Select(p => (p.First, p.Second)).ToList();
        series.SeriesName = model.Name;
        series.DataAdapter = new SortedNumericDataAdapter(points);
        Title.Text = model.Name;
        Title.IsVisible = !string.IsNullOrEmpty(model.Name);
    }
}
