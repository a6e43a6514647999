/*
 * Polar line series view that paints through SortedLinePainter and snaps the crosshair to the
 * point nearest by argument. Its crosshair mode is set per instance rather than fixed to Point as
 * in PolarPointSeriesView. It keeps the inherited SimpleSeriesInteraction and marker settings and
 * adds linear interpolation between sorted points.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts;

public class PolarLineSeriesView : PolarLineSeriesViewBase
{
    #region Dependency properties

    /// <summary>
    /// Point is registered as the unset value of this direct property, and reads and writes go
    /// through the crosshairMode field.
    /// </summary>
    public static readonly DirectProperty<PolarLineSeriesView, CrosshairSeriesMode> CrosshairModeProperty =
        AvaloniaProperty.RegisterDirect<PolarLineSeriesView, CrosshairSeriesMode>(nameof(CrosshairMode),
            o => o.CrosshairMode, (o, v) => o.CrosshairMode = v, CrosshairSeriesMode.Point);

    #endregion Dependency properties


    #region Fields

    CrosshairSeriesMode crosshairMode;

    #endregion Fields

    protected internal override object GetSeriesInteractionKey() => "PolarLineSeriesView";

    protected internal override SeriesViewPainter CreatePainter() => new SortedLinePainter();

    protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairMode;

    public CrosshairSeriesMode CrosshairMode
    {
        get => crosshairMode;
        set => SetAndRaise(CrosshairModeProperty, ref crosshairMode, value);
    }

    protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction,
        Series? series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) =>
        interaction.GetClosestByArgument(series, mapping, searchRadius, argument, value, this,
            GetCrosshairRefinedDistance);

    /// <summary>
    /// Interpolates one member linearly between two sorted points: with left 10, right 20 and
    /// offset 0.25 it gives (20 - 10) * 0.25 + 10 = 12.5. Offset 0 yields the left value and offset
    /// 1 the right.
    /// </summary>
    protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData,
        SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) =>
        (sortedData[dataMember][rightIndex] - sortedData[dataMember][leftIndex]) * offset +
        sortedData[dataMember][leftIndex];
}
