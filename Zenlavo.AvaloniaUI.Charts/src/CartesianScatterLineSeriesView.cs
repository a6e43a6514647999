/*
 * Scatter line series view: the crosshair finds its point by nearest distance rather than by
 * argument, and drawing uses ScatterLinePainter; everything else comes from the line base class.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the Scatter Line series.
    /// </summary>
    public class CartesianScatterLineSeriesView : CartesianLineSeriesViewBase {
        /// <inheritdoc/>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument,
            double value) {
            // Unlike the argument-based views, this call passes no view and no distance callback.
            return interaction.GetClosestByDistance(series, mapping, searchRadius, argument, value);
        }

        /// <inheritdoc/>
        protected internal override object GetSeriesInteractionKey() {
            return nameof(CartesianScatterLineSeriesView);
        }

        /// <inheritdoc/>
        protected internal override SeriesViewPainter CreatePainter() {
            return new ScatterLinePainter();
        }
    }
}
