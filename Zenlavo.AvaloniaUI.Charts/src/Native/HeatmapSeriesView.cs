/*
 * Series view for heatmaps that picks a cell color provider and feeds heatmap data to the
 * crosshair. The crosshair turns pointer coordinates into column and row indices with ToIndexSafe,
 * reads the cell from the adapter's Values grid (row first, then column) and formats it as the
 * label. GetCrosshairColor later reads those same indices back to color that cell. Interaction and
 * painting are handed to HeatmapSeriesInteraction and HeatmapPainter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class HeatmapSeriesView : SeriesViewBase, ICrosshairSeriesView {
        /// <summary>
        /// Grayscale fallback, created only on the first read of ActualColorProvider while no
        /// ColorProvider is set.
        /// </summary>
        readonly Lazy<IHeatmapColorProvider> defaultColorProvider = new Lazy<IHeatmapColorProvider>(() => new HeatmapGrayscaleColorProvider());
        public static readonly DirectProperty<HeatmapSeriesView, IHeatmapColorProvider> ColorProviderProperty = AvaloniaProperty.RegisterDirect<HeatmapSeriesView, IHeatmapColorProvider>(nameof(ColorProvider), o => o.ColorProvider, (o, v) => o.ColorProvider = v);

        IHeatmapColorProvider colorProvider;

        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers { get { return new SeriesDataMemberType[] { SeriesDataMemberType.Argument, SeriesDataMemberType.Value }; } }

        public IHeatmapColorProvider ActualColorProvider { get { return ColorProvider ?? defaultColorProvider.Value; } }
        public IHeatmapColorProvider ColorProvider { get { return colorProvider; } set { SetAndRaise(ColorProviderProperty, ref colorProvider, value); } }

        bool ICrosshairSeriesView.ShowInCrosshair => true;
        CrosshairSeriesMode ICrosshairSeriesView.CrosshairMode => CrosshairSeriesMode.Point;

        /// <summary>
        /// Any call throws; this view reports Point crosshair mode.
        /// </summary>
        double ICrosshairSeriesView.Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) { throw new NotSupportedException(); }
        Color ICrosshairSeriesView.GetCrosshairColor(Series series, Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType) {
            HeatmapDataAdapter adapter = (HeatmapDataAdapter)((HeatmapSeries)series).DataAdapter;
            // These entries are the indices stored by GetCrosshairData, held as doubles and cast
            // back.
            int xIndex = (int)values[SeriesDataMemberType.Argument];
            int yIndex = (int)values[SeriesDataMemberType.Value];
            return ActualColorProvider.GetColor(adapter.Values[yIndex, xIndex], adapter.ValueRange);
        }
        CrosshairSeriesData ICrosshairSeriesView.GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) {
            Dictionary<SeriesDataMemberType, double> values = new Dictionary<SeriesDataMemberType, double>();
            string label = null;
            // With any other adapter type the result carries no values and a null label.
            if(series.DataAdapter is HeatmapDataAdapter adapter) {
                // Coordinates snap to the nearest cell and are clamped to the last index.
                int xIndex = ToIndexSafe(argument, adapter.XArguments.Count - 1);
                int yIndex = ToIndexSafe(value, adapter.YArguments.Count - 1);
                values.Add(SeriesDataMemberType.Argument, xIndex);
                values.Add(SeriesDataMemberType.Value, yIndex);
                double val = adapter.Values[yIndex, xIndex];
                label = adapter.FormatValue(val);
            }
            return new CrosshairSeriesData(values, label);
        }
        CrosshairSeriesLabelRelativePosition ICrosshairSeriesView.GetCrosshairLabelRelativePosition(Dictionary<SeriesDataMemberType, double> values, SeriesDataMemberType valueType) { return CrosshairSeriesLabelRelativePosition.TopRight; }

        protected internal override object GetSeriesInteractionKey() { return "HeatmapSeriesView"; }
        protected internal override SeriesInteraction CreateSeriesInteraction() { return new HeatmapSeriesInteraction(this); }
        protected internal override SeriesViewPainter CreatePainter() { return new HeatmapPainter(); }

        /// <summary>
        /// Rounds half away from zero, then clamps to [0, max]: 2.5 becomes 3, -0.4 becomes 0, and
        /// 7.6 with max 5 becomes 5.
        /// </summary>
        internal static int ToIndexSafe(double value, int max) => (int)Math.Min(max, Math.Max(0, Math.Round(value, MidpointRounding.AwayFromZero)));
    }
}
