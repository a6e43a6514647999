/*
 * Smith line view that inherits thickness, markers, colour and the closest-by-distance crosshair,
 * but is drawn by ScatterLinePainter under its own interaction key.
 */
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class SmithScatterLineSeriesView : SmithLineSeriesViewBase
    {
        /// <summary>
        /// Re-states the inherited closest-point lookup: the nearest point to (argument, value)
        /// within searchRadius.
        /// </summary>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value)
        {
            return interaction.GetClosestByDistance(series, mapping, searchRadius, argument, value);
        }

        protected internal override object GetSeriesInteractionKey()
        {
            return "SmithScatterLineSeriesView";
        }

        protected internal override SeriesViewPainter CreatePainter()
        {
            return new ScatterLinePainter();
        }
    }
}
