/*
 * Polar chart control whose series live in a PolarSeriesCollection, filled directly or through
 * SeriesSource and SeriesTemplate; that collection feeds the series controller, and its changes
 * update the logical tree. Axes fall back to lazily created defaults; assigning an axis adds it to
 * the logical tree, subscribes to its changes and asks the axes controller to update. Axis lengths
 * derive from the smaller viewport side, the angular axis as a circumference and the radial axis
 * as a radius. Zoom, scroll and coordinate conversion all delegate to the
 * PolarDrawingAreaViewData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Charts.Native;
namespace Zenlavo.AvaloniaUI.Charts;

public class PolarChart : ChartControl
{
    /// <summary>
    /// Read-only: there is no setter, so the collection instance is fixed for the chart's lifetime.
    /// </summary>
    public static readonly DirectProperty<PolarChart, PolarSeriesCollection> SeriesProperty =
        AvaloniaProperty.RegisterDirect<PolarChart, PolarSeriesCollection>(
            nameof(Series),
            o => o.Series);

    public static readonly DirectProperty<PolarChart, PolarAxisX> AxisXProperty =
        AvaloniaProperty.RegisterDirect<PolarChart, PolarAxisX>(
            "AxisX",
            o => o.AxisX,
            (o, v) => o.AxisX = v);

    public static readonly DirectProperty<PolarChart, PolarAxisY> AxisYProperty =
        AvaloniaProperty.RegisterDirect<PolarChart, PolarAxisY>(
            nameof(AxisY),
            o => o.AxisY,
            (o, v) => o.AxisY = v);

    public static readonly DirectProperty<PolarChart, IEnumerable> SeriesSourceProperty =
        AvaloniaProperty.RegisterDirect<PolarChart, IEnumerable>(
            "SeriesSource",
            o => o.SeriesSource,
            (o, v) => o.SeriesSource = v);

    public static readonly StyledProperty<IDataTemplate?> SeriesTemplateProperty =
        AvaloniaProperty.Register<PolarChart, IDataTemplate?>(
            nameof(SeriesTemplate));

    readonly PolarSeriesCollection series;
    PolarAxisX axisX;
    PolarAxisY axisY;
    IEnumerable seriesSource;

    PolarAxisX defaultAxisX;
    PolarAxisY defaultAxisY;

    PolarDrawingAreaViewData PolarViewData => (PolarDrawingAreaViewData)ViewData;

    PolarAxisX DefaultAxisX
    {
        get
        {
            if (defaultAxisX is null)
            {
                defaultAxisX = new PolarAxisX();
                LogicalChildren.Add(defaultAxisX);
            }

            return defaultAxisX;
        }
    }

    PolarAxisY DefaultAxisY
    {
        get
        {
            if (defaultAxisY is null)
            {
                defaultAxisY = new PolarAxisY();
                LogicalChildren.Add(defaultAxisY);
            }

            return defaultAxisY;
        }
    }

    protected internal override IReadOnlyList<Axis> ActualAxesX =>
        AxisX is null ? new[] { DefaultAxisX } : new[] { AxisX };

    protected internal override IReadOnlyList<Axis> ActualAxesY =>
        AxisY is null ? new[] { DefaultAxisY } : new[] { AxisY };

    [Content]
    public PolarSeriesCollection Series
    {
        get => series;
    }

    public IEnumerable SeriesSource
    {
        get => seriesSource;
        set => SetAndRaise(SeriesSourceProperty, ref seriesSource, value);
    }

    public IDataTemplate? SeriesTemplate
    {
        get => GetValue(SeriesTemplateProperty);
        set => SetValue(SeriesTemplateProperty, value);
    }

    public PolarAxisX AxisX
    {
        get => axisX;
        set => SetAndRaise<PolarAxisX>(AxisXProperty, ref axisX, value);
    }

    public PolarAxisY AxisY
    {
        get => axisY;
        set => SetAndRaise<PolarAxisY>(AxisYProperty, ref axisY, value);
    }

    public PolarChart()
    {
        // The collection registers itself with the series controller; it is given the source and
        // template properties so it can read them from this chart.
        series = new PolarSeriesCollection(
            Controller.SeriesController,
            this,
            SeriesSourceProperty,
            SeriesTemplateProperty);
        
        // Every collection change is mirrored into the logical children through UpdateLogicalTree.
        series.CollectionChanged += (_, args) => UpdateLogicalTree(args);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        if (change.Property == AxisXProperty)
        {
            if (change.OldValue is PolarAxisX oldAxisX)
            {
                LogicalChildren.Remove(oldAxisX);
                oldAxisX.ChartElementChanged -= OnAxisXChanged;
            }

            if (change.NewValue is PolarAxisX newAxisX)
            {
                LogicalChildren.Add(newAxisX);
                newAxisX.ChartElementChanged += OnAxisXChanged;
                // The axes controller is refreshed only when a new axis is set; clearing the
                // property to null does not call it here.
                Controller.AxesController.UpdateAxesX(this);
            }
        }
        else if (change.Property == AxisYProperty)
        {
            if (change.OldValue is PolarAxisY oldAxisY)
            {
                LogicalChildren.Remove(oldAxisY);
                oldAxisY.ChartElementChanged -= OnAxisYChanged;
            }

            if (change.NewValue is PolarAxisY newAxisY)
            {
                LogicalChildren.Add(newAxisY);
                newAxisY.ChartElementChanged += OnAxisYChanged;
                Controller.AxesController.UpdateAxesY(this);
            }
        }

        base.OnPropertyChanged(change);
    }

    protected override PaneDrawingAreaViewData CreateViewData(ChartController controller,
        IScaleProvider scaleProvider)
    {
        return new PolarDrawingAreaViewData(controller, scaleProvider);
    }

    protected internal override double GetAxisXLength(Rect viewport)
    {
        // Circumference of the largest inscribed circle, at least 720. A 400×300 viewport gives
        // 300·π ≈ 942.5; a 200×150 viewport gives about 471, which is raised to 720.
        return Math.Max(720, Math.Min((viewport).Width, (viewport).Height) * Math.PI);
    }

    protected internal override double GetAxisYLength(Rect viewport)
    {
        // Radius of the largest inscribed circle: a 400×300 viewport gives 150.
        return Math.Min((viewport).Width, (viewport).Height) * 0.5;
    }

    /// <summary>
    /// Positions are fixed whatever axis is passed.
    /// </summary>
    protected internal override ChartElementPosition GetAxisXPosition(Axis axis) => ChartElementPosition.Bottom;

    protected internal override ChartElementPosition GetAxisYPosition(Axis axis) => ChartElementPosition.Right;

    public void Zoom(double delta)
    {
        PolarViewData.Zoom(delta);
    }

    public void Scroll(double offset)
    {
        PolarViewData.Scroll(offset);
    }

    public void ResetZoom()
    {
        PolarViewData.ResetZoom();
    }

    public PolarDiagramCoordinates ScreenPointToDiagramPoint(Point position)
    {
        // Proceeds only when the translation succeeds and a mapping exists.
        if (this.TranslatePoint(position, (Visual)ViewData.DrawingArea) is Point screenPosition &&
            PolarViewData.Mapping is not null)
        {
            Point refinedPosition = PolarViewData.Mapping.ScreenToRefined(screenPosition, false);

            // The argument is used as its refined value as is; only the value goes through the Y
            // scale map. Single() is safe because ActualAxesY always has one element.
            double? argument = refinedPosition.X;
            object value = ActualAxesY.Single().Data.ScaleTypeMap?.GetNativeValue(refinedPosition.Y);

            return new PolarDiagramCoordinates(argument, value, ViewData.Viewport.Contains(screenPosition));
        }

        return new PolarDiagramCoordinates();
    }

    /// <summary>
    /// Inverse of ScreenPointToDiagramPoint: the value is refined through the Y scale map, mapped
    /// together with the argument to drawing-area coordinates, then translated back to this
    /// control; null without a mapping or a refinable value.
    /// </summary>
    public Point? DiagramPointToScreenPoint(double argument, object value)
    {
        if (PolarViewData.Mapping is not null)
        {
            double? refinedValue = ActualAxesY.Single().Data.ScaleTypeMap?.GetRefinedValue(value);

            if (refinedValue is not null)
            {
                Point screenPosition = PolarViewData.Mapping.RefinedToScreen(argument, refinedValue.Value, false);
                return ((Visual)ViewData.DrawingArea).TranslatePoint(screenPosition, this);
            }
        }

        return default;
    }
}
