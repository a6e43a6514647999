/*
 * Turns raw DateTime/value samples into OHLC candles, one per time bucket set by MeasureUnit and
 * MeasureUnitFactor. UpdateSummary rebuilds every candle from the raw lists, and it runs on every
 * change: when data is added, removed or cleared, or when a bucket setting changes. Each rebuild
 * raises a Reset event. Index-based reads go through argumentByIndex, which holds the sorted
 * bucket keys, into valuesByArgument, which holds the candle for each key.
 */
using System;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class SummaryCandlestickDataAdapter : ISeriesDataAdapter {
        /// <summary>
        /// Raw samples in the order they were added; no ordering is checked.
        /// </summary>
        readonly List<DateTime> arguments;
        readonly List<double> values;
        /// <summary>
        /// Each key is a bucket position in the scale's internal numeric form.
        /// </summary>
        readonly Dictionary<double, (double Open, double High, double Low, double Close)> valuesByArgument = new();
        /// <summary>
        /// Distinct bucket keys, sorted ascending after each rebuild; ItemCount counts candles, not
        /// raw samples.
        /// </summary>
        readonly List<double> argumentByIndex = new();
        DateTimeUnit measureUnit = DateTimeUnit.Day;
        int measureUnitFactor = 1;

        public int ItemCount => argumentByIndex.Count;
        public int MeasureUnitFactor {
            get => measureUnitFactor;
            // Changing the bucket size regroups all samples, but only when the value actually
            // differs.
            set {
                if(measureUnitFactor != value) {
                    measureUnitFactor = value;
                    UpdateSummary();
                }
            }
        }
        public DateTimeUnit MeasureUnit {
            get => measureUnit;
            set {
                if(measureUnit != value) {
                    measureUnit = value;
                    UpdateSummary();
                }
            }
        }

        /// <summary>
        /// No summary is built here; with no samples, the lists are already empty.
        /// </summary>
        public SummaryCandlestickDataAdapter() {
            arguments = new List<DateTime>();
            values = new List<double>();
        }

        public SummaryCandlestickDataAdapter(IList<DateTime> arguments, IList<double> values) {
            if(arguments.Count != values.Count)
                throw new ArgumentException();
            this.arguments = new List<DateTime>(arguments);
            this.values = new List<double>(values);

            // The rebuild raises Reset, but a new instance has no subscribers yet.
            UpdateSummary();
        }

        /// <summary>
        /// Reported as sorted because the bucket keys are sorted on each rebuild.
        /// </summary>
        bool ISeriesDataAdapter.IsDataSorted => true;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add => dataChanged += value;
            remove => dataChanged -= value;
        }

        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes() => new() {
            { AxisType.Argument, ScaleType.DateTime },
            { AxisType.Value, ScaleType.Numeric }
        };
        /// <summary>
        /// Only the four candle members are accepted; Value, Argument and any other kind throw.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) {
            return dataMember switch {
                SeriesDataMemberType.Low => valuesByArgument[argumentByIndex[index]].Low,
                SeriesDataMemberType.High => valuesByArgument[argumentByIndex[index]].High,
                SeriesDataMemberType.Open => valuesByArgument[argumentByIndex[index]].Open,
                SeriesDataMemberType.Close => valuesByArgument[argumentByIndex[index]].Close,
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null)
            };
        }
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
            // The bucket key is converted back to a DateTime with the same unit and factor that
            // created it.
            return DateTimeScaleTypeMap.RefinedToNative(DateTimeScaleOptions.InternalToRefined(MeasureUnit, MeasureUnitFactor, argumentByIndex[index], true));
        }
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) => throw new NotImplementedException();
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) => throw new NotImplementedException();
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        void UpdateSummary() {
            argumentByIndex.Clear();
            valuesByArgument.Clear();
            for(int i = 0; i < arguments.Count; i++) {
                // Maps the sample's time to the key of its bucket, so samples in the same
                // unit-times-factor span share one key.
                var a = DateTimeScaleOptions.RefinedToInternal(MeasureUnit, MeasureUnitFactor, DateTimeScaleTypeMap.NativeToRefined(arguments[i]), true);
                var v = values[i];
                if(valuesByArgument.ContainsKey(a)) {
                    var item = valuesByArgument[a];
                    // Open stays from the first sample, High and Low track the extremes, and Close
                    // is the latest sample. Example: values 5, 8, 3, 6 give (5,5,5,5), then
                    // (5,8,5,8), then (5,8,3,3), then (5,8,3,6).
                    valuesByArgument[a] = (item.Open, Math.Max(v, item.High), Math.Min(v, item.Low), v);
                }
                else {
                    valuesByArgument[a] = (v, v, v, v);
                    argumentByIndex.Add(a);
                }
            }
            // Sorting is needed because raw samples may arrive out of time order. Open and Close
            // still follow the order samples were added, not their times.
            argumentByIndex.Sort();
            // Every rebuild, including one that changes nothing, raises a Reset with no indices.
            OnDataChanged(SeriesDataUpdateType.Reset, new());
        }

        SeriesDataAdapterDataChangedEventHandler dataChanged;
        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(
            this,
            new SeriesDataAdapterDataChangedEventArgs(type, indices)
        );


        /// <summary>
        /// There is no order check, and each call regroups every stored sample.
        /// </summary>
        public void Add(DateTime argument, double value) {
            arguments.Add(argument);
            values.Add(value);
            UpdateSummary();
        }
        /// <summary>
        /// Removes raw samples, not candles; the candles are then rebuilt from what remains.
        /// </summary>
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values.RemoveRange(0, count);
            UpdateSummary();
        }
        public void Clear() {
            arguments.Clear();
            values.Clear();
            UpdateSummary();
        }
    }
}
