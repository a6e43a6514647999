/*
 * Converts TimeSpan values to their total milliseconds as doubles and back, keeping no state. Only
 * a boxed TimeSpan converts from a loose object, so strings or numbers give null, while adapter
 * values arrive already typed.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class TimeSpanScaleTypeMap : ScaleTypeMap {
        /// <summary>
        /// Example: one and a half seconds gives 1500.
        /// </summary>
        public static double ToRefined(TimeSpan nativeValue) {
            return nativeValue.TotalMilliseconds;
        }

        public static TimeSpan ToNative(double refinedValue) {
            return TimeSpan.FromMilliseconds(refinedValue);
        }

        public override bool ShouldResetOnUpdate => false;

        public override ScaleType ScaleType => ScaleType.TimeSpan;

        public override void Reset() { }
        public override object GetNativeValue(double refinedValue) {
            return ToNative(refinedValue);
        }
        public override double? GetRefinedValue(object? nativeValue) {
            TimeSpan value;
            if (nativeValue is TimeSpan timeSpan) {
                value = timeSpan;
            }
            else {
                return null;
            }
            return ToRefined(value);
        }

        public override double GetRefinedValue(ISeriesDataAdapter adapter, int index, SeriesDataMemberType dataMember) {
            return ToRefined(adapter.GetTimeSpanValue(index, dataMember));
        }

        /// <summary>
        /// Time spans have no data-dependent default, so the shared default range is used, as in
        /// the numeric map.
        /// </summary>
        public override IMinMaxValues GetDefaultInternalRange(ScaleOptions scaleOptions) {
            return MinMaxValues.DefaultRange;
        }
    }
}
