/*
 * Coordinates a chart's series and axes by owning a SeriesController and an AxesController and
 * running their updates in the order the axes need. ProcessUpdates loads the axes when none are
 * known, applies pending series changes and then recomputes the scale maps. A series data update
 * raised between passes recomputes the maps at once and requests a redraw. The controller also
 * builds the crosshair and zoom rectangle shown on the chart's overlay.
 */
using System.Collections.Generic;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public class ChartController
    {
        private readonly ChartControl chart;
        private readonly SeriesController seriesController;
        private readonly AxesController axesController;
        /// <summary>
        /// Starts true so the first ProcessUpdates call computes the scale maps, and is set again
        /// by series changes or by ResetScaleMaps.
        /// </summary>
        bool shouldUpdateScaleMaps = true;

        public ChartControl Chart => chart;

        public ICrosshairOptions CrosshairOptions => chart.ActualCrosshairOptions;

        public AxesController AxesController => axesController;

        public SeriesController SeriesController => this.seriesController;

        public ChartController(ChartControl chart)
        {
            this.chart = chart;
            seriesController = new SeriesController();
            axesController = new AxesController();
            seriesController.OnUpdated += SeriesControllerOnUpdated;
        }

        void SeriesControllerOnUpdated(SeriesControllerUpdateArgs e)
        {
            if (e.IsDataUpdated)
                axesController.UpdateAxesMaps(seriesController.SeriesGroups.Values);
            chart.ViewData.RequestDrawing();
        }

        public void ProcessUpdates()
        {
            // Axes are loaded before the scale maps are computed, because UpdateAxesMaps finds
            // each group's axes by key.
            if (axesController.IsEmpty)
            {
                axesController.UpdateAxesX(chart);
                axesController.UpdateAxesY(chart);
            }
            if (!seriesController.IsReady)
            {
                seriesController.ProcessUpdates();
                shouldUpdateScaleMaps = true;
            }
            if (shouldUpdateScaleMaps)
            {
                axesController.UpdateAxesMaps(seriesController.SeriesGroups.Values);
                shouldUpdateScaleMaps = false;
            }
        }

        public IEnumerable<SeriesInteraction> GetSeriesInteractions()
        {
            foreach (var group in seriesController.SeriesGroups.Values)
            {
                foreach (var interaction in group.Interactions)
                {
                    yield return interaction.Value;
                }
            }
        }

        public SeriesInteraction GetSeriesInteraction(Series series)
        {
            // Both lookups use dictionary indexers, so a series whose group or interaction key is
            // not registered throws KeyNotFoundException.
            return seriesController.SeriesGroups[series.SeriesGroupKey].Interactions[series.ActualView.GetSeriesInteractionKey()];
        }

        public bool UpdateItems(Rect viewport)
        {
            return axesController.UpdateAxesLayouts(chart, viewport);
        }

        public void ResetScaleMaps()
        {
            shouldUpdateScaleMaps = true;
        }

        public void UpdateCrosshair(ICrosshairSupportViewData viewData, bool show, Point? position = default)
        {
            // The non-short-circuit & still gives true only when the options allow a crosshair and
            // the caller asks to show it.
            if (this.CrosshairOptions.ShowCrosshair & show)
            {
                if (position.HasValue)
                {
                    chart.OverlayViewData.CrosshairData = viewData.CalculateCrosshair(this.CrosshairOptions, position.Value);
                }
                else if (chart.OverlayViewData.CrosshairData != null)
                {
                    // With no new position, the crosshair is recalculated at its last position,
                    // and when no crosshair is shown yet, none is created.
                    chart.OverlayViewData.CrosshairData = viewData.CalculateCrosshair(this.CrosshairOptions, chart.OverlayViewData.CrosshairData.Position);
                }
            }
            else
            {
                chart.OverlayViewData.CrosshairData = null;
            }
            chart.OverlayViewData.RequestDrawing();
        }

        public void UpdateZoomRect(Point? p1 = default, Point? p2 = default, Axis axis = null)
        {
            OverlayDrawingAreaViewData viewData = chart.OverlayViewData;
            // Both points are needed, and if either one is missing the zoom rectangle is removed.
            viewData.ZoomRectData =
                p1.HasValue && p2.HasValue ?
                new ZoomRectViewData(p1.Value, p2.Value, axis)
                : null;
            chart.OverlayViewData.RequestDrawing();
        }
    }
}
