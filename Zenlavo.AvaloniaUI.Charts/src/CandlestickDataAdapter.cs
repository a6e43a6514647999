using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts;

/// <summary>
/// Defines a simple adapter that gets data from a collection of bars<br/>
/// Where every bar contains 5 values:<br/>
///   - DateTime Argument
///   - double Open
///   - double High
///   - double Low
///   - double Close
/// </summary>
public class CandlestickDataAdapter:ISeriesDataAdapter {
    private readonly List<DateTime> arguments;
    private readonly List<double> openValues;
    private readonly List<double> highValues;
    private readonly List<double> lowValues;
    private readonly List<double> closeValues;
    private SeriesDataAdapterDataChangedEventHandler dataChanged;
    public int ItemCount => arguments.Count;

    public CandlestickDataAdapter() {
        arguments = new List<DateTime>();
        openValues = new List<double>();
        highValues = new List<double>();
        lowValues = new List<double>();
        closeValues = new List<double>();
    }
    /// <summary>
    /// Erases previous series points and sets new ones.
    /// </summary>
    /// <param name="arguments">Argument values array.</param>
    /// <param name="openValues">Open values array.</param>
    /// <param name="highValues">High values array.</param>
    /// <param name="lowValues">Low values array.</param>
    /// <param name="closeValues">Close values array.</param>
    public CandlestickDataAdapter(IList<DateTime> arguments, IList<double> openValues, IList<double> highValues, IList<double> lowValues, IList<double> closeValues) {
        // All five lists must be the same length, because one index addresses one bar across them.
        if(arguments.Count != openValues.Count || arguments.Count != highValues.Count || arguments.Count != lowValues.Count || arguments.Count != closeValues.Count) {
            throw new ArgumentException();
        }
        // The input lists are copied, so later changes to the caller's lists do not reach the
        // adapter.
        this.arguments = new List<DateTime>(arguments);
        this.openValues = new List<double>(openValues);
        this.highValues = new List<double>(highValues);
        this.lowValues = new List<double>(lowValues);
        this.closeValues = new List<double>(closeValues);

        // Arguments must be non-decreasing, which keeps IsDataSorted true. Equal timestamps are
        // allowed.
        for(int a = 1; a < arguments.Count; a++) {
            if(arguments[a - 1] > arguments[a]) {
                throw new ArgumentException();
            }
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
            case SeriesDataMemberType.Low:
                return lowValues[index];
            case SeriesDataMemberType.High:
                return highValues[index];
            case SeriesDataMemberType.Open:
                return openValues[index];
            case SeriesDataMemberType.Close:
                return closeValues[index];
            default:
                throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null);
        }
    }
    /// <summary>
    /// dataMember is ignored; every DateTime request returns the bar's argument.
    /// </summary>
    DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
        return arguments[index];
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
    /// <param name="argument">Argument value as DateTime.</param>
    /// <param name="openValue">Open value.</param>
    /// <param name="highValue">High value.</param>
    /// <param name="lowValue">Low value.</param>
    /// <param name="closeValue">Close value.</param>
    public void Add(DateTime argument, double openValue, double highValue, double lowValue, double closeValue) {
        // Equal timestamps are accepted, and only a strictly earlier one is rejected, keeping the
        // order non-decreasing.
        if(ItemCount > 0 && arguments.Last() > argument) {
            throw new ArgumentException();
        }
        // The count is captured before appending, so it is the index of the new bar.
        int dataCount = ItemCount;
        arguments.Add(argument);
        lowValues.Add(lowValue);
        highValues.Add(highValue);
        openValues.Add(openValue);
        closeValues.Add(closeValue);
        // Notification comes last, so handlers see all five lists already extended.
        OnDataChanged(SeriesDataUpdateType.ItemsAdded, new List<int>() { dataCount });
    }
    /// <summary>
    /// Updates a value of a series point with the specified index.
    /// </summary>
    /// <param name="index">Index of the point to change.</param>
    /// <param name="openValue">New open value.</param>
    /// <param name="highValue">New high value.</param>
    /// <param name="lowValue">New low value.</param>
    /// <param name="closeValue">New close value.</param>
    public void UpdateValue(int index, double openValue, double highValue, double lowValue, double closeValue) {
        // Only values change; the argument stays, so the sort order cannot be broken here.
        if(index < 0 || index >= ItemCount) {
            throw new ArgumentException();
        }
        lowValues[index] = lowValue;
        highValues[index] = highValue;
        openValues[index] = openValue;
        closeValues[index] = closeValue;
        OnDataChanged(SeriesDataUpdateType.ItemsChanged, new List<int>() { index });
    }

    /// <summary>
    /// Removes a number of series points from the start of the collection.
    /// </summary>
    /// <param name="count">Number of points to remove</param>
    public void RemoveFromStart(int count) {
        arguments.RemoveRange(0, count);
        lowValues.RemoveRange(0, count);
        highValues.RemoveRange(0, count);
        openValues.RemoveRange(0, count);
        closeValues.RemoveRange(0, count);
        // The event carries count zeros, since each removal is at the front. For example, count 3
        // gives [0, 0, 0].
        OnDataChanged(SeriesDataUpdateType.ItemsRemoved, new int[count].ToList());
    }

    /// <summary>
    /// Removes all data points.
    /// </summary>
    public void Clear() {
        arguments.Clear();
        lowValues.Clear();
        highValues.Clear();
        openValues.Clear();
        closeValues.Clear();
        OnDataChanged(SeriesDataUpdateType.Reset, new List<int>());
    }
}
