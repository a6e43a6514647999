/*
 * A series data adapter for range data: TimeSpan arguments, each paired with two numeric values,
 * kept in non-decreasing argument order. Three parallel lists share the same length at all times.
 * Every constructor and append checks the order and throws ArgumentException when an argument goes
 * backwards. Each mutator raises DataChanged with the update kind and the affected indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class TimeSpanRangeDataAdapter : ISeriesDataAdapter {
        readonly List<TimeSpan> arguments;
        /// <summary>
        /// values1[i] and values2[i] are the two ends of the range at arguments[i].
        /// </summary>
        readonly List<double> values1, values2;

        public int ItemCount => arguments.Count;

        public TimeSpanRangeDataAdapter() {
            arguments = new List<TimeSpan>();
            values1 = new List<double>();
            values2 = new List<double>();
        }

        public TimeSpanRangeDataAdapter(IList<TimeSpan> arguments, IList<double> values1, IList<double> values2) {
            // All three inputs must have the same length, or an exception is thrown before
            // anything is copied.
            if(arguments.Count != values1.Count || arguments.Count != values2.Count)
                throw new ArgumentException();
            this.arguments = new List<TimeSpan>(arguments);
            this.values1 = new List<double>(values1);
            this.values2 = new List<double>(values2);

            // The caller's arguments are checked after copying; equal neighbours pass, and only a
            // decrease throws.
            for(int i = 1; i < arguments.Count; i++)
            {
                if(arguments[i - 1] > arguments[i])
                    throw new ArgumentException();
            }
        }

        public TimeSpanRangeDataAdapter(IList<(TimeSpan argument, double val1, double val2)> points) {
            arguments = new List<TimeSpan>(points.Count);
            values1 = new List<double>(points.Count);
            values2 = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                // Each point is compared with the argument already stored before it.
                if(i > 0 && arguments[i - 1] > points[i].argument)
                    throw new ArgumentException();
                arguments.Add(points[i].argument);
                values1.Add(points[i].val1);
                values2.Add(points[i].val2);
            }
        }

        /// <summary>
        /// Reported as sorted on the strength of the order checks in the constructors and appends.
        /// </summary>
        bool ISeriesDataAdapter.IsDataSorted => true;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add => dataChanged += value;
            remove => dataChanged -= value;
        }

        /// <summary>
        /// A new dictionary is created on each call.
        /// </summary>
        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes() => new() {
            { AxisType.Argument, ScaleType.TimeSpan },
            { AxisType.Value, ScaleType.Numeric }
        };

        /// <summary>
        /// Value1 and Value2 return their own lists; any other kind, including Value, throws.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) {
            return dataMember switch {
                SeriesDataMemberType.Value1 => values1[index],
                SeriesDataMemberType.Value2 => values2[index],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null)
            };
        }
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) => throw new NotImplementedException();
        /// <summary>
        /// Only Argument returns a TimeSpan; any other kind throws.
        /// </summary>
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
            return dataMember switch {
                SeriesDataMemberType.Argument => arguments[index],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null)
            };
        }
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) => throw new NotImplementedException();
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        SeriesDataAdapterDataChangedEventHandler dataChanged;
        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(
            this,
            new SeriesDataAdapterDataChangedEventArgs(type, indices)
        );

        public void Add((TimeSpan argument, double val1, double val2) point) => Add(point.argument, point.val1, point.val2);
        public void Add(TimeSpan argument, double value1, double value2) {
            // Example: if the last argument is 01:00, adding 01:00 is accepted and adding 00:59
            // throws.
            if(ItemCount > 0 && arguments.Last() > argument)
                throw new ArgumentException();
            // The count taken before appending is the new item's index.
            var index = ItemCount;
            arguments.Add(argument);
            values1.Add(value1);
            values2.Add(value2);
            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int>{ index });
        }
        /// <summary>
        /// Both ends are replaced together while the argument is left unchanged, so order is kept.
        /// </summary>
        public void UpdateValue(int index, double value1, double value2) {
            if(index < 0 || index >= ItemCount)
                throw new ArgumentException();
            values1[index] = value1;
            values2[index] = value2;
            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int>{ index });
        }
        public void AddRange(IReadOnlyList<(TimeSpan argument, double val1, double val2)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            for(var i = 0; i < newPoints.Count; i++) {
                // Points are checked against the last stored argument, including points from
                // earlier in the same batch. A throw leaves the earlier points stored and raises
                // no event.
                if (ItemCount > 0 && arguments.Last() > newPoints[i].argument)
                    throw new ArgumentException();
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].argument);
                values1.Add(newPoints[i].val1);
                values2.Add(newPoints[i].val2);
            }
            // A single ItemsAdded event covers the whole batch.
            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values1.RemoveRange(0, count);
            values2.RemoveRange(0, count);
            // The list holds count zeros, one per removal at the front; RemoveRange throws if
            // count exceeds ItemCount.
            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        public void Clear() {
            arguments.Clear();
            values1.Clear();
            values2.Clear();
            // Reset is raised with an empty index list.
            OnDataChanged(SeriesDataUpdateType.Reset, new List<int>());
        }
    }
}
