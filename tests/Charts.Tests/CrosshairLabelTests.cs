using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Threading;
using Xunit;
using Zenlavo.AvaloniaUI.Charts;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Charts.Tests;

public class CrosshairLabelTests
{
    readonly AxisX axisX = new();
    readonly AxisY axisY = new();
    readonly CartesianSeries series = new() { DataAdapter = new SortedNumericDataAdapter([0, 5, 10], [0, 50, 100]), View = new CartesianLineSeriesView() };

    // A laid-out chart, so the axes can format the crosshair texts.
    Window ShowChart()
    {
        var chart = new CartesianChart
        {
            Template = new FuncControlTemplate<CartesianChart>((c, _) =>
                new DrawingAreaContainer { [!StyledElement.DataContextProperty] = c[!ChartControl.ViewDataProperty] })
        };
        chart.AxesX.Add(axisX);
        chart.AxesY.Add(axisY);
        chart.Series.Add(series);
        var window = new Window { Content = chart, Width = 400, Height = 300 };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return window;
    }

    CrosshairSeriesLabel Label(params (SeriesDataMemberType Member, Color Color)[] values) =>
        new(series, 0, axisX, axisY, 5, 5d,
            values.ToDictionary(v => v.Member, v => new CrosshairSeriesLabelValue(50, 50d, v.Color, null, default)), null);

    static void Show(CrosshairAllSeriesLabelControl control, CrosshairSeriesLabel label) =>
        new CrosshairAllSeriesLabelItem(new CrosshairOptions(), [label], (CrosshairSeriesLabelPosition)null).UpdateControl(null, control);

    [AvaloniaFact]
    public void AllSeriesLabelRowTakesTheMarkerAndColourOfEachUpdate()
    {
        var window = ShowChart();
        var control = new CrosshairAllSeriesLabelControl();

        // One colour for the whole series: the marker is on the row, none on the values.
        Show(control, Label((SeriesDataMemberType.Value1, Colors.Red), (SeriesDataMemberType.Value2, Colors.Red)));
        var row = ((CrosshairAllSeriesLabelControlData)control.DataContext).SeriesItems[0];
        Assert.True(row.ShowMarker);
        Assert.All(row.ValueItems, item => Assert.False(item.ShowMarker));

        // Two colours: each value carries its own marker, the row none.
        Show(control, Label((SeriesDataMemberType.Value1, Colors.Red), (SeriesDataMemberType.Value2, Colors.Blue)));
        Assert.False(row.ShowMarker);
        Assert.Null(row.Color);
        Assert.All(row.ValueItems, item => Assert.True(item.ShowMarker));

        // Down to one value beside a differently coloured argument: the row takes that value's colour.
        Show(control, Label((SeriesDataMemberType.Argument, Colors.Green), (SeriesDataMemberType.Value, Colors.Blue)));
        Assert.Single(row.ValueItems);
        Assert.Equal(Colors.Blue, row.Color?.Color);
        window.Close();
    }

    [AvaloniaFact]
    public void ReusedValueItemAnnouncesTheNewPrefix()
    {
        var window = ShowChart();
        var control = new CrosshairAllSeriesLabelControl();
        Show(control, Label((SeriesDataMemberType.Value, Colors.Red)));
        var item = ((CrosshairAllSeriesLabelControlData)control.DataContext).SeriesItems[0].ValueItems[0];
        string announced = null;
        item.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(item.ValuePrefix)) announced = item.ValuePrefix; };

        Show(control, Label((SeriesDataMemberType.High, Colors.Red)));

        var highPrefix = series.DataAdapter.GetDataMemberPrefix(SeriesDataMemberType.High);
        Assert.Equal(highPrefix, announced);

        // The grouped label's value item, built and updated as its group does.
        const BindingFlags inside = BindingFlags.Instance | BindingFlags.NonPublic;
        var groupItem = (CrosshairAllSeriesLabelSeriesValueItem)Activator.CreateInstance(typeof(CrosshairAllSeriesLabelSeriesValueItem), inside, null,
            [Label((SeriesDataMemberType.Value, Colors.Red)), SeriesDataMemberType.Value, true], null);
        string groupAnnounced = null;
        groupItem.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(groupItem.ValuePrefix)) groupAnnounced = groupItem.ValuePrefix; };

        typeof(CrosshairAllSeriesLabelSeriesValueItem).GetMethod("UpdateData", inside)!
            .Invoke(groupItem, [Label((SeriesDataMemberType.High, Colors.Red)), SeriesDataMemberType.High, true]);

        Assert.Equal(highPrefix, groupAnnounced);
        window.Close();
    }
}
