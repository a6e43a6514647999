/*
 * Carries crosshair label data and draws one label for all series. CrosshairSeriesLabel holds one
 * series' axes, argument and per-data-member values. CrosshairSeriesLabelPosition holds an anchor
 * in refined axis coordinates, keyed by axis. CrosshairAllSeriesLabelItem pairs a list of series
 * labels with a position. It either receives the position or builds one from the X and Y crosshair
 * axis labels. When asked to update its control, it hands the labels and options to the control's
 * data object.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class CrosshairSeriesLabel {
        readonly int seriesIndex;
        readonly Axis axisX;
        readonly Axis axisY;
        readonly Series series;
        readonly object argument;
        readonly double refinedArgument;
        readonly string underlyingData;
        readonly Dictionary<SeriesDataMemberType, CrosshairSeriesLabelValue> values;

        public int SeriesIndex => seriesIndex;
        public Axis AxisX => axisX;
        public Axis AxisY => axisY;
        public Series Series => series;
        public object Argument => argument;
        public double RefinedArgument => refinedArgument;
        public string UnderlyingData => underlyingData;
        public Dictionary<SeriesDataMemberType, CrosshairSeriesLabelValue> Values => values;

        public CrosshairSeriesLabel(Series series, int seriesIndex, Axis axisX, Axis axisY, double refinedArgument,
            object argument,
            Dictionary<SeriesDataMemberType, CrosshairSeriesLabelValue> values, string underlyingData) {
            this.seriesIndex = seriesIndex;
            this.axisX = axisX;
            this.axisY = axisY;
            this.series = series;
            this.refinedArgument = refinedArgument;
            this.argument = argument;
            this.values = values;
            this.underlyingData = underlyingData;
        }

        /// <summary>
        /// Builds a new values dictionary holding only the listed members, in list order. A member
        /// listed twice is added once because of the ContainsKey check. A listed member absent from
        /// Values makes the indexer throw KeyNotFoundException. Every other field is passed on
        /// unchanged, so the clone refers to the same series, axes and argument objects.
        /// </summary>
        public CrosshairSeriesLabel Clone(List<SeriesDataMemberType> valueDataMembers) {
            Dictionary<SeriesDataMemberType, CrosshairSeriesLabelValue> values = new();

            foreach (var dataMember in valueDataMembers) {
                if (!values.ContainsKey(dataMember))
                    values.Add(dataMember, Values[dataMember]);
            }

            return new CrosshairSeriesLabel(Series, SeriesIndex, AxisX, AxisY, RefinedArgument, Argument, values,
                UnderlyingData);
        }

        /// <summary>
        /// Returns the first value's color when every value has that same color, and otherwise
        /// null. For example, red and red give red, while red and blue stop at blue and give null.
        /// An empty Values dictionary also gives null, because the loop never runs.
        /// </summary>
        public Avalonia.Media.Color? GetSingleColor() {
            Avalonia.Media.Color? color = null;
            foreach (var value in values.Values) {
                if (!color.HasValue) {
                    color = value.Color;
                    continue;
                }
                if (color.Value != value.Color)
                    return null;
            }
            return color;
        }
    }
    
    public class CrosshairSeriesLabelPosition {
        readonly double refinedValue;
        readonly double refinedArgument;
        readonly string axisXKey;
        readonly string axisYKey;
        readonly DrawingOffset offset;

        public double RefinedValue => refinedValue;
        public double RefinedArgument => refinedArgument;
        public string AxisXKey => axisXKey;
        public string AxisYKey => axisYKey;
        public DrawingOffset Offset => offset;
        public CrosshairSeriesLabelRelativePosition RelativePosition { get; set; }

        public CrosshairSeriesLabelPosition(double refinedArgument, double refinedValue, string axisXKey,
            string axisYKey,
            CrosshairSeriesLabelRelativePosition relativePosition, DrawingOffset? offset = null) {
            this.refinedArgument = refinedArgument;
            this.refinedValue = refinedValue;
            this.axisXKey = axisXKey;
            this.axisYKey = axisYKey;
            // When no offset is passed, Offset falls back to a default-constructed DrawingOffset.
            this.offset = offset ?? new DrawingOffset();
            this.RelativePosition = relativePosition;
        }
    }

    public class CrosshairAllSeriesLabelItem : CrosshairSeriesLabelItem {
        public override DrawingAreaElementType Type => DrawingAreaElementType.CrosshairAllSeriesLabel;
        readonly IReadOnlyList<CrosshairSeriesLabel> series;
        readonly CrosshairSeriesLabelPosition position;
        public override CrosshairSeriesLabelPosition Position => position;

        public override IReadOnlyList<CrosshairSeriesLabel> SeriesLabels => series;

        /// <summary>
        /// Takes the argument from the X axis label's refined value and the value from the Y axis
        /// label's refined value. Uses both axes' ActualKey as the keys and anchors the label at
        /// TopRight.
        /// </summary>
        public CrosshairAllSeriesLabelItem(ICrosshairOptions options, IReadOnlyList<CrosshairSeriesLabel> series,
            CrosshairAxisLabelItem axisX,
            CrosshairAxisLabelItem axisY) : this(options, series, new CrosshairSeriesLabelPosition(
            axisX.RefinedValue, axisY.RefinedValue, axisX.Axis.ActualKey, axisY.Axis.ActualKey,
            CrosshairSeriesLabelRelativePosition.TopRight)) {
        }

        public CrosshairAllSeriesLabelItem(ICrosshairOptions options, IReadOnlyList<CrosshairSeriesLabel> series,
            CrosshairSeriesLabelPosition position) : base(options) {
            this.series = series;
            this.position = position;
        }

        /// <summary>
        /// A control that already has a CrosshairAllSeriesLabelControlData keeps it and only
        /// refreshes it. Otherwise a new data object is assigned as its DataContext. Controls of
        /// any other type are left untouched.
        /// </summary>
        protected override void UpdateControlCore(IDrawingAreaElementControl control) {
            if (control is CrosshairAllSeriesLabelControl crosshairLabel) {
                if (crosshairLabel.DataContext is CrosshairAllSeriesLabelControlData data) {
                    data.UpdateData(series, Options);
                }
                else {
                    crosshairLabel.DataContext = new CrosshairAllSeriesLabelControlData(series, Options);
                }
                // Turning off hit testing lets pointer input pass through the label to the chart
                // beneath it.
                crosshairLabel.IsHitTestVisible = false;
            }
        }

        public override IDrawingAreaElementControl CreateControl() {
            return new CrosshairAllSeriesLabelControl();
        }
    }
}
