/*
 * Heatmap series that owns a single HeatmapSeriesView as its fixed view, exposes no Avalonia
 * property for it, and takes its default name from localized resources.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Localization;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class HeatmapSeries : Series {
        readonly HeatmapSeriesView view = new HeatmapSeriesView();

        protected internal override SeriesViewBase ActualView { get { return view; } }
        protected internal override AvaloniaProperty ActualViewProperty { get { return null; } }

        public HeatmapSeries() {
            SeriesName = ControlResources.SeriesName;
        }
    }
}
