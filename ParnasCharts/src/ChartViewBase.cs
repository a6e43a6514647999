using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Charts;

namespace ParnasCharts;

/// <summary>
/// Common part of the chart views: a title line over Zenlavo.AvaloniaUI.Charts' CartesianChart,
/// and the mapping of an AxisChart onto one of the chart's axes (title, visible/whole range,
/// scrolling, log scale).
/// View-model changes may come from a worker thread; they are applied on the UI thread.
/// </summary>
public abstract class ChartViewBase : UserControl
{
    public CartesianChart Chart { get; } = new();
    protected TextBlock Title { get; } = new() { Margin = new Thickness(4, 2), HorizontalAlignment = HorizontalAlignment.Center };

    bool applyingRange;
    readonly Dictionary<AxisRange, AxisChart> rangeModels = new();

    protected ChartViewBase()
    {
        DockPanel.SetDock(Title, Dock.Top);
        Content = new DockPanel { Children = { Title, Chart } };
    }

    protected static void OnUi(Action action)
    {
        if (Dispatcher.UIThread.CheckAccess())
            action();
        else
            Dispatcher.UIThread.Post(action);
    }

    protected void ApplyAxis(AxisChart model, AxisX axis)
    {
        axis.Range ??= NewRange<AxisXRange>();
        axis.ScaleOptions = model.LogarithmicBase is double b ? new NumericScaleOptions { LogarithmicBase = b } : null;
        ApplyAxisCommon(model, axis, axis.Range);
    }

    protected void ApplyAxis(AxisChart model, AxisY axis)
    {
        axis.Range ??= NewRange<AxisYRange>();
        axis.ScaleOptions = model.LogarithmicBase is double b ? new NumericScaleOptions { LogarithmicBase = b } : null;
        ApplyAxisCommon(model, axis, axis.Range);
    }

    /// <summary>Binds a view model's axis to a chart axis until the returned action is called.</summary>
    protected Action Attach(AxisChart model, Action apply)
    {
        PropertyChangedEventHandler handler = (_, _) => OnUi(apply);
        model.PropertyChanged += handler;
        apply();
        return () => model.PropertyChanged -= handler;
    }

    void ApplyAxisCommon(AxisChart model, CartesianAxis axis, AxisRange range)
    {
        rangeModels[range] = model;
        axis.Title = model.Label;
        axis.EnableScrolling = model.AllowScrolling;
        axis.EnableZooming = model.AllowScrolling;
        applyingRange = true;
        try
        {
            range.WholeMin = double.IsNaN(model.MinimumRange) ? null : model.MinimumRange;
            range.WholeMax = double.IsNaN(model.MaximumRange) ? null : model.MaximumRange;
            range.VisualMin = model.IsAutoScale ? null : model.Start;
            range.VisualMax = model.IsAutoScale ? null : model.Stop;
        }
        finally
        {
            applyingRange = false;
        }
    }

    /// <summary>
    /// A range whose visual limits, when the user scrolls the chart, go back to Start/Stop. Only an axis
    /// the user may scroll writes back: the chart's own fitting (an empty chart's 0..1) must not reach the model.
    /// </summary>
    T NewRange<T>() where T : AxisRange, new()
    {
        var range = new T();
        range.PropertyChanged += (_, e) =>
        {
            if (applyingRange || !rangeModels.TryGetValue(range, out var model) || model.IsAutoScale || !model.AllowScrolling || e.NewValue is not double value)
                return;
            if (e.Property == AxisRange.VisualMinProperty)
                model.Start = value;
            else if (e.Property == AxisRange.VisualMaxProperty)
                model.Stop = value;
        };
        return range;
    }
}
