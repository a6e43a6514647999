/*
 * Identity mapping for numeric scales: the refined value is the number itself, so no state is
 * kept, Reset does nothing and the default range is the shared default.
 */
using System;
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    public class NumericScaleTypeMap : ScaleTypeMap
    {
        public override bool ShouldResetOnUpdate => false;
        public override ScaleType ScaleType => ScaleType.Numeric;

        public override void Reset() { }
        public override object GetNativeValue(double refinedValue) {
            return refinedValue;
        }

        public override double? GetRefinedValue(object nativeValue) {
            try {
                // Any IConvertible, including a numeric string parsed with the invariant culture,
                // becomes a double, and a failing conversion yields null. Example: "2.5" gives 2.5
                // whatever the UI culture.
                if (nativeValue is IConvertible value)
                    return value.ToDouble(CultureInfo.InvariantCulture);
            }
            catch { }
            return null;
        }

        public override double GetRefinedValue(ISeriesDataAdapter adapter, int index, SeriesDataMemberType dataMember) {
            return adapter.GetNumericalValue(index, dataMember);
        }

        public override IMinMaxValues GetDefaultInternalRange(ScaleOptions scaleOptions) {
            return MinMaxValues.DefaultRange;
        }
    }
}
