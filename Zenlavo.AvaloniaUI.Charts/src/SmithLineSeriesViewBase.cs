/*
 * Abstract base for Smith line views. It adds a line Thickness that defaults to 1 and a
 * ShowMarkers flag that defaults to false. Colour, marker size and image, and the closest-point
 * crosshair are inherited from the point view.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class SmithLineSeriesViewBase : SmithPointSeriesView, ILineSeriesView, IMarkerSeriesView
    {
        public static readonly StyledProperty<double> ThicknessProperty =
            AvaloniaProperty.Register<SmithLineSeriesViewBase, double>(nameof(Thickness), 1);

        public static readonly StyledProperty<bool> ShowMarkersProperty =
            AvaloniaProperty.Register<SmithLineSeriesViewBase, bool>(nameof(ShowMarkers));

        public double Thickness
        {
            get { return GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public bool ShowMarkers
        {
            get { return GetValue(ShowMarkersProperty); }
            set { SetValue(ShowMarkersProperty, value); }
        }

        protected SmithLineSeriesViewBase()
        {
        }
    }
}
