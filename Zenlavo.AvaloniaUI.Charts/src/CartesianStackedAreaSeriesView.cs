/*
 * Stacked area series view that passes crosshair lookup to a StackedSeriesInteraction it creates
 * itself and draws with StackedAreaPainter.
 */
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the series that is a stacked area chart.
    /// </summary>
    public class CartesianStackedAreaSeriesView : CartesianAreaSeriesView {
        /// <inheritdoc/>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) {
            // The cast succeeds only if the interaction passed in is a StackedSeriesInteraction,
            // otherwise it throws InvalidCastException; only the argument is used, and
            // searchRadius and value are ignored.
            return ((StackedSeriesInteraction)interaction).GetCrosshairData(series, mapping, argument);
        }

        /// <inheritdoc/>
        protected internal override object GetSeriesInteractionKey() {
            return nameof(CartesianStackedAreaSeriesView);
        }
        /// <inheritdoc/>
        protected internal override SeriesInteraction CreateSeriesInteraction() {
            return new StackedSeriesInteraction(this);
        }
        /// <inheritdoc/>
        protected internal override SeriesViewPainter CreatePainter() {
            return new StackedAreaPainter();
        }
    }
}
