/*
 * Marker-only series view for polar charts and the base of the polar line views. It paints through
 * MarkerPainter, interacts through SimpleSeriesInteraction, and fixes the crosshair mode to Point,
 * with the target found as the point nearest by distance. Crosshair labels always sit top-right
 * and take the single Color. Interpolate throws, so any path that interpolates must go through a
 * subclass that overrides it.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class PolarPointSeriesView : PolarSeriesView, IMarkerSeriesView
    {
        #region Dependency properties

        public static readonly StyledProperty<double> MarkerSizeProperty =
            AvaloniaProperty.Register<PolarPointSeriesView, double>(nameof(MarkerSize), 8);

        public static readonly StyledProperty<IImage> MarkerImageProperty =
            AvaloniaProperty.Register<PolarPointSeriesView, IImage>(nameof(MarkerImage));
        
        public static readonly StyledProperty<string?> MarkerImageCssProperty =
            AvaloniaProperty.Register<PolarPointSeriesView, string?>(nameof(MarkerImageCss));

        #endregion Dependency properties

        #region Static

        /// <summary>
        /// Direct property whose value lives in the color field. Changes are raised through
        /// SetAndRaise in the Color setter.
        /// </summary>
        public static readonly DirectProperty<PolarPointSeriesView, Color> ColorProperty =
            AvaloniaProperty.RegisterDirect<PolarPointSeriesView, Color>(nameof(Color), o => o.Color, (o, v) => o.Color = v);

        #endregion Static

        #region Fields

        Color color;

        #endregion Fields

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
        /// As the XAML content property, a child element placed inside this view in markup is
        /// assigned to MarkerImage.
        /// </summary>
        [Content]
        public IImage? MarkerImage
        {
            get => GetValue(MarkerImageProperty);
            set => SetValue(MarkerImageProperty, value);
        }

        public string? MarkerImageCss
        {
            get => GetValue(MarkerImageCssProperty);
            set => SetValue(MarkerImageCssProperty, value);
        }

        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(
            Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType) =>
            CrosshairSeriesLabelRelativePosition.TopRight;

        /// <summary>
        /// Throws NotSupportedException for any input; PolarLineSeriesView overrides it with linear
        /// interpolation.
        /// </summary>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData,
            SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) =>
            throw new System.NotSupportedException();

        protected override Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values,
            SeriesDataMemberType valueType) => Color;
        
        /// <summary>
        /// Searches within searchRadius around the given argument and value for the closest point
        /// by distance, not by argument alone.
        /// </summary>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series? series,
            IDrawingAreaMapping mapping, double searchRadius, double argument, double value) =>
            interaction.GetClosestByDistance(series, mapping, searchRadius, argument, value);

        /// <summary>
        /// Returns a fixed string, so every instance of this type reports the same interaction key.
        /// </summary>
        protected internal override object GetSeriesInteractionKey() => "PolarPointSeriesView";
        protected internal override SeriesInteraction CreateSeriesInteraction() => new SimpleSeriesInteraction(this);
        protected internal override SeriesViewPainter CreatePainter() => new MarkerPainter();
    }
}
