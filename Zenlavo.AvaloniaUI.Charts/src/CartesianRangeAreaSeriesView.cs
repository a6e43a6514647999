using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Media.Imaging;
using Avalonia.Media;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the series that is a range area chart.
    /// </summary>
    public class CartesianRangeAreaSeriesView : CartesianSeriesView, IRangeAreaSeriesView
    {
        public static readonly StyledProperty<double> Marker1SizeProperty =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, double>(nameof(Marker1Size), 8.0);
        public static readonly StyledProperty<double> Marker2SizeProperty =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, double>(nameof(Marker2Size), 8.0);
        public static readonly StyledProperty<IImage?> Marker1ImageProperty =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, IImage?>(nameof(Marker1Image));
        public static readonly StyledProperty<IImage?> Marker2ImageProperty =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, IImage?>(nameof(Marker2Image));
        public static readonly StyledProperty<string?> Marker1ImageCssProperty =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, string?>(nameof(Marker1ImageCss));
        public static readonly StyledProperty<string?> Marker2ImageCssProperty =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, string?>(nameof(Marker2ImageCss));
        public static readonly StyledProperty<double> TransparencyProperty =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, double>(nameof(Transparency), 0.4);
        public static readonly StyledProperty<double> Thickness1Property =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, double>(nameof(Thickness1), 1);
        public static readonly StyledProperty<double> Thickness2Property =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, double>(nameof(Thickness2), 1);
        public static readonly StyledProperty<bool> ShowMarkers1Property =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, bool>(nameof(ShowMarkers1));
        public static readonly StyledProperty<bool> ShowMarkers2Property =
            AvaloniaProperty.Register<CartesianRangeAreaSeriesView, bool>(nameof(ShowMarkers2));
        /// <summary>
        /// The fill colour is kept in a plain field, apart from the line colours Color1 and Color2.
        /// </summary>
        public static readonly DirectProperty<CartesianRangeAreaSeriesView, Color> ColorProperty =
            AvaloniaProperty.RegisterDirect<CartesianRangeAreaSeriesView, Color>(nameof(Color),
                o => o.Color, (o, v) => o.Color = v);
        public static readonly DirectProperty<CartesianRangeAreaSeriesView, Color> Color1Property =
            AvaloniaProperty.RegisterDirect<CartesianRangeAreaSeriesView, Color>(nameof(Color1),
                o => o.Color1, (o, v) => o.Color1 = v);
        public static readonly DirectProperty<CartesianRangeAreaSeriesView, Color> Color2Property =
            AvaloniaProperty.RegisterDirect<CartesianRangeAreaSeriesView, Color>(nameof(Color2),
                o => o.Color2, (o, v) => o.Color2 = v);
        /// <summary>
        /// Unlike the styled properties above, this one is direct and backed by a field, so it is
        /// not stylable. The registered unset value is Point.
        /// </summary>
        public static readonly DirectProperty<CartesianRangeAreaSeriesView, CrosshairSeriesMode> CrosshairModeProperty =
            AvaloniaProperty.RegisterDirect<CartesianRangeAreaSeriesView, CrosshairSeriesMode>(nameof(CrosshairMode),
                o => o.CrosshairMode, (o, v) => o.CrosshairMode = v, CrosshairSeriesMode.Point);

        private Color color;
        private Color color1;
        private Color color2;
        private CrosshairSeriesMode crosshairMode;

        /// <inheritdoc/>
        protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairMode;
        /// <summary>
        /// Gets or sets a mode that is used to display crosshair on the chart. The default is CrosshairSeriesMode.Point .
        /// </summary>
        public CrosshairSeriesMode CrosshairMode {
            get => crosshairMode;
            set => SetAndRaise(CrosshairModeProperty, ref crosshairMode, value);
        }

        /// <summary>
        /// Gets or sets the thickness of the line that is used to draw the series. The default value is 1.
        /// </summary>
        public double Thickness1 { get { return GetValue(Thickness1Property); } set { SetValue(Thickness1Property, value); } }
        /// <summary>
        /// Gets or sets the thickness of the line that is used to draw the series. The default value is 1.
        /// </summary>
        public double Thickness2 { get { return GetValue(Thickness2Property); } set { SetValue(Thickness2Property, value); } }
        /// <summary>
        /// Gets or sets whether to show markers at points. The default value is false.
        /// </summary>
        public bool ShowMarkers1 { get { return GetValue(ShowMarkers1Property); } set { SetValue(ShowMarkers1Property, value); } }
        /// <summary>
        /// Gets or sets whether to show markers at points. The default value is false.
        /// </summary>
        public bool ShowMarkers2 {
            get { return GetValue(ShowMarkers2Property); }
            set { SetValue(ShowMarkers2Property, value); }
        }
        /// <summary>
        /// Gets or sets the transparency of the area, from 0.0 to 1.0. 
        /// </summary>
        public double Transparency { get { return GetValue(TransparencyProperty); } set { SetValue(TransparencyProperty, value); } }
        /// <summary>
        /// Gets or sets the color used to fill the series. 
        /// </summary>
        public Color Color { get => color; set => SetAndRaise(ColorProperty, ref color, value); }
        /// <summary>
        /// Gets or sets the color of the lower range marker and the curve that connects the lower range values.
        /// </summary>
        public Color Color1 { get => color1; set => SetAndRaise(Color1Property, ref color1, value); }
        /// <summary>
        /// Gets or sets the color of the upper range marker and the curve that connects the upper range values.
        /// </summary>
        public Color Color2 { get => color2; set => SetAndRaise(Color2Property, ref color2, value); }
        public double Marker1Size { get => GetValue(Marker1SizeProperty); set => SetValue(Marker1SizeProperty, value); }
        public double Marker2Size { get => GetValue(Marker2SizeProperty); set => SetValue(Marker2SizeProperty, value); }
        public IImage? Marker1Image { get => GetValue(Marker1ImageProperty); set => SetValue(Marker1ImageProperty, value); }
        public IImage? Marker2Image { get => GetValue(Marker2ImageProperty); set => SetValue(Marker2ImageProperty, value); }
        public string? Marker1ImageCss { get => GetValue(Marker1ImageCssProperty); set => SetValue(Marker1ImageCssProperty, value); }
        public string? Marker2ImageCss { get => GetValue(Marker2ImageCssProperty); set => SetValue(Marker2ImageCssProperty, value); }

        /// <inheritdoc/>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) {
            var leftVal = sortedData[dataMember][leftIndex];
            // Linear interpolation between the two neighbouring points; offset 0 gives the left
            // value and 1 the right. For left 10, right 20 and offset 0.25 the result is 12.5.
            return (sortedData[dataMember][rightIndex] - leftVal) * offset + leftVal;
        }

        /// <inheritdoc/>
        protected override Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType) {
            // Only Value1 and Value2 have crosshair colours here. Any other member, including
            // Argument, throws instead of falling back to the fill colour.
            return valueType switch {
                SeriesDataMemberType.Value1 => Color1,
                SeriesDataMemberType.Value2 => Color2,
                _ => throw new ArgumentOutOfRangeException(nameof(valueType), valueType, null)
            };
        }

        /// <inheritdoc/>
        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            // Any member other than Value1 is paired with Value1, so both Value1 and Value2 must
            // be in the values dictionary or the lookup throws.
            var oppositeDataMember = valueType == SeriesDataMemberType.Value1 ? SeriesDataMemberType.Value2 : SeriesDataMemberType.Value1;
            // A label goes above its point when its bound is the higher of the two and below
            // otherwise, so the two labels of one argument stay apart. When both bounds are equal,
            // both labels go to the bottom right.
            return values[valueType] > values[oppositeDataMember] ? CrosshairSeriesLabelRelativePosition.TopRight : CrosshairSeriesLabelRelativePosition.BottomRight;
        }

        /// <inheritdoc/>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius,
                                                                double argument, double value) {
            // Points are found by argument first, and screen distance decides between candidates,
            // so the crosshair follows the pointer horizontally even away from the area.
            return interaction.GetClosestByArgument(series, mapping, searchRadius, argument, value,
                this, (a1, a2) => GetCrosshairScreenDistance(mapping, a1, a2));
        }

        /// <inheritdoc/>
        protected internal override object GetSeriesInteractionKey() {
            // The key is the type name, so views of this type share one interaction. Derived types
            // that keep this key would share it too.
            return nameof(CartesianRangeAreaSeriesView);
        }

        /// <inheritdoc/>
        protected internal override SeriesInteraction CreateSeriesInteraction() {
            return new SimpleSeriesInteraction(this);
        }

        /// <inheritdoc/>
        protected internal override SeriesViewPainter CreatePainter() {
            return new RangeAreaPainter();
        }

        /// <inheritdoc/>
        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers => [SeriesDataMemberType.Argument, SeriesDataMemberType.Value1, SeriesDataMemberType.Value2];
    }
}
