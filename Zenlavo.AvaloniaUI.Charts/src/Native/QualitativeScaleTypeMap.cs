/*
 * Maps category labels to integer positions in first-seen order, so a qualitative axis can be
 * plotted at 0, 1, 2 and so on. The dictionary serves label-to-index lookups and the list serves
 * index-to-label lookups. Both grow together in the adapter overload and are cleared together in
 * Reset, and because the indices depend on the data seen, ShouldResetOnUpdate reports true.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class QualitativeScaleTypeMap : ScaleTypeMap {
        private readonly Dictionary<string, int> arguments = new Dictionary<string, int>();
        private readonly List<string> nativeValues = new List<string>();

        internal Dictionary<string, int> Arguments => arguments;
        internal List<string> NativeValues => nativeValues;

        public override bool ShouldResetOnUpdate => true;

        public override ScaleType ScaleType => ScaleType.Qualitative;

        public override void Reset() {
            arguments.Clear();
            nativeValues.Clear();
        }
        public override object? GetNativeValue(double refinedValue) {
            // Fractional positions snap to the nearest category. Example: 1.5 rounds to 2, and any
            // position outside the known labels gives null.
            int roundValue = (int)Math.Round(refinedValue, MidpointRounding.AwayFromZero);
            return (roundValue < 0 || roundValue >= nativeValues.Count) ? null : nativeValues[roundValue];
        }
        public override double? GetRefinedValue(object? nativeValue) {
            string? value = nativeValue?.ToString();
            // This is lookup only: an unknown label gives null and is not added.
            if (value != null && arguments.TryGetValue(value, out int refinedValue))
                return refinedValue;
            return null;
        }
        public override double GetRefinedValue(ISeriesDataAdapter adapter, int index, SeriesDataMemberType dataMember) {
            string value = adapter.GetQualitativeValue(index, dataMember);
            // A new label gets the next free index. Example: A, B, A yields 0, 1, 0.
            if (!arguments.ContainsKey(value)) {
                arguments.Add(value, arguments.Count);
                nativeValues.Add(value);
            }
            return arguments[value];
        }

        public override IMinMaxValues GetDefaultInternalRange(ScaleOptions scaleOptions) {
            return MinMaxValues.DefaultRange;
        }   
    }
}
