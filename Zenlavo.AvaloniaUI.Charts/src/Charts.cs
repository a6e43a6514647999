/*
 * Holds chart series data in parallel lists, one list per data member, with position i in every
 * list forming one point, and serves it to the chart through the explicitly implemented
 * ISeriesDataAdapter members. There are six adapter classes, differing in argument type (double,
 * string or DateTime), in having one or two values per point, and in whether argument order is
 * enforced. Public mutation methods change the lists first and then raise DataChanged, passing the
 * update kind and the affected indices. Readers reach points by index through the interface
 * getters, and must stay below ItemCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts {
    /// <summary>
    /// Range points with a numeric argument and two numeric values, kept in nondecreasing argument
    /// order. Every constructor and every append path checks that order, so IsDataSorted can report
    /// true.
    /// </summary>
    public class NumericRangeDataAdapter : ISeriesDataAdapter {
        /// <summary>
        /// Parallel to values1 and values2. Entries never decrease from one index to the next,
        /// though equal neighbours are allowed.
        /// </summary>
        readonly List<double> arguments;
        readonly List<double> values1;
        readonly List<double> values2;

        /// <summary>
        /// Builds a fresh event args object for each change. With no subscribers, the
        /// null-conditional call does nothing.
        /// </summary>
        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(type, indices));
        /// <summary>
        /// Backing delegate for the explicitly implemented DataChanged event. Handlers can only be
        /// attached through an ISeriesDataAdapter reference.
        /// </summary>
        SeriesDataAdapterDataChangedEventHandler dataChanged;

        /// <summary>
        /// Counted from arguments alone, which is valid because every mutation changes all three
        /// lists together.
        /// </summary>
        public int ItemCount => arguments.Count;

        public NumericRangeDataAdapter() {
            this.arguments = new List<double>();
            this.values1 = new List<double>();
            this.values2 = new List<double>();
        }
        /// <summary>
        /// Checks the three lengths before copying, so mismatched lists throw before any state is
        /// built. Copying into new lists means later edits to the caller's lists do not reach the
        /// adapter. A null list throws NullReferenceException at its Count.
        /// </summary>
        public NumericRangeDataAdapter(IList<double> arguments, IList<double> values1, IList<double> values2) {
            if(arguments.Count != values1.Count || arguments.Count != values2.Count) {
                throw new ArgumentException();
            }
            this.arguments = new List<double>(arguments);
            this.values1 = new List<double>(values1);
            this.values2 = new List<double>(values2);
            // Compares each neighbour pair of the input. Arguments 1, 1, 2 pass because only a
            // strict drop fails, while 2, 1 throws at i = 1.
            for(int i = 1; i < arguments.Count; i++) {
                if(arguments[i - 1] > arguments[i]) {
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// Splits each tuple into the three lists. The order check runs before each append, so a
        /// point that breaks order throws before it is stored.
        /// </summary>
        public NumericRangeDataAdapter(IList<(double, double, double)> points) {
            this.arguments = new List<double>(points.Count);
            this.values1 = new List<double>(points.Count);
            this.values2 = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                // arguments[i - 1] is the previous point's argument, already stored on the last
                // pass. For example, with points (5, …) then (3, …), the check 5 > 3 throws at i =
                // 1.
                if(i > 0 && arguments[i - 1] > points[i].Item1) {
                    throw new ArgumentException();
                }
                arguments.Add(points[i].Item1);
                values1.Add(points[i].Item2);
                values2.Add(points[i].Item3);
            }
        }

        /// <summary>
        /// Holds because the constructors, Add and AddRange all reject a decreasing argument, and
        /// UpdateValue never touches arguments.
        /// </summary>
        bool ISeriesDataAdapter.IsDataSorted => true;

        /// <summary>
        /// Explicit accessors route subscriptions to the private delegate that OnDataChanged
        /// invokes.
        /// </summary>
        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add { dataChanged += value; }
            remove { dataChanged -= value; }
        }
        /// <summary>
        /// Returns a new dictionary on each call, so callers may change it without affecting later
        /// calls.
        /// </summary>
        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes()
            => new Dictionary<AxisType, ScaleType> { { AxisType.Argument, ScaleType.Numeric }, { AxisType.Value, ScaleType.Numeric } };

        /// <summary>
        /// Picks the list by data member. Any other member throws ArgumentOutOfRangeException, and
        /// so does an index outside 0..ItemCount-1, through the List indexer.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) =>
            dataMember switch {
                SeriesDataMemberType.Argument => arguments[index],
                SeriesDataMemberType.Value1 => values1[index],
                SeriesDataMemberType.Value2 => values2[index],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null),
            };
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        /// <summary>
        /// Unpacks the tuple into the three-argument overload, so the order check and the event
        /// both come from there.
        /// </summary>
        public void Add((double, double, double) point) {
            Add(point.Item1, point.Item2, point.Item3);
        }
        public void Add(double argument, double value1, double value2) {
            // Only a new argument smaller than the last stored one is rejected. An argument equal
            // to the last is accepted.
            if(ItemCount > 0 && arguments.Last() > argument) {
                throw new ArgumentException();
            }
            // Taken before appending, so it equals the new point's position. With 3 stored points,
            // the new point gets index 3.
            var index = ItemCount;
            arguments.Add(argument);
            values1.Add(value1);
            values2.Add(value2);

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int> { index});
        }
        /// <summary>
        /// Changes only the two values, leaving arguments as they are, so the sort order holds.
        /// Valid indices are 0..ItemCount-1, and any other index throws ArgumentException before
        /// anything changes.
        /// </summary>
        public void UpdateValue(int index, double value1, double value2) {
            if(index < 0 || index >= ItemCount) {
                throw new ArgumentException();
            }
            values1[index] = value1;
            values2[index] = value2;
            
            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int> { index });
        }
        /// <summary>
        /// Appends points one at a time and reports the whole batch in a single ItemsAdded event.
        /// An empty input still raises the event, with an empty index list.
        /// </summary>
        public void AddRange(IReadOnlyList<(double, double, double)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            for(int i = 0; i < newPoints.Count; i++) {
                // Each point is checked against the last stored argument, which includes points
                // appended earlier in this same call. So a batch must itself be nondecreasing and
                // must start at or above the current last argument.
                if(ItemCount > 0 && arguments.Last() > newPoints[i].Item1) {
                    throw new ArgumentException();
                }
                // ItemCount is read before the append, giving each new point's final index. With 2
                // stored points and 3 new ones, the indices are 2, 3 and 4.
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].Item1);
                values1.Add(newPoints[i].Item2);
                values2.Add(newPoints[i].Item3);
            }

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        /// <summary>
        /// Drops the oldest count points from all three lists. A negative count, or a count above
        /// ItemCount, makes the first RemoveRange throw before any list changes.
        /// </summary>
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values1.RemoveRange(0, count);
            values2.RemoveRange(0, count);

            // Reports count zeros, one entry per removed point, since every removal takes place at
            // the front. A count of 3 sends {0, 0, 0}.
            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        /// <summary>
        /// Empties all three lists and then raises one Reset event, which carries no indices.
        /// </summary>
        public void Clear() {
            arguments.Clear();
            values1.Clear();
            values2.Clear();

            OnDataChanged(SeriesDataUpdateType.Reset, new List<int> { });
        }
    }
    /// <summary>
    /// Category-labelled points, with one string argument and one numeric value each. Arguments are
    /// stored in insertion order and none of the paths check their order or uniqueness.
    /// </summary>
    public class QualitativeDataAdapter : ISeriesDataAdapter {
        readonly List<string> arguments;
        readonly List<double> values;

        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(type, indices));
        SeriesDataAdapterDataChangedEventHandler dataChanged;

        public int ItemCount => arguments.Count;

        public QualitativeDataAdapter() {
            this.arguments = new List<string>();
            this.values = new List<double>();
        }
        /// <summary>
        /// Lengths must match. Both lists are copied, and duplicate or null strings are stored as
        /// given.
        /// </summary>
        public QualitativeDataAdapter(IList<string> arguments, IList<double> values) {
            if(arguments.Count != values.Count) {
                throw new ArgumentException();
            }
            this.arguments = new List<string>(arguments);
            this.values = new List<double>(values);
        }

        public QualitativeDataAdapter(IList<(string, double)> points) {
            this.arguments = new List<string>(points.Count);
            this.values = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                arguments.Add(points[i].Item1);
                values.Add(points[i].Item2);
            }
        }

        bool ISeriesDataAdapter.IsDataSorted => true;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add { dataChanged += value; }
            remove { dataChanged -= value; }
        }
        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes()
            => new Dictionary<AxisType, ScaleType> { { AxisType.Argument, ScaleType.Qualitative }, { AxisType.Value, ScaleType.Numeric } };

        /// <summary>
        /// Ignores dataMember and always returns the value at index, because this adapter has only
        /// one numeric member.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) => values[index];
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Ignores dataMember and returns the category string at index.
        /// </summary>
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) => arguments[index];
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        public void Add((string, double) point) {
            Add(point.Item1, point.Item2);
        }
        /// <summary>
        /// No order check here; the new point simply goes at the end, at index ItemCount.
        /// </summary>
        public void Add(string argument, double value) {
            var index = ItemCount;
            arguments.Add(argument);
            values.Add(value);

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int> { index });
        }
        /// <summary>
        /// Only the value can change; a point's category is fixed once it is added. An index
        /// outside 0..ItemCount-1 throws ArgumentException.
        /// </summary>
        public void UpdateValue(int index, double value) {
            if(index < 0 || index >= ItemCount) {
                throw new ArgumentException();
            }
            values[index] = value;

            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int> { index });
        }
        /// <summary>
        /// Appends every point and then raises one ItemsAdded event listing their indices. For
        /// example, 4 stored points plus 2 new ones gives indices 4 and 5.
        /// </summary>
        public void AddRange(IReadOnlyList<(string, double)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            for(int i = 0; i < newPoints.Count; i++) {
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].Item1);
                values.Add(newPoints[i].Item2);
            }

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        /// <summary>
        /// Removes the first count items from both lists and reports count zero indices. An
        /// out-of-range count throws from the first RemoveRange, before anything is removed.
        /// </summary>
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values.RemoveRange(0, count);

            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        public void Clear() {
            arguments.Clear();
            values.Clear();

            OnDataChanged(SeriesDataUpdateType.Reset, new List<int> { });
        }
    }

    /// <summary>
    /// Range points with a string category and two numeric values. It combines the storage of
    /// QualitativeDataAdapter with the two-value access of NumericRangeDataAdapter, without any
    /// argument order checks.
    /// </summary>
    public class QualitativeRangeDataAdapter : ISeriesDataAdapter {
        readonly List<string> arguments;
        readonly List<double> values1;
        readonly List<double> values2;

        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(type, indices));
        SeriesDataAdapterDataChangedEventHandler dataChanged;

        public int ItemCount => arguments.Count;

        public QualitativeRangeDataAdapter() {
            this.arguments = new List<string>();
            this.values1 = new List<double>();
            this.values2 = new List<double>();
        }
        public QualitativeRangeDataAdapter(IList<string> arguments, IList<double> values1, IList<double> values2) {
            if(arguments.Count != values1.Count || arguments.Count != values2.Count) {
                throw new ArgumentException();
            }
            this.arguments = new List<string>(arguments);
            this.values1 = new List<double>(values1);
            this.values2 = new List<double>(values2);
        }

        public QualitativeRangeDataAdapter(IList<(string, double, double)> points) {
            this.arguments = new List<string>(points.Count);
            this.values1 = new List<double>(points.Count);
            this.values2 = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                arguments.Add(points[i].Item1);
                values1.Add(points[i].Item2);
                values2.Add(points[i].Item3);
            }
        }

        bool ISeriesDataAdapter.IsDataSorted => true;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add { dataChanged += value; }
            remove { dataChanged -= value; }
        }
        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes()
            => new Dictionary<AxisType, ScaleType> { { AxisType.Argument, ScaleType.Qualitative }, { AxisType.Value, ScaleType.Numeric } };

        /// <summary>
        /// Serves only Value1 and Value2. Asking for Argument throws, because the arguments are
        /// strings and are read through GetQualitativeValue.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember)
            => dataMember switch {
                SeriesDataMemberType.Value1 => values1[index],
                SeriesDataMemberType.Value2 => values2[index],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null),
            };
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Only Argument is valid here. Every other member throws ArgumentOutOfRangeException.
        /// </summary>
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember)
            => dataMember switch {
                SeriesDataMemberType.Argument => arguments[index],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null),
            };
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        public void Add((string, double, double) point) {
            Add(point.Item1, point.Item2, point.Item3);
        }
        public void Add(string argument, double value1, double value2) {
            var index = ItemCount;
            arguments.Add(argument);
            values1.Add(value1);
            values2.Add(value2);

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int> { index });
        }
        /// <summary>
        /// Replaces both values at once and raises one ItemsChanged event for that single index. An
        /// index outside 0..ItemCount-1 throws ArgumentException first.
        /// </summary>
        public void UpdateValue(int index, double value1, double value2) {
            if(index < 0 || index >= ItemCount) {
                throw new ArgumentException();
            }
            values1[index] = value1;
            values2[index] = value2;
            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int> { index});
        }
        /// <summary>
        /// Each point's index is read before it is appended, so the indices run consecutively from
        /// the old ItemCount. The whole batch raises one event.
        /// </summary>
        public void AddRange(IReadOnlyList<(string, double, double)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            for(int i = 0; i < newPoints.Count; i++) {
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].Item1);
                values1.Add(newPoints[i].Item2);
                values2.Add(newPoints[i].Item3);
            }

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values1.RemoveRange(0, count);
            values2.RemoveRange(0, count);

            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        public void Clear() {
            arguments.Clear();
            values1.Clear();
            values2.Clear();

            OnDataChanged(SeriesDataUpdateType.Reset, new List<int> { });
        }
    }

    /// <summary>
    /// Free-form x/y points. Arguments may arrive in any order and are never checked, and
    /// IsDataSorted reports false.
    /// </summary>
    public class ScatterDataAdapter : ISeriesDataAdapter {
        readonly List<double> arguments;
        readonly List<double> values;

        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(type, indices));
        SeriesDataAdapterDataChangedEventHandler dataChanged;

        public int ItemCount => arguments.Count;

        public ScatterDataAdapter() {
            this.arguments = new List<double>();
            this.values = new List<double>();
        }
        public ScatterDataAdapter(IList<double> arguments, IList<double> values) {
            if(arguments.Count != values.Count) {
                throw new ArgumentException();
            }
            this.arguments = new List<double>(arguments);
            this.values = new List<double>(values);
        }
        public ScatterDataAdapter(IList<(double, double)> points) {
            this.arguments = new List<double>(points.Count);
            this.values = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                arguments.Add(points[i].Item1);
                values.Add(points[i].Item2);
            }
        }

        /// <summary>
        /// False, because no path here orders or checks the arguments.
        /// </summary>
        bool ISeriesDataAdapter.IsDataSorted => false;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add { dataChanged += value; }
            remove { dataChanged -= value; }
        }
        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes()
            => new Dictionary<AxisType, ScaleType> { { AxisType.Argument, ScaleType.Numeric }, { AxisType.Value, ScaleType.Numeric } };

        /// <summary>
        /// This adapter serves Argument and Value. Value1 and Value2, like any other member, throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) =>
            dataMember switch {
                SeriesDataMemberType.Argument => arguments[index],
                SeriesDataMemberType.Value => values[index],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null),
            };
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        public void Add((double, double) point) {
            Add(point.Item1, point.Item2);
        }
        /// <summary>
        /// Appends without any order check and reports the new point at the index it received, the
        /// old ItemCount.
        /// </summary>
        public void Add(double argument, double value) {
            var index = ItemCount;
            arguments.Add(argument);
            values.Add(value);

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int> { index });
        }
        /// <summary>
        /// Only the y value is replaced; the argument at that index stays as it was. Indices
        /// outside 0..ItemCount-1 throw ArgumentException.
        /// </summary>
        public void UpdateValue(int index, double value) {
            if(index < 0 || index >= ItemCount) {
                throw new ArgumentException();
            }
            values[index] = value;

            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int> { index });
        }
        public void AddRange(IReadOnlyList<(double, double)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            for(int i = 0; i < newPoints.Count; i++) {
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].Item1);
                values.Add(newPoints[i].Item2);
            }

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        /// <summary>
        /// Removes the oldest count points from both lists; a count of 2 reports {0, 0}. A count of
        /// zero removes nothing and still raises an event with an empty list.
        /// </summary>
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values.RemoveRange(0, count);

            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        public void Clear() {
            arguments.Clear();
            values.Clear();

            OnDataChanged(SeriesDataUpdateType.Reset, new List<int> { });
        }
    }

    /// <summary>
    /// Time series with DateTime arguments kept in nondecreasing order, each paired with one
    /// numeric value. It uses the same order checks as the sorted numeric adapters.
    /// </summary>
    public class SortedDateTimeDataAdapter : ISeriesDataAdapter {
        readonly List<DateTime> arguments;
        readonly List<double> values;

        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(type, indices));
        SeriesDataAdapterDataChangedEventHandler dataChanged;

        public int ItemCount => arguments.Count;

        public SortedDateTimeDataAdapter() {
            this.arguments = new List<DateTime>();
            this.values = new List<double>();
        }
        /// <summary>
        /// Lengths are checked first, and then the copied input must never step back in time. Equal
        /// timestamps are allowed.
        /// </summary>
        public SortedDateTimeDataAdapter(IList<DateTime> arguments, IList<double> values) {
            if(arguments.Count != values.Count) {
                throw new ArgumentException();
            }
            this.arguments = new List<DateTime>(arguments);
            this.values = new List<double>(values);
            // DateTime's > operator compares Ticks only and ignores Kind, so a local and a UTC
            // value with the same ticks count as equal.
            for(int i = 1; i < arguments.Count; i++) {
                if(arguments[i - 1] > arguments[i]) {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Each tuple's time is checked against the previous stored one before both parts are
        /// appended.
        /// </summary>
        public SortedDateTimeDataAdapter(IList<(DateTime, double)> points) {
            this.arguments = new List<DateTime>(points.Count);
            this.values = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                if(i > 0 && arguments[i - 1] > points[i].Item1) {
                    throw new ArgumentException();
                }
                arguments.Add(points[i].Item1);
                values.Add(points[i].Item2);
            }
        }

        bool ISeriesDataAdapter.IsDataSorted => true;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add { dataChanged += value; }
            remove { dataChanged -= value; }
        }
        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes()
            => new Dictionary<AxisType, ScaleType> { { AxisType.Argument, ScaleType.DateTime }, { AxisType.Value, ScaleType.Numeric } };

        /// <summary>
        /// Ignores dataMember and returns the numeric value. The time argument is read through
        /// GetDateTimeValue.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) => values[index];
        /// <summary>
        /// Ignores dataMember and returns the timestamp at index.
        /// </summary>
        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) => arguments[index];
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        public void Add((DateTime, double) point) {
            Add(point.Item1, point.Item2);
        }
        /// <summary>
        /// Rejects a time earlier than the last stored one. With 10:00 stored, 10:00 is accepted
        /// and 09:59 throws.
        /// </summary>
        public void Add(DateTime argument, double value) {
            if(ItemCount > 0 && arguments.Last() > argument) {
                throw new ArgumentException();
            }
            var index = ItemCount;
            arguments.Add(argument);
            values.Add(value);

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int> { index });
        }
        public void UpdateValue(int index, double value) {
            if(index < 0 || index >= ItemCount) {
                throw new ArgumentException();
            }
            values[index] = value;

            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int> { index });
        }
        /// <summary>
        /// Each point must not be earlier than the last stored time, counting points added earlier
        /// in this call. Listeners get a single ItemsAdded event for the whole batch.
        /// </summary>
        public void AddRange(IReadOnlyList<(DateTime, double)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            for(int i = 0; i < newPoints.Count; i++) {
                if(ItemCount > 0 && arguments.Last() > newPoints[i].Item1) {
                    throw new ArgumentException();
                }
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].Item1);
                values.Add(newPoints[i].Item2);
            }

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        /// <summary>
        /// Trims the earliest count points, so the remaining times are still in order. One zero is
        /// reported for each removed point.
        /// </summary>
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values.RemoveRange(0, count);

            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        public void Clear() {
            arguments.Clear();
            values.Clear();

            OnDataChanged(SeriesDataUpdateType.Reset, new List<int> { });
        }
    }

    /// <summary>
    /// Numeric x/y series with nondecreasing arguments. It is checked the same way as
    /// NumericRangeDataAdapter, but holds one value per point.
    /// </summary>
    public class SortedNumericDataAdapter : ISeriesDataAdapter {
        readonly List<double> arguments;
        readonly List<double> values;

        void OnDataChanged(SeriesDataUpdateType type, List<int> indices) => dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(type, indices));
        SeriesDataAdapterDataChangedEventHandler dataChanged;

        public int ItemCount => arguments.Count;

        public SortedNumericDataAdapter() {
            this.arguments = new List<double>();
            this.values = new List<double>();
        }
        /// <summary>
        /// The lengths must match, and after copying, no argument may be smaller than the one
        /// before it. For example, 0, 0.5, 0.5, 2 is accepted.
        /// </summary>
        public SortedNumericDataAdapter(IList<double> arguments, IList<double> values) {
            if(arguments.Count != values.Count) {
                throw new ArgumentException();
            }
            this.arguments = new List<double>(arguments);
            this.values = new List<double>(values);
            for(int i = 1; i < arguments.Count; i++) {
                if(arguments[i - 1] > arguments[i]) {
                    throw new ArgumentException();
                }
            }
        }
        /// <summary>
        /// The order check reads the previous stored argument, so a point that breaks order throws
        /// before it is stored.
        /// </summary>
        public SortedNumericDataAdapter(IList<(double, double)> points) {
            this.arguments = new List<double>(points.Count);
            this.values = new List<double>(points.Count);
            for(int i = 0; i < points.Count; i++) {
                if(i > 0 && arguments[i - 1] > points[i].Item1) {
                    throw new ArgumentException();
                }
                arguments.Add(points[i].Item1);
                values.Add(points[i].Item2);
            }
        }

        bool ISeriesDataAdapter.IsDataSorted => true;

        event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
            add { dataChanged += value; }
            remove { dataChanged -= value; }
        }
        Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes()
            => new Dictionary<AxisType, ScaleType> { { AxisType.Argument, ScaleType.Numeric }, { AxisType.Value, ScaleType.Numeric } };

        /// <summary>
        /// Argument and Value are the only valid members. Any other member throws, as does an index
        /// outside the stored range.
        /// </summary>
        double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) =>
            dataMember switch {
                SeriesDataMemberType.Argument => arguments[index],
                SeriesDataMemberType.Value => values[index],
                _ => throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null),
            };

        DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) {
            throw new NotImplementedException();
        }
        string ISeriesDataAdapter.GetUnderlyingData(int index) => null;

        public void Add((double, double) point) {
            Add(point.Item1, point.Item2);
        }
        /// <summary>
        /// An argument equal to the last one is accepted, and a smaller one throws. The new point's
        /// index is the ItemCount taken before the append.
        /// </summary>
        public void Add(double argument, double value) {
            if(ItemCount > 0 && arguments.Last() > argument) {
                throw new ArgumentException();
            }
            var index = ItemCount;
            arguments.Add(argument);
            values.Add(value);

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int> { index });
        }
        /// <summary>
        /// Only the value is changed, so argument order cannot be broken. An invalid index throws
        /// ArgumentException.
        /// </summary>
        public void UpdateValue(int index, double value) {
            if(index < 0 || index >= ItemCount) {
                throw new ArgumentException();
            }
            values[index] = value;

            OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int> { index });
        }
        /// <summary>
        /// Both the order checks and the index collection run point by point, and the batch raises
        /// one notification at the end.
        /// </summary>
        public void AddRange(IReadOnlyList<(double, double)> newPoints) {
            var indices = new List<int>(newPoints.Count);
            for(int i = 0; i < newPoints.Count; i++) {
                if(ItemCount > 0 && arguments.Last() > newPoints[i].Item1) {
                    throw new ArgumentException();
                }
                indices.Add(ItemCount);
                arguments.Add(newPoints[i].Item1);
                values.Add(newPoints[i].Item2);
            }

            OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
        }
        /// <summary>
        /// Front removal keeps the remaining arguments in order. Listeners receive count zeros as
        /// the removed indices.
        /// </summary>
        public void RemoveFromStart(int count) {
            arguments.RemoveRange(0, count);
            values.RemoveRange(0, count);

            OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
        }
        /// <summary>
        /// Clears both lists and raises a Reset event with an empty index list.
        /// </summary>
        public void Clear() {
            arguments.Clear();
            values.Clear();

            OnDataChanged(SeriesDataUpdateType.Reset, new List<int> { });
        }
    }
}
