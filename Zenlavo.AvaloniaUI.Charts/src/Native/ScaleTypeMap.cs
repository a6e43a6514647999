/*
 * Base for converting between a scale's native values (numbers, dates, time spans or category
 * labels) and the doubles used inside the chart. Create picks the concrete map for a ScaleType.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public abstract class ScaleTypeMap {
        /// <summary>
        /// Any enum value without a case, including an undefined cast value, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static ScaleTypeMap Create(ScaleType scaleType) {
            switch (scaleType) {
                case ScaleType.Numeric:
                    return new NumericScaleTypeMap();
                case ScaleType.DateTime:
                    return new DateTimeScaleTypeMap();
                case ScaleType.TimeSpan:
                    return new TimeSpanScaleTypeMap();
                case ScaleType.Qualitative:
                    return new QualitativeScaleTypeMap();
                default:
                    throw new ArgumentOutOfRangeException(nameof(scaleType), scaleType, null);
            }
        }

        /// <summary>
        /// Among the maps here it is true only for the qualitative map, whose indices depend on the
        /// labels seen.
        /// </summary>
        public abstract  bool ShouldResetOnUpdate { get; }
        public abstract ScaleType ScaleType { get; }

        public abstract void Reset();

        public abstract object GetNativeValue(double refinedValue);
        /// <summary>
        /// The object overload returns null when the value cannot be mapped; the adapter overload
        /// reads a typed value for one point and returns a number.
        /// </summary>
        public abstract double? GetRefinedValue(object nativeValue);
        public abstract double GetRefinedValue(ISeriesDataAdapter adapter, int index, SeriesDataMemberType dataMember);

        public abstract IMinMaxValues GetDefaultInternalRange(ScaleOptions scaleOptions);
    }
}
