/*
 * Step line view: a sorted line whose value stays flat between neighboring points instead of
 * blending. The argument still interpolates linearly through the parent, while the value snaps to
 * the left point, or to the right one when InvertedStep is set. Drawing uses StepLinePainter.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Represents the series that is a step line chart.
    /// </summary>
    public class CartesianStepLineSeriesView : CartesianSortedLineSeriesView {
        public static readonly StyledProperty<bool> InvertedStepProperty =
            AvaloniaProperty.Register<CartesianStepLineSeriesView, bool>(nameof(InvertedStep), false);

        /// <summary>
        /// Gets or sets whether steps are inverted. The default value is false.
        /// </summary>
        public bool InvertedStep {
            get { return GetValue(InvertedStepProperty); }
            set { SetValue(InvertedStepProperty, value); }
        }

        /// <inheritdoc/>
        protected internal override object GetSeriesInteractionKey() {
            // CartesianStepAreaSeriesView overrides this again, so step areas get their own key.
            return nameof(CartesianStepLineSeriesView);
        }
        /// <inheritdoc/>
        protected override double Interpolate(Dictionary<SeriesDataMemberType, RefinedArray> sortedData, SeriesDataMemberType dataMember, int leftIndex, int rightIndex, double offset) {
            // Offset affects only the argument. With values 10 and 20 and offset 0.25, the value
            // is 10, or 20 when InvertedStep is true; members other than Argument and Value, such
            // as Value1, throw.
            return dataMember switch {
                SeriesDataMemberType.Argument => base.Interpolate(sortedData, dataMember, leftIndex, rightIndex, offset),
                SeriesDataMemberType.Value => sortedData[dataMember][InvertedStep ? rightIndex : leftIndex],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null)
            };
        }

        /// <inheritdoc/>
        protected internal override SeriesViewPainter CreatePainter() {
            return new StepLinePainter();
        }
    }
}
