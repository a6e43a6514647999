/*
 * A chart series that holds one PolarSeriesView. The view is stored through a direct property and
 * handed to the base Series through ActualView and ActualViewProperty.
 */
using Avalonia;
using Avalonia.Metadata;

namespace Zenlavo.AvaloniaUI.Charts {
    public class PolarSeries : Series {
        protected internal override SeriesViewBase ActualView => View;
        protected internal override AvaloniaProperty ActualViewProperty => ViewProperty;

        PolarSeriesView view;

        /// <summary>
        /// Marked as content, so in XAML the view can be written as the series' child element.
        /// </summary>
        [Content]
        public PolarSeriesView View {
            get => view;
            set => SetAndRaise(ViewProperty, ref view, value);
        }

        public static readonly DirectProperty<PolarSeries, PolarSeriesView> ViewProperty =
            AvaloniaProperty.RegisterDirect<PolarSeries, PolarSeriesView>(nameof(View), o => o.View, (o, v) => o.View = v);
    }
}
