using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Provides options that are used to configure an <see cref="Axis"/> with one of the in-built scale types. 
    /// Options are type-specific, thus you cannot use one type of options to configure an axis with a different scale type.
    /// </summary>
    public abstract class ScaleOptions : ChartElementBase {
        #region Static
        /// <summary>
        /// Identifies the <see cref="LabelFormatter"/> property.
        /// </summary>
        public static readonly DirectProperty<ScaleOptions, IAxisLabelFormatter?> LabelFormatterProperty =
            AvaloniaProperty.RegisterDirect<ScaleOptions, IAxisLabelFormatter?>("LabelFormatter",
                o => o.LabelFormatter, (o, v) => o.LabelFormatter = v);

        /// <summary>
        /// Identifies the <see cref="CrosshairLabelFormatter"/> property.
        /// </summary>
        public static readonly DirectProperty<ScaleOptions, IAxisLabelFormatter?> CrosshairLabelFormatterProperty =
            AvaloniaProperty.RegisterDirect<ScaleOptions, IAxisLabelFormatter?>("CrosshairLabelFormatter",
                o => o.CrosshairLabelFormatter, (o, v) => o.CrosshairLabelFormatter = v);

        /// <summary>
        /// Creates a new set of scale options that correspond to the specified type.
        /// </summary>
        /// <param name="type">An axis scale type.</param>
        /// <returns>A set of scale options that correspond to the specified type.</returns>
        public static ScaleOptions Create(ScaleType type) {
            // Only these four scale types can be created here. Other options types, such as Smith
            // options, are built elsewhere.
            switch (type) {
                case ScaleType.Numeric:
                    return new NumericScaleOptions();
                case ScaleType.DateTime:
                    return new DateTimeScaleOptions();
                case ScaleType.TimeSpan:
                    return new TimeSpanScaleOptions();
                case ScaleType.Qualitative:
                    return new QualitativeScaleOptions();
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        #endregion

        #region Fields
        IAxisLabelFormatter? labelFormatter;
        IAxisLabelFormatter? crosshairLabelFormatter;
        IAxisLabelFormatter? defaultFormatter;
        IAxisLabelFormatter? defaultCrosshairFormatter;
        #endregion

        internal abstract ScaleType ScaleType { get; }

        internal abstract IGridAlignment GetGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta);

        internal abstract IGridAlignment GetCrosshairGridAlignment(double axisGridFactor, IMinMaxValues refinedRange, double screenDelta);

        internal abstract double RefinedToInternal(double refinedValue, bool round = false);

        internal abstract double InternalToRefined(double internalValue, bool round = false);

        /// <summary>
        /// The default formatters are created lazily and cached, one per options instance, and
        /// separately for axis labels and crosshair labels.
        /// </summary>
        IAxisLabelFormatter DefaultFormatter => defaultFormatter ??= new DefaultAxisLabelFormatter();

        IAxisLabelFormatter DefaultCrosshairFormatter => defaultCrosshairFormatter ??= new DefaultAxisLabelFormatter();

        #region Properties

        /// <summary>
        /// Gets or sets the formatter that calculates the displayed value of the axis.
        /// </summary>
        /// <value>
        /// The axis value formatter. The default value is <b>null</b>.
        /// </value>
        public IAxisLabelFormatter? LabelFormatter {
            get => labelFormatter;
            set => SetAndRaise(LabelFormatterProperty, ref labelFormatter, value);
        }

        /// <summary>
        /// Gets or sets the formatter that calculates the displayed values of a crosshair label that corresponds to this axis.
        /// </summary>
        /// <value>
        /// The axis crosshair label formatter. The default value is <b>null</b>.
        /// </value>
        public IAxisLabelFormatter? CrosshairLabelFormatter {
            get => crosshairLabelFormatter;
            set => SetAndRaise(CrosshairLabelFormatterProperty, ref crosshairLabelFormatter, value);
        }

        /// <summary>
        /// A user formatter replaces the default whenever it is set. Setting it back to null
        /// restores the default.
        /// </summary>
        internal IAxisLabelFormatter ActualLabelFormatter => LabelFormatter ?? DefaultFormatter;

        internal IAxisLabelFormatter ActualCrosshairLabelFormatter => CrosshairLabelFormatter ?? DefaultCrosshairFormatter;

        internal virtual bool DependsOnData => false;


        #endregion

        /// <summary>
        /// Returns null when the value is null or the map cannot refine it, so callers can skip the
        /// point. The result is not rounded.
        /// </summary>
        internal double? NativeToInternal(ScaleTypeMap map, object? nativeValue) {
            if (nativeValue != null) {
                double? refinedValue = map.GetRefinedValue(nativeValue);
                if (refinedValue != null)
                    return RefinedToInternal(refinedValue.Value, false);
            }

            return null;
        }

        /// <summary>
        /// Range conversion rounds only on the way in. This matters for the time-span scale, which
        /// floors values when rounding.
        /// </summary>
        internal IMinMaxValues RefinedToInternal(IMinMaxValues range) {
            return new MinMaxValues(RefinedToInternal(range.Min, true), RefinedToInternal(range.Max, true));
        }

        internal IMinMaxValues InternalToRefined(IMinMaxValues range) {
            return new MinMaxValues(InternalToRefined(range.Min, false), InternalToRefined(range.Max, false));
        }

        /// <summary>
        /// No-op by default; only scales that depend on data override it.
        /// </summary>
        internal virtual void UpdateByData(double minAbsValue) { }
    }
}
