/*
 * Checks the two marker views over a SpectrumChart: the values view shows one text per marker, and
 * the settings view adds markers through its first button.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ParnasCharts;
using SyvaRa;
using Xunit;

namespace Parnas.Tests;

public class MarkerViewsTests
{
    [AvaloniaFact]
    public void ValuesMarkersView_ShowsEachMarkersPositionAndLevel()
    {
        // With Period 10, position 20 falls on index 2, whose value is 2. The text joins the
        // position in Hz with the level in volts, the level formatted with up to three decimals in
        // the current culture.
        var chart = new SpectrumChart { Period = 10, Data = new List<double> { 0.5, 1.25, 2 }, UnitMeasure = UnitMeasure.V };
        chart.Markers = new() { new MarkerSpectrumChart { Position = 20 } };
        var view = new ValuesMarkersSpectrumChartView { DataContext = chart };
        new Window { Content = view }.Show();
        Dispatcher.UIThread.RunJobs();

        var marker = Assert.Single(view.GetVisualDescendants().OfType<ValueStaticMarker>());
        Assert.Equal($"20 Гц: {2.0:0.###} В", marker.Value);
    }

    [AvaloniaFact]
    public void SettingsMarkersView_AddsMarkerInTheMiddleOfTheVisibleRange()
    {
        // The axis shows 2 to 6, so a new marker goes to the middle, 4. With Period 1 that is
        // index 4, whose value is 4.
        var chart = new SpectrumChart { Period = 1, Data = new List<double> { 0, 1, 2, 3, 4, 5, 6 } };
        chart.AxisX.Start = 2;
        chart.AxisX.Stop = 6;
        var view = new SettingsMarkersSpectrumView { DataContext = chart };
        new Window { Content = view }.Show();

        // The first button in the logical tree is the add button, and RunJobs lets the view build
        // the new marker's editor.
        var add = view.GetLogicalDescendants().OfType<Button>().First();
        add.Command!.Execute(add.CommandParameter);
        Dispatcher.UIThread.RunJobs();

        var marker = Assert.Single(chart.Markers);
        Assert.Equal(4.0, marker.Position);
        Assert.Equal(4.0, marker.Value);
        Assert.Single(view.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor>());
    }
}
