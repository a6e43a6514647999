/*
 * Lollipop series view: a point view with extra line settings (LineThickness, LineColor and
 * LineOrientation) that draws with a LollipopPainter. It keeps the point view's Color, marker
 * properties and SimpleSeriesInteraction. It changes only the crosshair lookup, from nearest by
 * distance to nearest by argument.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class CartesianLollipopSeriesView : CartesianPointSeriesView
    {
        public static readonly StyledProperty<double> LineThicknessProperty = AvaloniaProperty.Register<CartesianLollipopSeriesView, double>("LineThickness", 1);
        public static readonly StyledProperty<Color> LineColorProperty = AvaloniaProperty.Register<CartesianLollipopSeriesView, Color>("LineColor", default(Color));
        /// <summary>
        /// Direct property backed by the lineOrientation field. Its registered default is Vertical.
        /// </summary>
        public static readonly DirectProperty<CartesianLollipopSeriesView, CartesianLollipopOrientation> LineOrientationProperty = AvaloniaProperty.RegisterDirect<CartesianLollipopSeriesView, CartesianLollipopOrientation>(
            "LineOrientation", o => o.LineOrientation, (o, v) => o.LineOrientation = v, CartesianLollipopOrientation.Vertical);

        private CartesianLollipopOrientation lineOrientation;

        public double LineThickness
        {
            get => GetValue(LineThicknessProperty);
            set => SetValue(LineThicknessProperty, value);
        }

        public Color LineColor
        {
            get => GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public CartesianLollipopOrientation LineOrientation
        {
            get => lineOrientation;
            set => SetAndRaise(LineOrientationProperty, ref lineOrientation, value);
        }

        /// <summary>
        /// Replaces the point view's distance search. The point is chosen by argument within
        /// searchRadius, with GetCrosshairScreenDistance on the current mapping as the measure.
        /// </summary>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value)
        {
            return interaction.GetClosestByArgument(series, mapping, searchRadius, argument, value,
                this, (a1, a2) => GetCrosshairScreenDistance(mapping, a1, a2));
        }

        /// <summary>
        /// Fixed string key, distinct from the other views' keys here.
        /// </summary>
        protected internal override object GetSeriesInteractionKey()
        {
            return "CartesianLollipopSeriesView";
        }

        protected internal override SeriesViewPainter CreatePainter()
        {
            return new LollipopPainter();
        }
    }
}
