/*
 * Draws a square corner piece, Radius on each side, made of a filled quarter-circle wedge and a
 * one-pixel arc outline, oriented by Position. UpdateGeometry turns Radius and Position into two
 * cached path geometries, once in the constructor and again whenever either property changes.
 * Render only draws those cached shapes, so brush changes need a redraw but no rebuild.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Internal
{
    public class TabItemOuterCorner : Control
    {
        /// <summary>
        /// The filled wedge. geometry2 below is the stroked arc on its own. UpdateGeometry rebuilds
        /// both together and Render reads them.
        /// </summary>
        private PathGeometry? geometry1;
        private PathGeometry? geometry2;

        public static readonly StyledProperty<TabItemCornerPosition> PositionProperty =
            AvaloniaProperty.Register<TabItemOuterCorner, TabItemCornerPosition>(nameof(Position), TabItemCornerPosition.TopLeft);

        public static readonly StyledProperty<double> RadiusProperty =
            AvaloniaProperty.Register<TabItemOuterCorner, double>(nameof(Radius), 4);

        public static readonly StyledProperty<IBrush> StrokeProperty =
            AvaloniaProperty.Register<TabItemOuterCorner, IBrush>(nameof(Stroke));

        public static readonly StyledProperty<IBrush> FillProperty =
            AvaloniaProperty.Register<TabItemOuterCorner, IBrush>(nameof(FillProperty));

        static TabItemOuterCorner()
        {
            // A change to any of these properties invalidates the visual so Render runs again.
            // Radius and Position changes also rebuild the geometry first, in OnPropertyChanged.
            AffectsRender<TabItemOuterCorner>(FillProperty, StrokeProperty, RadiusProperty, PositionProperty);
        }

        public TabItemOuterCorner()
        {
            // Builds the shape from the defaults (Radius 4, TopLeft) so Render has geometry even
            // if neither property is ever set.
            UpdateGeometry();
        }

        public TabItemCornerPosition Position
        {
            get => GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public double Radius
        {
            get => GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public IBrush Stroke
        {
            get => GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public IBrush Fill
        {
            get => GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public override void Render(DrawingContext context)
        {
            base.Render(context);
            if (geometry1 != null)
            {
                context.DrawGeometry(Fill, new Pen() { Brush = Fill, Thickness = 0 }, geometry1);
            }
            if (geometry2 != null)
            {
                context.DrawGeometry(null, new Pen() { Brush = Stroke, Thickness = 1 }, geometry2);
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            base.MeasureOverride(availableSize);
            // Asks for exactly a Radius-sized square regardless of the available space, so the
            // default Radius of 4 measures 4×4.
            return new Size(Radius, Radius);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == RadiusProperty || change.Property == PositionProperty)
            {
                UpdateGeometry();
            }
        }

        void UpdateGeometry()
        {
            // Invariant culture keeps '.' as the decimal separator. A culture that writes 4,5
            // would hand the path parser a comma, which it reads as a separator between two
            // numbers.
            string r = Radius.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The arc radius is pulled in by half a pixel so the one-pixel stroke is centred on
            // the shape's edge and stays inside the Radius square. For example, Radius 4 gives r2
            // = 3.5.
            string r2 = (Radius - 0.5).ToString(System.Globalization.CultureInfo.InvariantCulture);
            switch (Position)
            {
                case TabItemCornerPosition.BottomLeft:
                    geometry1 = PathGeometry.Parse($"M0 {r} A{r} {r} 90 0 0 {r} 0 L{r} {r}Z");
                    geometry2 = PathGeometry.Parse($"M0 {r2} A{r2} {r2} 90 0 0 {r2} 0");
                    break;
                case TabItemCornerPosition.BottomRight:
                    geometry1 = PathGeometry.Parse($"M0 0 A{r} {r} 90 0 0 {r} {r} L0 {r}");
                    geometry2 = PathGeometry.Parse($"M0.5 0 A{r2} {r2} 90 0 0 {r} {r2}");
                    break;
                case TabItemCornerPosition.TopLeft:
                    geometry1 = PathGeometry.Parse($"M0 0 A{r} {r} 90 0 1 {r} {r} L{r} 0Z");
                    geometry2 = PathGeometry.Parse($"M0 0.5 A{r2} {r2} 90 0 1 {r2} {r}");
                    break;
                case TabItemCornerPosition.TopRight:
                    geometry1 = PathGeometry.Parse($"M{r} 0 A{r} {r} 90 0 0 0 {r} L0 0Z");
                    geometry2 = PathGeometry.Parse($"M{r} 0.5 A{r2} {r2} 90 0 0 0.5 {r}");
                    break;
            }
        }
    }
}
