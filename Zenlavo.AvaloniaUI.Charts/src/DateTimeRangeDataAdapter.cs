using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts;

/// <summary>
/// Defines a simple adapter that gets data from 'DateTime' arguments and pairs of 'double' values.
/// </summary>
public class DateTimeRangeDataAdapter : ISeriesDataAdapter {
    private readonly List<DateTime> arguments;
    private readonly List<double> values1;
    private readonly List<double> values2;
    private SeriesDataAdapterDataChangedEventHandler dataChanged;
    public int ItemCount => arguments.Count;

    public DateTimeRangeDataAdapter() {
        arguments = new List<DateTime>();
        values1 = new List<double>();
        values2 = new List<double>();
    }
    /// <summary>
    /// Erases previous series points and sets new ones.
    /// </summary>
    /// <param name="arguments">Argument values array.</param>
    /// <param name="values1">Value1 values array.</param>
    /// <param name="values2">Value2 values array.</param>
    public DateTimeRangeDataAdapter(IList<DateTime> arguments, IList<double> values1, IList<double> values2) {
        if(arguments.Count != values1.Count || arguments.Count != values2.Count) {
            throw new ArgumentException();
        }
        // The input lists are copied, and the order check runs on the caller's argument list.
        // Arguments must be non-decreasing; equal timestamps are allowed.
        this.arguments = new List<DateTime>(arguments);
        this.values1 = new List<double>(values1);
        this.values2 = new List<double>(values2);

        for(int a = 1; a < arguments.Count; a++) {
            if(arguments[a - 1] > arguments[a]) {
                throw new ArgumentException();
            }
        }
    }
    /// <summary>
    /// Erases previous series points and sets new ones.
    /// </summary>
    public DateTimeRangeDataAdapter(IList<(DateTime argument, double value1, double value2)> points) {
        // Builds the lists point by point and rejects any argument earlier than the previous one.
        // Equal arguments are allowed.
        arguments = new List<DateTime>(points.Count);
        values1 = new List<double>(points.Count);
        values2 = new List<double>(points.Count);
        for(int a = 0; a < points.Count; a++) {
            if(a > 0 && arguments[a - 1] > points[a].argument) {
                throw new ArgumentException();
            }
            arguments.Add(points[a].argument);
            values1.Add(points[a].value1);
            values2.Add(points[a].value2);
        }
    }

    bool ISeriesDataAdapter.IsDataSorted => true;
    event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged {
        add {
            this.dataChanged += value;
        }
        remove {
            this.dataChanged -= value;
        }
    }

    Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes() {
        return new Dictionary<AxisType, ScaleType>() { { AxisType.Argument, ScaleType.DateTime }, { AxisType.Value, ScaleType.Numeric } };
    }

    double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) {
        switch(dataMember) {
            case SeriesDataMemberType.Value1:
                return values1[index];
            case SeriesDataMemberType.Value2:
                return values2[index];
            default:
                throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null);
        }
    }
    /// <summary>
    /// Only Argument is accepted here; Value1 and Value2 are read through GetNumericalValue.
    /// </summary>
    DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
        switch(dataMember) {
            case SeriesDataMemberType.Argument:
                return arguments[index];
            default:
                throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null);
        }
    }
    TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember) {
        throw new NotImplementedException();
    }
    string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember) {
        throw new NotImplementedException();
    }
    string ISeriesDataAdapter.GetUnderlyingData(int index) {
        return null;
    }

    private void OnDataChanged(SeriesDataUpdateType type, List<int> indices) {
        dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(type, indices));
    }

    /// <summary>
    /// Adds a new series point to the end of the collection.<br/>
    /// The new point's argument value must be greater or equal to the last point's argument value.
    /// </summary>
    public void Add((DateTime argument, double value1, double value2) point) {
        Add(point.argument, point.value1, point.value2);
    }
    /// <summary>
    /// Adds a new series point to the end of the collection.<br/>
    /// The new point's argument value must be greater or equal to the last point's argument value.
    /// </summary>
    /// <param name="argument">Argument value as DateTime.</param>
    /// <param name="value1">First value.</param>
    /// <param name="value2">Second value.</param>
    public void Add(DateTime argument, double value1, double value2) {
        if(ItemCount > 0 && arguments.Last() > argument) {
            throw new ArgumentException();
        }
        // The count is captured before appending, so it is the index of the new point.
        int dataCount = ItemCount;
        arguments.Add(argument);
        values1.Add(value1);
        values2.Add(value2);
        OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int>() { dataCount });
    }
    /// <summary>
    /// Updates a value of a series point with the specified index.
    /// </summary>
    /// <param name="index">Index of the point to change.</param>
    /// <param name="value1">New first value.</param>
    /// <param name="value2">New second value.</param>
    public void UpdateValue(int index, double value1, double value2) {
        if(index < 0 || index >= ItemCount) {
            throw new ArgumentException();
        }
        values1[index] = value1;
        values2[index] = value2;
        OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int>() { index });
    }
    /// <summary>
    /// Adds a set of new points to the end of the series.<br/>
    /// The new point's argument value must be greater or equal to all existing points' argument values.
    /// </summary>
    public void AddRange(IReadOnlyList<(DateTime argument, double value1, double value2)> newPoints) {
        // Each point is checked against the last one already appended, including earlier points
        // from the same batch. The batch must be non-decreasing on its own and must not start
        // before the existing data.
        List<int> indices = new List<int>(newPoints.Count);
        for(int a = 0; a < newPoints.Count; a++) {
            if(ItemCount > 0 && arguments.Last() > newPoints[a].argument) {
                // Points appended before a failing point stay in the lists, and no event is raised
                // for them.
                throw new ArgumentException();
            }
            indices.Add(ItemCount);
            arguments.Add(newPoints[a].argument);
            values1.Add(newPoints[a].value1);
            values2.Add(newPoints[a].value2);
        }
        // One ItemsAdded event for the whole batch. For example, 2 points added to 5 existing give
        // indices [5, 6].
        OnDataChanged(SeriesDataUpdateType.ItemsAdded, indices);
    }
    /// <summary>
    /// Removes a number of series points from the start of the collection.
    /// </summary>
    /// <param name="count">Number of points to remove</param>
    public void RemoveFromStart(int count) {
        arguments.RemoveRange(0, count);
        values1.RemoveRange(0, count);
        values2.RemoveRange(0, count);
        // The event carries count zeros, since each removal shifts the rest to the front.
        OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
    }
    /// <summary>
    /// Removes all data points.
    /// </summary>
    public void Clear() {
        arguments.Clear();
        values1.Clear();
        values2.Clear();
        OnDataChanged(SeriesDataUpdateType.Reset, new List<int>());
    }
}
