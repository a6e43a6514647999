/*
 * Converts date-time values to and from doubles that count milliseconds since DateTime.MinValue,
 * so a date axis can be handled as plain numbers. Loose objects go through IConvertible with the
 * invariant culture, while adapter values arrive already typed as DateTime. The map keeps no
 * state, so Reset does nothing.
 */
using System;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public class DateTimeScaleTypeMap : ScaleTypeMap
    {
        public static double NativeToRefined(DateTime nativeValue)
        {
            // Example: DateTime.MinValue plus one day gives 86400000.
            return (nativeValue - DateTime.MinValue).TotalMilliseconds;
        }

        public static DateTime RefinedToNative(double refinedValue) {
            return DateTime.MinValue.AddMilliseconds(refinedValue);
        }

        public override bool ShouldResetOnUpdate => false;

        public override ScaleType ScaleType => ScaleType.DateTime;

        public override void Reset() { }
        public override object GetNativeValue(double refinedValue) {
            return RefinedToNative(refinedValue);
        }

        public override double? GetRefinedValue(object nativeValue) {
            // Any conversion failure, such as a string that is not a date, is swallowed and
            // reported as null instead of thrown.
            try {
                if (nativeValue is IConvertible value)
                    return NativeToRefined(value.ToDateTime(CultureInfo.InvariantCulture));
            }
            catch { }
            return null;
        }

        public override double GetRefinedValue(ISeriesDataAdapter adapter, int index, SeriesDataMemberType dataMember) {
            return NativeToRefined(adapter.GetDateTimeValue(index, dataMember));
        }

        public override IMinMaxValues GetDefaultInternalRange(ScaleOptions scaleOptions) {
            if (scaleOptions is DateTimeScaleOptions dtOptions) {
                // The default range is a span of one unit that starts at the floor of the current
                // time, mapped through the scale options; any other options type is rejected with
                // ArgumentException.
                double start = Math.Floor((double)dtOptions.NativeToInternal(this, DateTime.Now));
                return new MinMaxValues(start, start + 1);
            }
            throw new ArgumentException();
        }
    }
}
