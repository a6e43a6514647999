/*
 * Range-area series view for polar charts. Each point carries an argument and two values, Value1
 * and Value2, which RangeAreaPainter draws as two bounding lines with the band between them. Each
 * bound has its own line thickness, color, marker size, marker image and marker switch, while
 * Color and Transparency (default 0.4) are separate settings. The crosshair snaps by argument and
 * interpolates values linearly between sorted points. Each bound's label takes that bound's color
 * and sits above or below depending on which bound is larger. The crosshair mode is chosen per
 * instance.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class PolarRangeAreaSeriesView : PolarSeriesView, IRangeAreaSeriesView
    {
        #region Dependency properties

        /// <summary>
        /// Marker sizes for the Value1 and Value2 bounds both default to 8.
        /// </summary>
        public static readonly StyledProperty<double> Marker1SizeProperty =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, double>(nameof(Marker1Size),8);

        public static readonly StyledProperty<double> Marker2SizeProperty =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, double>(nameof(Marker2Size),8);

        public static readonly StyledProperty<IImage?> Marker1ImageProperty =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, IImage?>(nameof(Marker1Image));

        public static readonly StyledProperty<IImage?> Marker2ImageProperty =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, IImage?>(nameof(Marker2Image));

        public static readonly StyledProperty<string?> Marker1ImageCssProperty =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, string?>(nameof(Marker1ImageCss));

        public static readonly StyledProperty<string?> Marker2ImageCssProperty =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, string?>(nameof(Marker2ImageCss));

        /// <summary>
        /// Styled property defaulting to 0.4; nothing here clamps it to a range.
        /// </summary>
        public static readonly StyledProperty<double> TransparencyProperty =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, double>(nameof(Transparency), 0.4);

        /// <summary>
        /// Line thickness of each bound defaults to 1.
        /// </summary>
        public static readonly StyledProperty<double> Thickness1Property =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, double>(nameof(Thickness1), 1);

        public static readonly StyledProperty<double> Thickness2Property =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, double>(nameof(Thickness2), 1);

        /// <summary>
        /// Both marker switches default to false, so markers stay hidden until enabled.
        /// </summary>
        public static readonly StyledProperty<bool> ShowMarkers1Property =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, bool>(nameof(ShowMarkers1));

        public static readonly StyledProperty<bool> ShowMarkers2Property =
            AvaloniaProperty.Register<PolarRangeAreaSeriesView, bool>(nameof(ShowMarkers2));
        #endregion Dependency properties

        #region Static

        /// <summary>
        /// Color, Color1 and Color2 are direct properties backed by the fields below. Only Color1
        /// and Color2 feed the crosshair color.
        /// </summary>
        public static readonly DirectProperty<PolarRangeAreaSeriesView, Color> ColorProperty =
            AvaloniaProperty.RegisterDirect<PolarRangeAreaSeriesView, Color>(nameof(Color), o => o.Color,
                (o, v) => o.Color = v);

        public static readonly DirectProperty<PolarRangeAreaSeriesView, Color> Color1Property =
            AvaloniaProperty.RegisterDirect<PolarRangeAreaSeriesView, Color>(nameof(Color1), o => o.Color1,
                (o, v) => o.Color1 = v);

        public static readonly DirectProperty<PolarRangeAreaSeriesView, Color> Color2Property =
            AvaloniaProperty.RegisterDirect<PolarRangeAreaSeriesView, Color>(nameof(Color2), o => o.Color2,
                (o, v) => o.Color2 = v);

        /// <summary>
        /// Point is registered as the unset value, and the value itself is stored in crosshairMode.
        /// </summary>
        public static readonly DirectProperty<PolarRangeAreaSeriesView, CrosshairSeriesMode> CrosshairModeProperty =
            AvaloniaProperty.RegisterDirect<PolarRangeAreaSeriesView, CrosshairSeriesMode>(nameof(CrosshairMode),
                o => o.CrosshairMode, (o, v) => o.CrosshairMode = v, CrosshairSeriesMode.Point);

        #endregion Static

        #region Fields

        Color color;

        Color color1;

        Color color2;

        CrosshairSeriesMode crosshairMode;

        #endregion Fields

        /// <summary>
        /// Unlike PolarPointSeriesView, which fixes Point, this view reports the instance's
        /// CrosshairMode.
        /// </summary>
        protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairMode;

        public CrosshairSeriesMode CrosshairMode
        {
            get => crosshairMode;
            set => SetAndRaise(CrosshairModeProperty, ref crosshairMode, value);
        }

        public double Thickness1
        {
            get => GetValue(Thickness1Property);
            set => SetValue(Thickness1Property, value);
        }

        public double Thickness2
        {
            get => GetValue(Thickness2Property);
            set => SetValue(Thickness2Property, value);
        }

        public bool ShowMarkers1
        {
            get => GetValue(ShowMarkers1Property);
            set => SetValue(ShowMarkers1Property, value);
        }

        public bool ShowMarkers2
        {
            get => GetValue(ShowMarkers2Property);
            set => SetValue(ShowMarkers2Property, value);
        }

        public double Transparency
        {
            get => GetValue(TransparencyProperty);
            set => SetValue(TransparencyProperty, value);
        }

        public Color Color
        {
            get => color;
            set => SetAndRaise(ColorProperty, ref color, value);
        }

        public Color Color1
        {
            get => color1;
            set => SetAndRaise(Color1Property, ref color1, value);
        }

        public Color Color2
        {
            get => color2;
            set => SetAndRaise(Color2Property, ref color2, value);
        }

        public double Marker1Size
        {
            get => GetValue(Marker1SizeProperty);
            set => SetValue(Marker1SizeProperty, value);
        }

        public double Marker2Size
        {
            get => GetValue(Marker2SizeProperty);
            set => SetValue(Marker2SizeProperty, value);
        }

        public IImage? Marker1Image
        {
            get => GetValue(Marker1ImageProperty);
            set => SetValue(Marker1ImageProperty, value);
        }

        public IImage? Marker2Image
        {
            get => GetValue(Marker2ImageProperty);
            set => SetValue(Marker2ImageProperty, value);
        }

        public string? Marker1ImageCss
        {
            get => GetValue(Marker1ImageCssProperty);
            set => SetValue(Marker1ImageCssProperty, value);
        }

        public string? Marker2ImageCss
        {
            get => GetValue(Marker2ImageCssProperty);
            set => SetValue(Marker2ImageCssProperty, value);
        }

        /// <summary>
        /// Interpolates one member linearly between two sorted points: with left 4, right 12 and
        /// offset 0.5 it returns (12 - 4) * 0.5 + 4 = 8.
        /// </summary>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData,
            SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) =>
            (sortedData[dataMember][rightIndex] - sortedData[dataMember][leftIndex]) * offset +
            sortedData[dataMember][leftIndex];

        /// <summary>
        /// Maps each bound to its own color. Any other member, Argument included, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected override Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values,
            SeriesDataMemberType valueType) =>
            valueType switch
            {
                SeriesDataMemberType.Value1 => Color1,
                SeriesDataMemberType.Value2 => Color2,
                _ => throw new ArgumentOutOfRangeException(nameof(valueType), valueType, null)
            };

        /// <summary>
        /// Chooses the label side by comparing the bound with the other one: with Value1 = 5 and
        /// Value2 = 3, Value1's label goes TopRight and Value2's BottomRight. Equal values put both
        /// labels BottomRight. Any type other than Value1 is compared with Value1. The values
        /// dictionary must hold both keys, or the lookup throws KeyNotFoundException.
        /// </summary>
        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(
            Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            var comparedValueType = valueType == SeriesDataMemberType.Value1
                ? SeriesDataMemberType.Value2
                : SeriesDataMemberType.Value1;
            return values[valueType] > values[comparedValueType]
                ? CrosshairSeriesLabelRelativePosition.TopRight
                : CrosshairSeriesLabelRelativePosition.BottomRight;
        }

        /// <summary>
        /// Snaps to the point nearest by argument within searchRadius, passing
        /// GetCrosshairRefinedDistance to the interaction as the distance callback.
        /// </summary>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series? series,
            IDrawingAreaMapping mapping, double searchRadius, double argument, double value) =>
            interaction.GetClosestByArgument(series, mapping, searchRadius, argument, value, this,
                GetCrosshairRefinedDistance);

        /// <summary>
        /// Returns a fixed key shared by every instance of this type.
        /// </summary>
        protected internal override object GetSeriesInteractionKey() => "PolarAreaSeriesView";
        protected internal override SeriesInteraction CreateSeriesInteraction() => new SimpleSeriesInteraction(this);
        protected internal override SeriesViewPainter CreatePainter() => new RangeAreaPainter();

        /// <summary>
        /// Replaces the base's two-member list with Argument, Value1 and Value2. A new array is
        /// built on each read, unlike the base's cached static list.
        /// </summary>
        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers => new[]
        {
            SeriesDataMemberType.Argument, SeriesDataMemberType.Value1, SeriesDataMemberType.Value2
        };
    }
}
