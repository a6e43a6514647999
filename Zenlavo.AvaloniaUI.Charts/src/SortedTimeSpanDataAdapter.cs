/*
 * A series data adapter for TimeSpan arguments paired with numeric values, kept in non-decreasing
 * argument order. The two lists run in parallel and always have the same length. Every constructor
 * and append checks the order and throws ArgumentException when an argument is smaller than the
 * one before it. Each mutator then raises DataChanged with the update kind and the affected
 * indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class SortedTimeSpanDataAdapter : ISeriesDataAdapter {
        readonly List<TimeSpan> arguments;
        readonly List<double> values;

        public int ItemCount => arguments.Count;

        public SortedTimeSpanDataAdapter() {
            arguments = new List<TimeSpan>();
            values = new List<double>();
        }

        public SortedTimeSpanDataAdapter(IList<TimeSpan> arguments, IList<double> values) {
            // Mismatched list lengths are rejected before anything is copied.
            if(arguments.Count != values.Count)
                throw new ArgumentException();
            this.arguments = new List<TimeSpan>(arguments);
            this.values = new List<double>(values);

            // Equal neighbouring arguments pass; only a strictly decreasing pair throws.
            for(int i = 1; i < arguments.Count; i++) {
                if(arguments[i - 1] > arguments[i])
                    throw new ArgumentException();
            }
        }

        public SortedTimeSpanDataAdapter(IList<(TimeSpan arg, double val)> points) {
            arguments = new List<TimeSpan>(points.Count);
            values = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                // Each point is checked against the argument already stored just before it.
                if(i > 0 && arguments[i - 1] > points[i].arg)
                    throw new ArgumentException();
                arguments.Add(points[i].arg);
                values.Add(points[i].val);
            }
        }

        /// <summary>
        /// Reporting sorted data is backed by the order checks in every constructor and append.
        /// </summary>
        bool ISeriesDataAdapter.IsDataSorted => true;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add => dataChanged += value;
            remove => dataChanged -= value;
        }

        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes() => new() {
            { AxisType.Argument, ScaleType.TimeSpan },
            { AxisType.Value, ScaleType.Numeric }
        };
        /// <summary>
        /// The data member is ignored, so any member kind returns the numeric value at that index.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) => values[index];
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) => throw new NotImplementedException();
        /// <summary>
        /// Returns the argument for any data member kind.
        /// </summary>
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) => arguments[index];
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) => throw new NotImplementedException();
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        SeriesDataAdapterDataChangedEventHandler dataChanged;
        /// <summary>
        /// With no subscribers, no event args are created.
        /// </summary>
        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(
            this,
            new SeriesDataAdapterDataChangedEventArgs(type, indices)
        );

        public void Add((TimeSpan arg, double val) point) => Add(point.arg, point.val);
        public void Add(TimeSpan argument, double value) {
            // Example: if the last argument is 00:05, adding 00:05 is accepted and adding 00:04
            // throws.
            if(ItemCount > 0 && arguments.Last() > argument)
                throw new ArgumentException();
            // The count taken before appending is the new item's index.
            var index = ItemCount;
            arguments.Add(argument);
            values.Add(value);
            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int>{ index });
        }
        /// <summary>
        /// Only the value changes, so argument order cannot break.
        /// </summary>
        public void UpdateValue(int index, double value) {
            if(index < 0 || index >= ItemCount)
                throw new ArgumentException();
            values[index] = value;
            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int>{ index });
        }
        public void AddRange(IReadOnlyList<(TimeSpan arg, double val)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            // Each point is checked against the last stored argument, including points added
            // earlier in this batch. A throw partway leaves the earlier points stored and raises
            // no event.
            for(var i = 0; i < newPoints.Count; i++) {
                if(ItemCount > 0 && arguments.Last() > newPoints[i].arg)
                    throw new ArgumentException();
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].arg);
                values.Add(newPoints[i].val);
            }
            // A single ItemsAdded event carries the indices of the whole batch.
            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values.RemoveRange(0, count);
            // The index list holds count zeros (3 removed gives 0, 0, 0), because each removal
            // happens at the front. RemoveRange throws if count exceeds ItemCount.
            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        public void Clear() {
            arguments.Clear();
            values.Clear();
            // Reset carries an empty index list.
            OnDataChanged(SeriesDataUpdateType.Reset, new List<int>());
        }
    }
}
