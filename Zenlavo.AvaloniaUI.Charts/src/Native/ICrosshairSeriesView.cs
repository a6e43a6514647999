/*
 * Per-series crosshair behaviour: whether the series appears in the crosshair, whether it uses
 * points or interpolation, and how it supplies crosshair data, label color and label placement.
 */
using Avalonia.Media;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public interface ICrosshairSeriesView {
    bool ShowInCrosshair { get; }
    CrosshairSeriesMode CrosshairMode { get; }

    /// <summary>
    /// Data is keyed by member type, so one method can serve Value, Low, High or any other member
    /// of the series.
    /// </summary>
    double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset);
    Color GetCrosshairColor(Series series, Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType);
    CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value);
    CrosshairSeriesLabelRelativePosition GetCrosshairLabelRelativePosition(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType);
}
