/*
 * Line series view whose crosshair mode can be chosen and whose points are found by argument and
 * interpolated linearly between neighbors. CrosshairMode is a direct property backed by a field
 * and passed to the base class through ActualCrosshairMode. CartesianStepLineSeriesView derives
 * from this view and reuses its Interpolate for arguments.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;	
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the Sorted Line Series.
    /// </summary>
    public class CartesianSortedLineSeriesView : CartesianLineSeriesViewBase {
        public static readonly DirectProperty<CartesianSortedLineSeriesView, CrosshairSeriesMode> CrosshairModeProperty =
            AvaloniaProperty.RegisterDirect<CartesianSortedLineSeriesView, CrosshairSeriesMode>(nameof(CrosshairMode),
                o => o.CrosshairMode, (o, v) => o.CrosshairMode = v, CrosshairSeriesMode.Point);

        private CrosshairSeriesMode crosshairMode;

        /// <inheritdoc/>
        protected override CrosshairSeriesMode ActualCrosshairMode => CrosshairMode;
        /// <summary>
        /// Gets or sets a mode that is used to display crosshair on the chart. The default is CrosshairSeriesMode.Point .
        /// </summary>
        public CrosshairSeriesMode CrosshairMode { 
            get => crosshairMode; 
            // Raises a change only when the mode differs; ActualCrosshairMode reads the field each
            // time it is accessed.
            set => SetAndRaise(CrosshairModeProperty, ref crosshairMode, value); 
        }

        /// <inheritdoc/>
        protected override CrosshairSeriesData GetCrosshairData(SeriesInteraction interaction, Series series, IDrawingAreaMapping mapping, double searchRadius, double argument, double value) {
            // Uses the same argument-based lookup as the bar and range area views, measuring
            // distance with this call's mapping.
            return interaction.GetClosestByArgument(series, mapping, searchRadius, argument, value, this, (a1, a2) => GetCrosshairScreenDistance(mapping, a1, a2));
        }

        /// <inheritdoc/>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) {
            // Linear blend: left + (right - left) * offset. With left 10, right 20 and offset 0.25
            // the result is 12.5; offset 0 returns the left value and offset 1 the right one.
            var leftVal = sortedData[dataMember][leftIndex];
            return (sortedData[dataMember][rightIndex] - leftVal) * offset + leftVal;
        }
    }
}
