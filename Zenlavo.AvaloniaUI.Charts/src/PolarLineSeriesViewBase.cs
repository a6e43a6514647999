/*
 * Shared base for polar line-style views. It adds a styled line Thickness (default 1) and a
 * ShowMarkers switch (default false) on top of the point view's marker, color and crosshair logic.
 * Concrete subclasses still choose the painter and the crosshair search.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class PolarLineSeriesViewBase : PolarPointSeriesView, ILineSeriesView, IMarkerSeriesView
    {
        #region Dependency properties

        public static readonly StyledProperty<double> ThicknessProperty =
            AvaloniaProperty.Register<PolarLineSeriesViewBase, double>(nameof(Thickness), 1);

        public static readonly StyledProperty<bool> ShowMarkersProperty =
            AvaloniaProperty.Register<PolarLineSeriesViewBase, bool>(nameof(ShowMarkers));

        #endregion Dependency properties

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
