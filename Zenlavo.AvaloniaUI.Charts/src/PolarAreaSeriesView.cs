/*
 * A polar series view that fills the area under its line. It inherits the line view's behavior and
 * adds a Transparency styled property whose default is 0.6. It draws with an AreaPainter and
 * reports its own interaction key.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class PolarAreaSeriesView : PolarLineSeriesView, IAreaSeriesView {
        public static readonly StyledProperty<double> TransparencyProperty =
            AvaloniaProperty.Register<PolarAreaSeriesView, double>(nameof(Transparency), 0.6);

        public double Transparency {
            get => GetValue(TransparencyProperty);
            set => SetValue(TransparencyProperty, value);
        }

        /// <summary>
        /// The key is a fixed string per view type, so every PolarAreaSeriesView instance returns
        /// the same key.
        /// </summary>
        protected internal override object GetSeriesInteractionKey() => "PolarAreaSeriesView";

        protected internal override SeriesViewPainter CreatePainter() => new AreaPainter();
    }
}
