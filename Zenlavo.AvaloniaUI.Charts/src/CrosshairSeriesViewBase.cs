/*
 * Shared base for series views that appear in the crosshair. It adds a styled ShowInCrosshair flag
 * and declares the protected abstract hooks each derived view must supply. It implements
 * ICrosshairSeriesView explicitly, forwarding every interface member to those hooks, so derived
 * classes override the protected members rather than the interface ones. Two static helpers give
 * them argument distances in data units or in screen pixels.
 */
using System;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Charts.Native;
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts;

public abstract class CrosshairSeriesViewBase : SeriesViewBase, ICrosshairSeriesView {
    /// <summary>
    /// Defaults to true, so a series shows in the crosshair unless this is turned off.
    /// </summary>
    public static readonly StyledProperty<bool> ShowInCrosshairProperty =
        AvaloniaProperty.Register<CartesianSeriesView, bool>(nameof(ShowInCrosshair), true);

    public bool ShowInCrosshair {
        get { return GetValue(ShowInCrosshairProperty); }
        set { SetValue(ShowInCrosshairProperty, value); }
    }

    protected abstract CrosshairSeriesMode ActualCrosshairMode { get; }
    protected abstract double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset);
    protected abstract Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType);
    protected abstract CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value);
    protected abstract CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType);
    /// <summary>
    /// Distance along the argument axis in data units, ignoring values; for example a point at 5
    /// and a crosshair at 3.5 are 1.5 apart.
    /// </summary>
    protected static double GetCrosshairRefinedDistance(double pointArgument, double crosshairArgument) {
        return Math.Abs(pointArgument - crosshairArgument);
    }
    /// <summary>
    /// Maps both arguments to screen with the value fixed at 0 and returns the length of the vector
    /// between them, so the result is a pixel distance driven only by the argument difference.
    /// </summary>
    protected static double GetCrosshairScreenDistance(IDrawingAreaMapping mapping, double pointArgument, double crosshairArgument) {
        return GeometricUtils.ToVector(mapping.RefinedToScreen(pointArgument, 0, true), mapping.RefinedToScreen(crosshairArgument, 0, false)).Length;
    }
    bool ICrosshairSeriesView.ShowInCrosshair { get { return ShowInCrosshair; } }
    CrosshairSeriesMode ICrosshairSeriesView.CrosshairMode { get { return ActualCrosshairMode; } }
    double ICrosshairSeriesView.Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) { return Interpolate(sortedData, dataMember, leftIndex, rightIndex, offset); }
    /// <summary>
    /// The series argument is dropped here, so derived views choose a colour from the values and
    /// value type alone.
    /// </summary>
    Color ICrosshairSeriesView.GetCrosshairColor(Series series, Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType) { return GetCrosshairColor(values, valueType); }
    CrosshairSeriesData ICrosshairSeriesView.GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) { return GetCrosshairData(interaction, series, mapping, searchRadius, argument, value); }
    CrosshairSeriesLabelRelativePosition ICrosshairSeriesView.GetCrosshairLabelRelativePosition(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType) { return GetCrosshairLabelPosition(values, valueType); }
}
