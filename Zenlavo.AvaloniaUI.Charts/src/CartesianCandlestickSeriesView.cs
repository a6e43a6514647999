/*
 * Candlestick series view: each point carries Argument, Open, High, Low and Close values and is
 * drawn by a CandlestickPainter. The crosshair snaps to the candle nearest by argument, measured
 * in screen space. GetPointColor compares open with close and picks Color for rising or flat
 * candles and ReductionColor for falling ones, and the crosshair marker uses the same rule.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class CartesianCandlestickSeriesView : CartesianSeriesView
    {
        public static readonly StyledProperty<double> ThicknessProperty = AvaloniaProperty.Register<CartesianCandlestickSeriesView, double>("Thickness", 2.0);
        public static readonly DirectProperty<CartesianCandlestickSeriesView, double> CandleWidthProperty = AvaloniaProperty.RegisterDirect<CartesianCandlestickSeriesView, double>(
            "CandleWidth", o => o.CandleWidth, (o, v) => o.CandleWidth = v, 0.0f);
        public static readonly DirectProperty<CartesianCandlestickSeriesView, Color> ColorProperty = AvaloniaProperty.RegisterDirect<CartesianCandlestickSeriesView, Color>(
            "Color", o => o.Color, (o, v) => o.Color = v, default(Color));
        public static readonly DirectProperty<CartesianCandlestickSeriesView, Color> ReductionColorProperty = AvaloniaProperty.RegisterDirect<CartesianCandlestickSeriesView, Color>(
            "ReductionColor", o => o.ReductionColor, (o, v) => o.ReductionColor = v, default(Color));

        /// <summary>
        /// The field starts at 0.8, so a new view uses that width until CandleWidth is set.
        /// </summary>
        private double candleWidth = 0.8;
        private Color color;
        private Color reductionColor;

        protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairSeriesMode.Point;

        public double CandleWidth
        {
            get => candleWidth;
            set => SetAndRaise(CandleWidthProperty, ref candleWidth, value);
        }

        public double Thickness
        {
            get => GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }

        public Color Color
        {
            get => color;
            set => SetAndRaise(ColorProperty, ref color, value);
        }

        public Color ReductionColor
        { 
            get => reductionColor;
            set => SetAndRaise(ReductionColorProperty, ref reductionColor, value);
        }

        /// <summary>
        /// Any call throws NotSupportedException, so this view produces no values interpolated
        /// between neighboring candles.
        /// </summary>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, 
            SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ignores valueType, so every label of one candle gets the same color from its Open and
        /// Close. For example, open 10 and close 8 gives ReductionColor. Both keys must be present
        /// in values, or the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        protected override Color GetCrosshairColor(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            return GetPointColor(values[SeriesDataMemberType.Open], values[SeriesDataMemberType.Close]);
        }

        /// <summary>
        /// High labels go above the point, Low labels below, and Open and Close labels to the top
        /// right. Any other member, such as Argument, throws ArgumentOutOfRangeException.
        /// </summary>
        protected override CrosshairSeriesLabelRelativePosition GetCrosshairLabelPosition(
            Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType)
        {
            switch (valueType)
            {
                case SeriesDataMemberType.Low:
                    return CrosshairSeriesLabelRelativePosition.Bottom;
                case SeriesDataMemberType.High:
                    return CrosshairSeriesLabelRelativePosition.Top;
                case SeriesDataMemberType.Open:
                    return CrosshairSeriesLabelRelativePosition.TopRight;
                case SeriesDataMemberType.Close:
                    return CrosshairSeriesLabelRelativePosition.TopRight;
                default:
                    throw new ArgumentOutOfRangeException(nameof(valueType), valueType, null);
            }
        }

        /// <summary>
        /// Picks the point nearest by argument within searchRadius. GetCrosshairScreenDistance with
        /// the current mapping serves as the distance measure.
        /// </summary>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value)
        {
            return interaction.GetClosestByArgument(series, mapping, searchRadius, argument, value,
                this, (a1, a2) => GetCrosshairScreenDistance(mapping, a1, a2));
        }

        protected internal override object GetSeriesInteractionKey()
        {
            return "CartesianCandlestickSeriesView";
        }

        protected internal override SeriesInteraction CreateSeriesInteraction()
        {
            return new SimpleSeriesInteraction(this);
        }

        protected internal override SeriesViewPainter CreatePainter()
        {
            return new CandlestickPainter();
        }

        /// <summary>
        /// A new array is built on each access, with the argument first and then the four price
        /// values.
        /// </summary>
        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers =>
            new[]
            {
                SeriesDataMemberType.Argument,
                SeriesDataMemberType.Open,
                SeriesDataMemberType.High,
                SeriesDataMemberType.Low,
                SeriesDataMemberType.Close
            };


        /// <summary>
        /// The comparison is strict. A flat candle (close equal to open) uses Color, as does a
        /// rising one (open 8, close 10). Only close below open, such as open 10 and close 8,
        /// yields ReductionColor.
        /// </summary>
        internal Color GetPointColor(double openValue, double closeValue)
        {
            if (closeValue < openValue)
                return ReductionColor;

            return Color;
        }
    }
}
