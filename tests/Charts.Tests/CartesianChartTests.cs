/*
 * Checks a chart control under Avalonia's headless platform. A line series over a data adapter is
 * laid out in a shown window, and its diagram coordinates are mapped to screen points. The
 * automatic step of both time-grid alignments is checked on a range of zero length. A Smith-chart
 * mapping is taken from values to a screen point and back. The assembly attribute names TestApp as
 * the application the [AvaloniaFact] test runs under, and test parallelisation is turned off for
 * the whole assembly.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Xunit;
using Zenlavo.AvaloniaUI.Charts;
using Zenlavo.AvaloniaUI.Charts.Native;

[assembly: AvaloniaTestApplication(typeof(Charts.Tests.TestApp))]

// Avalonia's headless platform is one per process: its tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
namespace Charts.Tests;

/// <summary>
/// Bare application that the headless runner builds through BuildAvaloniaApp. It declares no styles
/// or resources, so a control gets a template only where a test sets one.
/// </summary>
public sealed class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

public class CartesianChartTests
{
    [AvaloniaFact]
    public void LineSeriesOverADataAdapterIsLaidOutAndMapsItsPoints()
    {
        var axisX = new AxisX();
        var axisY = new AxisY();
        var chart = new CartesianChart
        {
            // No theme holds a chart template here: the drawing area container shows the chart's view data.
            Template = new FuncControlTemplate<CartesianChart>((c, _) =>
                new DrawingAreaContainer { [!StyledElement.DataContextProperty] = c[!ChartControl.ViewDataProperty] })
        };
        chart.AxesX.Add(axisX);
        chart.AxesY.Add(axisY);
        chart.Series.Add(new CartesianSeries
        {
            DataAdapter = new SortedNumericDataAdapter([0, 5, 10], [0, 50, 100]),
            View = new CartesianLineSeriesView()
        });
        var window = new Window { Content = chart, Width = 400, Height = 300 };
        window.Show();
        // Drains the dispatcher queue so layout and the chart's view data are in place before any
        // point is mapped; both mapped points are then required to be non-null.
        Dispatcher.UIThread.RunJobs();

        var origin = chart.DiagramPointToScreenPoint(new AxisXCoordinate(axisX, 0d), new AxisYCoordinate(axisY, 0d));
        var last = chart.DiagramPointToScreenPoint(new AxisXCoordinate(axisX, 10d), new AxisYCoordinate(axisY, 100d));

        Assert.NotNull(origin);
        Assert.NotNull(last);
        // Larger arguments lie to the right, larger values higher up, all inside the chart.
        Assert.True(last.Value.X > origin.Value.X && last.Value.Y < origin.Value.Y);
        // The rectangle is built from the chart's size alone, so it starts at 0,0 in the chart's
        // own coordinates, the space the mapped points are tested in.
        Assert.True(new Rect(chart.Bounds.Size).Contains(origin.Value) && new Rect(chart.Bounds.Size).Contains(last.Value));
        window.Close();
    }

    [Fact]
    public void TimeGridOfAZeroLengthRangeStepsByOneUnit()
    {
        // A single point gives a visible range of zero length.
        var range = new MinMaxValues(5000, 5000);

        // Minimum and maximum are both 5000, so no step can be derived from the span; both
        // alignments are expected to fall back to a factor of 1.
        Assert.Equal(1, DateTimeGridAlignment.CalculateAuto(null, 1, 50, range, 400).Factor);
        Assert.Equal(1, TimeSpanGridAlignment.CalculateAuto(null, 1, 50, range, 400).Factor);
    }

    [Theory]
    [InlineData(1d, 1d)]
    [InlineData(0.5d, -2d)]
    public void SmithMappingTurnsAScreenPointBackIntoItsValues(double resistance, double reactance)
    {
        // Built from the point (200, 150) and 100. The theory rows check the round trip at (1, 1)
        // and at (0.5, -2), compared to six decimal places.
        var mapping = new SmithDrawingAreaMapping(new Point(200, 150), 100);

        var screen = mapping.RefinedToScreen(resistance, reactance);
        var back = mapping.ScreenToRefined(screen);

        Assert.Equal(resistance, back.X, 6);
        Assert.Equal(reactance, back.Y, 6);
    }
}
