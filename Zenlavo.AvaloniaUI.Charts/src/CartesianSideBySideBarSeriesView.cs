/*
 * Bar series view that places the bars of several series side by side at the same argument. Fill
 * color and bar width are direct properties kept in fields of this class, while spacing, border
 * thickness and border color are styled properties stored by the Avalonia property system. The
 * crosshair always works in point mode and finds its point by argument through the view's
 * screen-distance callback. Its color comes from Color, and the value's sign sets where its label
 * goes. Interaction comes from SideBySideSeriesInteraction and drawing from SideBySideBarPainter;
 * interpolation is not supported.
 */
using System;
using System.Collections.Generic;
using Avalonia.Media;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the Side-By-Side Bar Series.
    /// </summary>
    public class CartesianSideBySideBarSeriesView : CartesianSeriesView {
        /// <summary>
        /// Styled properties keep their values in the Avalonia property system, so styles and
        /// bindings can set them; the spacing defaults to 1.0.
        /// </summary>
        public static readonly StyledProperty<double> BarDistanceFixedProperty =
            AvaloniaProperty.Register<CartesianSideBySideBarSeriesView, double>(nameof(BarDistanceFixed), 1.0);
        public static readonly StyledProperty<double> BorderThicknessProperty =
            AvaloniaProperty.Register<CartesianSideBySideBarSeriesView, double>(nameof(BorderThickness), 1.0);
        /// <summary>
        /// The type is nullable, so null is an accepted value; the default is a gray with alpha
        /// 128.
        /// </summary>
        public static readonly StyledProperty<Color?> BorderColorProperty =
            AvaloniaProperty.Register<CartesianSideBySideBarSeriesView, Color?>(nameof(BorderColor), Color.FromArgb(128, 128, 128, 128));
        /// <summary>
        /// The value lives in the barWidth field rather than in the property system.
        /// </summary>
        public static readonly DirectProperty<CartesianSideBySideBarSeriesView, double> BarWidthProperty =
            AvaloniaProperty.RegisterDirect<CartesianSideBySideBarSeriesView, double>(nameof(BarWidth),
                o => o.BarWidth, (o, v) => o.BarWidth = v);
        public static readonly DirectProperty<CartesianSideBySideBarSeriesView, Color> ColorProperty =
            AvaloniaProperty.RegisterDirect<CartesianSideBySideBarSeriesView, Color>(nameof(Color),
                o => o.Color, (o, v) => o.Color = v);

        /// <summary>
        /// Starting width of each instance; 0.8 is not passed to the registration, so this
        /// initializer is where it comes from.
        /// </summary>
        private double barWidth = 0.8;
        private Color color;

        /// <inheritdoc/>
        protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairSeriesMode.Point;

        /// <summary>
        /// Gets or sets the fixed distance between neighboring bars in the same side-by-side group. The default value is 1.
        /// </summary>
        public double BarDistanceFixed {
            get { return GetValue(BarDistanceFixedProperty); }
            set { SetValue(BarDistanceFixedProperty, value); }
        }
        /// <summary>
        /// Gets or sets the width of series bars.
        /// </summary>
        public double BarWidth {
            get { return barWidth; }
            // SetAndRaise writes the field and raises a property change only when the new value
            // differs from the old one.
            set { SetAndRaise(BarWidthProperty, ref barWidth, value); }
        }
        /// <summary>
        /// Gets or sets the thickness of the bar borders. The default value is 1.
        /// </summary>
        public double BorderThickness {
            get { return GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the series fill color. 
        /// </summary>
        public Color Color {
            get { return color; }
            set { SetAndRaise(ColorProperty, ref color, value); }
        }
        /// <summary>
        /// Gets or sets the border color of bars.
        /// </summary>
        public Color? BorderColor {
            get { return GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        /// <inheritdoc/>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) {
            // This view offers no interpolation between points, so any call throws.
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        protected override Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType) {
            // Every value member gets the series fill color as its crosshair color.
            return Color;
        }

        /// <inheritdoc/>
        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            // A negative value puts the label at Top, and zero or a positive value puts it at
            // Bottom; for example -2 gives Top and 0 gives Bottom.
            return values[valueType] < 0 ? CrosshairSeriesLabelRelativePosition.Top : CrosshairSeriesLabelRelativePosition.Bottom;
        }

        /// <inheritdoc/>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) {
            // Looks up the point by argument; the lambda captures this call's mapping, so
            // distances are measured with the current drawing area mapping.
            return interaction.GetClosestByArgument(series, mapping, searchRadius, argument, value,
                this, (a1, a2) => GetCrosshairScreenDistance(mapping, a1, a2));
        }

        /// <inheritdoc/>
        protected internal override object GetSeriesInteractionKey() {
            // Each view type returns its own class name, and the range bar subclass overrides
            // this, so range bars get a key separate from plain bars.
            return nameof(CartesianSideBySideBarSeriesView);
        }
        /// <inheritdoc/>
        protected internal override SeriesInteraction CreateSeriesInteraction() {
            // The range bar subclass inherits this interaction unchanged.
            return new SideBySideSeriesInteraction(this);
        }

        /// <inheritdoc/>
        protected internal override SeriesViewPainter CreatePainter() {
            return new SideBySideBarPainter();
        }
    }
}
