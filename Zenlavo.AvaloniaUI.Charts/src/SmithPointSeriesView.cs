/*
 * Marker-only Smith series view, drawn by MarkerPainter and styled by Color, MarkerSize (default
 * 8) and an optional marker image. The crosshair snaps to actual points: the mode is Point, and
 * GetCrosshairData picks the closest point by distance within a search radius. The crosshair label
 * sits top-right, and the crosshair colour is the series Color. Interpolate is not supported and
 * throws, so this view offers no interpolated crosshair values between neighbouring points.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class SmithPointSeriesView : SmithSeriesView, IMarkerSeriesView
    {
        public static readonly StyledProperty<double> MarkerSizeProperty =
            AvaloniaProperty.Register<SmithPointSeriesView, double>(nameof(MarkerSize), 8);

        public static readonly StyledProperty<IImage> MarkerImageProperty =
            AvaloniaProperty.Register<SmithPointSeriesView, IImage>(nameof(MarkerImage));

        public static readonly StyledProperty<string> MarkerImageCssProperty =
            AvaloniaProperty.Register<SmithPointSeriesView, string>(nameof(MarkerImageCss));

        public static readonly DirectProperty<SmithPointSeriesView, Color> ColorProperty =
            AvaloniaProperty.RegisterDirect<SmithPointSeriesView, Color>(nameof(Color), o => o.Color, (o, v) => o.Color = v);

        /// <summary>
        /// Backing field for the direct ColorProperty; SetAndRaise raises a change notification
        /// only when the value differs.
        /// </summary>
        Color color;

        protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairSeriesMode.Point;

        public Color Color
        {
            get { return color; }
            set { SetAndRaise(ColorProperty, ref color, value); }
        }

        public double MarkerSize
        {
            get { return GetValue(MarkerSizeProperty); }
            set { SetValue(MarkerSizeProperty, value); }
        }

        [Avalonia.Metadata.Content]
        public IImage MarkerImage
        {
            get { return GetValue(MarkerImageProperty); }
            set { SetValue(MarkerImageProperty, value); }
        }

        public string MarkerImageCss
        {
            get { return GetValue(MarkerImageCssProperty); }
            set { SetValue(MarkerImageCssProperty, value); }
        }

        /// <summary>
        /// A fixed position, whatever the values or the value type.
        /// </summary>
        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(Dictionary<SeriesDataMemberType, double> values,
            SeriesDataMemberType valueType)
        {
            return CrosshairSeriesLabelRelativePosition.TopRight;
        }

        /// <summary>
        /// Throws for every call, because Smith points are located by distance search rather than
        /// by interpolation.
        /// </summary>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember,
            int leftIndex, int rightIndex, double offset)
        {
            throw new NotSupportedException();
        }

        protected override Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            // The crosshair uses the series Color for every value type.
            return Color;
        }

        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value)
        {
            // Measures distance through the mapping from (argument, value) and returns the nearest
            // point within searchRadius.
            return interaction.GetClosestByDistance(series, mapping, searchRadius, argument, value);
        }

        protected internal override object GetSeriesInteractionKey()
        {
            // A key per view type; SmithScatterLineSeriesView overrides this with its own string,
            // so the two view types yield distinct keys.
            return "SmithPointSeriesView";
        }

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
