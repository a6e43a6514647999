/*
 * Shows SpectrumChart and BarsChart in their views on the headless platform, then reads back what
 * the chart control was given: series points, axis range, constant lines and scale options. Points
 * turns a series' data adapter into argument and value pairs for comparison.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using ParnasCharts;
using Xunit;
using Zenlavo.AvaloniaUI.Charts;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Parnas.Tests;

public class ChartTests
{
    static (double X, double Y)[] Points(ISeriesDataAdapter adapter) =>
        Enumerable.Range(0, adapter.ItemCount)
            .Select(i => (adapter.GetNumericalValue(i, SeriesDataMemberType.Argument), adapter.GetNumericalValue(i, SeriesDataMemberType.Value)))
            .ToArray();

    [AvaloniaFact]
    public void SpectrumChart_DrawsSeriesInAxisRange_WithMarkerAtItsPosition()
    {
        // Point i is drawn at OffsetX plus i times Period, so the five values sit at 10, 10.5, 11,
        // 11.5 and 12.
        var chart = new SpectrumChart { Name = "Спектр", Period = 0.5, OffsetX = 10 };
        var marker = new MarkerSpectrumChart { Color = Colors.Red, Position = 11 };
        chart.Markers = new() { marker };
        chart.AxisX.Start = 10;
        chart.AxisX.Stop = 12;
        var view = new SpectrumChartView { DataContext = chart };
        new Window { Content = view }.Show();

        chart.Data = new List<double> { 1, 2, 3, 4, 5 };

        Assert.Contains(view.Chart, view.GetVisualDescendants());
        var series = (CartesianSeries)Assert.Single(view.Chart.Series);
        Assert.Equal(new[] { (10.0, 1.0), (10.5, 2.0), (11.0, 3.0), (11.5, 4.0), (12.0, 5.0) }, Points(series.DataAdapter!));
        var axisX = Assert.Single(view.Chart.AxesX);
        // The X axis's visible range follows AxisX Start and Stop.
        Assert.Equal(10.0, axisX.Range!.VisualMin);
        Assert.Equal(12.0, axisX.Range.VisualMax);
        // The marker becomes a constant line at its position, and its Value is the data at that
        // argument: 11 is index 2, giving 3. Moving it to 11.5 (index 3) moves the line and gives
        // 4.
        var line = Assert.Single(axisX.ConstantLines);
        Assert.Equal(11.0, line.AxisValue);
        Assert.Equal(3.0, marker.Value);

        marker.Position = 11.5;
        Assert.Equal(11.5, Assert.Single(axisX.ConstantLines).AxisValue);
        Assert.Equal(4.0, marker.Value);
    }

    [AvaloniaFact]
    public void BarsChart_DrawsOctaveBarsOnLogarithmicAxis()
    {
        var bars = new BarsChart { Name = "Гистограмма" };
        var view = new BarsChartView { DataContext = bars };
        new Window { Content = view }.Show();

        // A logarithmic base of 2 on the model reaches the axis scale options, and the bars keep
        // their octave frequencies as arguments.
        bars.AxisX.LogarithmicBase = 2;
        bars.SetData(new double[] { 250, 500, 1000, 2000 }, new double[] { 40, 42, 45, 38 });

        var series = (CartesianSeries)Assert.Single(view.Chart.Series);
        Assert.IsType<CartesianSideBySideBarSeriesView>(series.View);
        Assert.Equal(new[] { (250.0, 40.0), (500.0, 42.0), (1000.0, 45.0), (2000.0, 38.0) }, Points(series.DataAdapter!));
        var scale = Assert.IsType<NumericScaleOptions>(Assert.Single(view.Chart.AxesX).ScaleOptions);
        Assert.Equal(2.0, scale.LogarithmicBase);
    }
}
