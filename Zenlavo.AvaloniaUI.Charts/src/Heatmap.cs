/*
 * Chart control that draws one internal HeatmapSeries, registered with the series controller in
 * the constructor. OnPropertyChanged routes each public property to its target: the data adapter
 * to the series, the color provider to the series view, the margin to the view data, and axes into
 * the logical tree. Adapter value updates and color provider property changes both clear the
 * interaction's cached image and request a redraw. Axes fall back to lazily created defaults.
 * Screen/diagram conversion passes through axis layouts from the axes controller, the view data's
 * axis mapping and each axis's scale type map.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media.Imaging;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Charts.Native;
namespace Zenlavo.AvaloniaUI.Charts;
public class Heatmap : ChartControl
{
    public static readonly DirectProperty<Heatmap, HeatmapAxisX> AxisXProperty =
        AvaloniaProperty.RegisterDirect<Heatmap, HeatmapAxisX>(
            "AxisX",
            o => o.AxisX,
            (o, v) => o.AxisX = v);

    public static readonly DirectProperty<Heatmap, HeatmapAxisY> AxisYProperty =
        AvaloniaProperty.RegisterDirect<Heatmap, HeatmapAxisY>(
            nameof(AxisY),
            o => o.AxisY,
            (o, v) => o.AxisY = v);

    public static readonly DirectProperty<Heatmap, HeatmapDataAdapter> DataAdapterProperty =
        AvaloniaProperty.RegisterDirect<Heatmap, HeatmapDataAdapter>(
            "DataAdapter",
            o => o.DataAdapter,
            (o, v) => o.DataAdapter = v);

    public static readonly DirectProperty<Heatmap, IHeatmapColorProvider> ColorProviderProperty =
        AvaloniaProperty.RegisterDirect<Heatmap, IHeatmapColorProvider>(
            nameof(ColorProvider),
            o => o.ColorProvider,
            (o, v) => o.ColorProvider = v);

    public static readonly StyledProperty<Thickness> DiagramMarginProperty =
        AvaloniaProperty.Register<Heatmap, Thickness>(
            nameof(DiagramMargin),
            default);

    /// <summary>
    /// The only series this control shows; it is never exposed publicly and is registered once in
    /// the constructor.
    /// </summary>
    readonly HeatmapSeries series = new HeatmapSeries();

    HeatmapAxisX axisX;
    HeatmapAxisY axisY;
    HeatmapAxisX defaultAxisX;
    HeatmapAxisY defaultAxisY;
    HeatmapDataAdapter dataAdapter;
    IHeatmapColorProvider colorProvider;

    /// <summary>
    /// The cast relies on CreateViewData below returning a CartesianDrawingAreaViewData.
    /// </summary>
    CartesianDrawingAreaViewData CartesianViewData => (CartesianDrawingAreaViewData)ViewData;

    /// <summary>
    /// Takes the single series group and its single interaction. SingleOrDefault throws if more
    /// than one exists, yields a default entry whose Value is null if none exists, and the as cast
    /// gives null for any other interaction type.
    /// </summary>
    HeatmapSeriesInteraction Interaction => Controller.SeriesController.SeriesGroups.SingleOrDefault().Value
        ?.Interactions.SingleOrDefault().Value as HeatmapSeriesInteraction;

    /// <summary>
    /// Created and added to LogicalChildren on first read only, so later reads reuse one instance;
    /// the Y default below follows the same rule.
    /// </summary>
    HeatmapAxisX DefaultAxisX
    {
        get
        {
            if (defaultAxisX is null)
            {
                defaultAxisX = new HeatmapAxisX();
                LogicalChildren.Add(defaultAxisX);
            }

            return defaultAxisX;
        }
    }

    HeatmapAxisY DefaultAxisY
    {
        get
        {
            if (defaultAxisY is null)
            {
                defaultAxisY = new HeatmapAxisY();
                LogicalChildren.Add(defaultAxisY);
            }

            return defaultAxisY;
        }
    }

    /// <summary>
    /// Builds a new one-element array on every read; an assigned AxisX takes precedence over the
    /// default.
    /// </summary>
    protected internal override IReadOnlyList<Axis> ActualAxesX =>
        AxisX is null ? new[] { DefaultAxisX } : new[] { AxisX };

    protected internal override IReadOnlyList<Axis> ActualAxesY =>
        AxisY is null ? new[] { DefaultAxisY } : new[] { AxisY };

    public Thickness DiagramMargin
    {
        get => GetValue(DiagramMarginProperty);
        set => SetValue(DiagramMarginProperty, value);
    }

    public HeatmapAxisX AxisX
    {
        get => axisX;
        set => SetAndRaise(AxisXProperty, ref axisX, value);
    }

    public HeatmapAxisY AxisY
    {
        get => axisY;
        set => SetAndRaise(AxisYProperty, ref axisY, value);
    }

    public HeatmapDataAdapter DataAdapter
    {
        get => dataAdapter;
        set => SetAndRaise(DataAdapterProperty, ref dataAdapter, value);
    }
    
    [Content]
    public IHeatmapColorProvider ColorProvider
    {
        get => colorProvider;
        set => SetAndRaise(ColorProviderProperty, ref colorProvider, value);
    }

    /// <summary>
    /// Reports the series to the controller as an Add at index 0, the same notification a series
    /// collection would send, since this control has no collection of its own.
    /// </summary>
    public Heatmap()
    {
        Controller.SeriesController.OnSeriesCollectionUpdate(
            new(
                NotifyCollectionChangedAction.Add,
                new[] { series },
                0));
    }

    /// <summary>
    /// Dropping the cached image forces the next drawing to rebuild it. The redraw is requested
    /// even when no interaction exists yet.
    /// </summary>
    void ClearImage()
    {
        Interaction?.ClearImage();
        ViewData.RequestDrawing();
    }
    
    void AdapterOnValuesUpdated(object sender, EventArgs e) => ClearImage();

    void ColorProviderPropertyChanged(object sender, PropertyChangedEventArgs e) => ClearImage();

    /// <summary>
    /// All three buttons scroll. DiagramMargin is copied once here; later changes are pushed into
    /// the view data in OnPropertyChanged.
    /// </summary>
    protected override PaneDrawingAreaViewData CreateViewData(ChartController controller, IScaleProvider scaleProvider)
    {
        return new CartesianDrawingAreaViewData(controller, scaleProvider)
        {
            ScrollMouseButtons = MouseButton.Left | MouseButton.Middle | MouseButton.Right,
            DiagramMargin = DiagramMargin
        };
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        if (change.Property == DataAdapterProperty)
        {
            // Unsubscribes the adapter the series currently holds before replacing it, so a
            // detached adapter no longer triggers redraws here.
            if (series.DataAdapter is HeatmapDataAdapter oldAdapter)
            {
                oldAdapter.ValuesUpdated -= AdapterOnValuesUpdated;
            }

            series.DataAdapter = DataAdapter;

            if (series.DataAdapter is HeatmapDataAdapter newAdapter)
            {
                newAdapter.ValuesUpdated += AdapterOnValuesUpdated;
            }
        }
        else if (change.Property == ColorProviderProperty)
        {
            ((HeatmapSeriesView)series.ActualView).ColorProvider = ColorProvider;
            
            if (change.OldValue is IHeatmapColorProvider oldColorProvider)
            {
                oldColorProvider.PropertyChanged -= ColorProviderPropertyChanged;
            }
            
            if (change.NewValue is IHeatmapColorProvider newColorProvider)
            {
                newColorProvider.PropertyChanged += ColorProviderPropertyChanged;
            }
            
            // Cleared right away because existing image colors no longer match the new provider.
            ClearImage();
        }
        else if(change.Property == DiagramMarginProperty)
        {
            CartesianViewData.DiagramMargin = DiagramMargin;
        }
        
        // The properties tested in the two chains are distinct, so at most one branch across both
        // chains runs for a given change.
        if (change.Property == AxisXProperty)
        {
            if (change.OldValue is HeatmapAxisX oldAxisX)
            {
                // The old axis leaves the logical tree and stops notifying; the new one joins and
                // reports through OnAxisXChanged. Unlike PolarChart, the axes controller is not
                // asked to update here.
                LogicalChildren.Remove(oldAxisX);
                oldAxisX.ChartElementChanged -= OnAxisXChanged;
            }

            if (change.NewValue is HeatmapAxisX newAxisX)
            {
                LogicalChildren.Add(newAxisX);
                newAxisX.ChartElementChanged += OnAxisXChanged;
            }
        }
        else if (change.Property == AxisYProperty)
        {
            if (change.OldValue is HeatmapAxisY oldAxisY)
            {
                LogicalChildren.Remove(oldAxisY);
                oldAxisY.ChartElementChanged -= OnAxisYChanged;
            }

            if (change.NewValue is HeatmapAxisY newAxisY)
            {
                LogicalChildren.Add(newAxisY);
                newAxisY.ChartElementChanged += OnAxisYChanged;
            }
        }

        // Base runs last, after series, subscriptions and logical children already reflect the
        // change.
        base.OnPropertyChanged(change);
    }

    protected internal override double GetAxisXLength(Rect viewport) => viewport.Width;

    protected internal override double GetAxisYLength(Rect viewport) => viewport.Height;

    /// <summary>
    /// The cast requires every axis passed here to be a HeatmapAxis; the axis position is converted
    /// with ToVertical for X and ToHorizontal for Y.
    /// </summary>
    protected internal override ChartElementPosition GetAxisXPosition(Axis axis) => ((HeatmapAxis)axis).Position.ToVertical();

    protected internal override ChartElementPosition GetAxisYPosition(Axis axis) => ((HeatmapAxis)axis).Position.ToHorizontal();

    /// <summary>
    /// Pending controller updates are processed first so the bitmap reflects current data; returns
    /// null when no interaction exists.
    /// </summary>
    public WriteableBitmap Export()
    {
        Controller.ProcessUpdates();
        return Interaction?.CreateBitmap();
    }

    /// <summary>
    /// The point is first translated into drawing-area coordinates, then each axis turns its pixel
    /// coordinate into a native string value.
    /// </summary>
    public HeatmapDiagramCoordinates ScreenPointToDiagramPoint(Point position)
    {
        Point? pos = this.TranslatePoint(position, (Visual)ViewData.DrawingArea);

        if (pos is not null)
        {
            string argumentX = GetNativeValue(Controller.AxesController.GetAxisXLayout(String.Empty), pos.Value.X);
            string argumentY = GetNativeValue(Controller.AxesController.GetAxisYLayout(String.Empty), pos.Value.Y);

            // The last value records whether the translated point lies inside the viewport;
            // arguments are still computed for points outside it.
            return new(argumentX, argumentY, ViewData.Viewport.Contains(pos.Value));
        }

        // TranslatePoint gives null when the two visuals share no tree, and default coordinates
        // are returned then.
        return new HeatmapDiagramCoordinates();
    }

    public Point? DiagramPointToScreenPoint(string argumentX, string argumentY)
    {
        var xLayout = Controller.AxesController.GetAxisXLayout(String.Empty);
        var yLayout = Controller.AxesController.GetAxisYLayout(String.Empty);

        if (xLayout is not null && yLayout is not null)
        {
            // Either conversion can yield null, and then no point is returned.
            double? x = GetRefinedValue(xLayout, argumentX);
            double? y = GetRefinedValue(yLayout, argumentY);

            if (x is not null && y is not null)
            {
                return ((Visual)ViewData.DrawingArea).TranslatePoint(new(x.Value, y.Value), this);
            }
        }

        return default;
    }

    /// <summary>
    /// Converts a pixel to a refined axis value through the mapping, then asks the scale type map
    /// for the native value; a non-string result becomes null through the as cast.
    /// </summary>
    private string GetNativeValue(AxisLayout layout, double mousePosition)
    {
        AxisMapping mapping = CartesianViewData.GetMapping(layout);

        if (mapping is not null)
        {
            double position = mapping.ScreenToRefined(mousePosition, false);
            return layout.Axis.Data.ScaleTypeMap?.GetNativeValue(position) as string;
        }

        return null;
    }
    
    /// <summary>
    /// Inverse of GetNativeValue: native value to refined through the scale type map, then refined
    /// to pixel through the mapping; null if either piece is missing.
    /// </summary>
    private double? GetRefinedValue(AxisLayout layout, object value)
    {
        double? refinedValue = layout.Axis.Data.ScaleTypeMap?.GetRefinedValue(value);
        AxisMapping mapping = CartesianViewData.GetMapping(layout);

        if (refinedValue is null || mapping is null)
        {
            return null;
        }

        return mapping.RefinedToScreen(refinedValue.Value, false);
    }
}
