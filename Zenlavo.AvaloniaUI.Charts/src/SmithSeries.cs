/*
 * A series whose view must be a SmithSeriesView. View is the XAML content and is exposed to the
 * base class through ActualView and ActualViewProperty.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class SmithSeries : Series
    {
        public static readonly DirectProperty<SmithSeries, SmithSeriesView> ViewProperty =
            AvaloniaProperty.RegisterDirect<SmithSeries, SmithSeriesView>(nameof(View), o => o.View, (o, v) => o.View = v);

        SmithSeriesView view;

        protected internal override SeriesViewBase ActualView => View;
        protected internal override AvaloniaProperty ActualViewProperty => ViewProperty;

        [Avalonia.Metadata.Content]
        public SmithSeriesView View
        {
            get { return view; }
            set { SetAndRaise(ViewProperty, ref view, value); }
        }
    }
}
