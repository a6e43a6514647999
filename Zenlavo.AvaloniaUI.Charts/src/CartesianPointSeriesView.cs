/*
 * Point series view: each point is drawn by a MarkerPainter using Color, MarkerSize and an
 * optional MarkerImage or MarkerImageCss. The crosshair works point by point. It chooses the point
 * nearest by distance in both argument and value, places its label at the top right, colors it
 * with Color, and refuses interpolation. Derived views replace single steps of this, such as the
 * search or the painter.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Avalonia.Metadata;
using Svg;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class CartesianPointSeriesView : CartesianSeriesView, IMarkerSeriesView
    {
        public static readonly StyledProperty<double> MarkerSizeProperty = AvaloniaProperty.Register<CartesianPointSeriesView, double>("MarkerSize", 8.0);
        public static readonly StyledProperty<IImage> MarkerImageProperty = AvaloniaProperty.Register<CartesianPointSeriesView, IImage>("MarkerImage", null);
        public static readonly StyledProperty<string> MarkerImageCssProperty = AvaloniaProperty.Register<CartesianPointSeriesView, string>("MarkerImageCss", null);
        public static readonly DirectProperty<CartesianPointSeriesView, Color> ColorProperty = AvaloniaProperty.RegisterDirect<CartesianPointSeriesView, Color>(
            "Color", o => o.Color, (o, v) => o.Color = v, default(Color));

        private Color color;

        protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairSeriesMode.Point;

        public Color Color
        {
            get => color;
            set => SetAndRaise(ColorProperty, ref color, value);
        }

        public double MarkerSize
        {
            get => GetValue(MarkerSizeProperty);
            set => SetValue(MarkerSizeProperty, value);
        }


        /// <summary>
        /// The Content attribute makes MarkerImage the content property, so a child element in XAML
        /// sets it without naming the property.
        /// </summary>
        [Content]
        public IImage MarkerImage
        {
            get => GetValue(MarkerImageProperty);
            set => SetValue(MarkerImageProperty, value);
        }

        public string MarkerImageCss
        {
            get => GetValue(MarkerImageCssProperty);
            set => SetValue(MarkerImageCssProperty, value);
        }

        /// <summary>
        /// The same position for every value type and every point.
        /// </summary>
        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(
            Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            return CrosshairSeriesLabelRelativePosition.TopRight;
        }

        /// <summary>
        /// Any call throws NotSupportedException, so this view yields no interpolated values. A
        /// derived view that needs them must override this method.
        /// </summary>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, 
            SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ignores both values and valueType, so every crosshair label gets the series Color.
        /// </summary>
        protected override Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            return Color;
        }

        /// <summary>
        /// Finds the nearest point by distance over both argument and value within searchRadius,
        /// unlike the argument-only search of the lollipop and candlestick views.
        /// </summary>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value)
        {
            return interaction.GetClosestByDistance(series, mapping, searchRadius, argument, value);
        }

        protected internal override object GetSeriesInteractionKey()
        {
            return "CartesianPointSeriesView";
        }

        /// <summary>
        /// Each call builds a new SimpleSeriesInteraction bound to this view.
        /// </summary>
        protected internal override SeriesInteraction CreateSeriesInteraction()
        {
            return new SimpleSeriesInteraction(this);
        }

        protected internal override SeriesViewPainter CreatePainter()
        {
            return new MarkerPainter();
        }
    }
}
