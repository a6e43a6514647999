/*
 * Abstract base for line views that adds a line Thickness (default 1.0) and a ShowMarkers switch
 * (default false) on top of the point view's marker and crosshair behavior. Both styled properties
 * are registered with CartesianLineSeriesView as their owner type.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class CartesianLineSeriesViewBase : CartesianPointSeriesView, ILineSeriesView
    {
        public static readonly StyledProperty<double> ThicknessProperty = AvaloniaProperty.Register<CartesianLineSeriesView, double>("Thickness", 1.0);
        public static readonly StyledProperty<bool> ShowMarkersProperty = AvaloniaProperty.Register<CartesianLineSeriesView, bool>("ShowMarkers", false);

        protected CartesianLineSeriesViewBase() { }

        public double Thickness
        {
            get => GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        public bool ShowMarkers
        {
            get => GetValue(ShowMarkersProperty);
            set => SetValue(ShowMarkersProperty, value);
        }
    }
}
