/*
 * Area series view that keeps the sorted line view's behavior but draws with an AreaPainter, and
 * adds a Transparency setting, a styled property whose default is 0.6.
 */
using Avalonia;
using Avalonia.Metadata;
using Avalonia.Collections;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class CartesianAreaSeriesView : CartesianLineSeriesView, IAreaSeriesView
    {
        public static readonly StyledProperty<double> TransparencyProperty = Avalonia.AvaloniaProperty.Register<CartesianAreaSeriesView, double>("Transparency", 0.6);

        public double Transparency
        {
            get => GetValue(TransparencyProperty);
            set => SetValue(TransparencyProperty, value);
        }

        /// <summary>
        /// Fixed string key, distinct from the keys of the other views in these files.
        /// </summary>
        protected internal override object GetSeriesInteractionKey()
        {
            return "CartesianAreaSeriesView";
        }

        protected internal override SeriesViewPainter CreatePainter()
        {
            return new AreaPainter();
        }
    }
}
