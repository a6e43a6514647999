/*
 * Produces series points on demand instead of storing them. The argument of point i is
 * StartArgument plus i times ArgumentStep, and its value is the supplied formula applied to that
 * argument. Changing any of the three settings raises a Reset through DataChanged so listeners
 * reread every point. Both axes report a numeric scale.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts;

/// <summary>
/// Defines a simple adapter that builds series values using the<br/>
/// specified formula.
/// </summary>
public class FormulaDataAdapter : ISeriesDataAdapter {
    /// <summary>
    /// Called once per value request with the computed argument; results are not cached, so each
    /// read of the same point calls it again.
    /// </summary>
    private readonly Func<double, double> formula;
    private int itemCount;
    private double argumentStep;
    private double startArgument;
    private SeriesDataAdapterDataChangedEventHandler dataChanged;
    /// <summary>
    /// Gets or sets the argument value that corresponds to the first series point.
    /// </summary>
    public double StartArgument {
        get {
            return startArgument;
        }
        set {
            // Exact comparison means assigning the current value again raises no event; the same
            // holds for ArgumentStep and ItemCount.
            if(startArgument != value) {
                startArgument = value;
                dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(SeriesDataUpdateType.Reset));
            }
        }
    }
    /// <summary>
    /// Gets or sets how much series arguments change between adjacent series points.
    /// </summary>
    public double ArgumentStep {
        get {
            return argumentStep;
        }
        set {
            if(argumentStep != value) {
                argumentStep = value;
                dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(SeriesDataUpdateType.Reset));
            }
        }
    }
    /// <summary>
    /// Gets or sets the number of series points to show.
    /// </summary>
    public int ItemCount {
        get {
            return itemCount;
        }
        set {
            // Nothing is stored per point, so changing the count only needs the Reset notification
            // for the new range to be read.
            if(itemCount != value) {
                itemCount = value;
                dataChanged?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(SeriesDataUpdateType.Reset));
            }
        }
    }

    /// <summary>
    /// Assigns the fields directly, so no DataChanged event is raised during construction.
    /// </summary>
    public FormulaDataAdapter(double startArgument, double argumentStep, int itemCount, Func<double, double> formula) {
        this.startArgument = startArgument;
        this.itemCount = itemCount;
        this.argumentStep = argumentStep;
        this.formula = formula;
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
        return new Dictionary<AxisType, ScaleType>() { { AxisType.Argument, ScaleType.Numeric }, { AxisType.Value, ScaleType.Numeric } };
    }

    double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember) {
        switch(dataMember) {
            case SeriesDataMemberType.Argument:
                // For example, start 10, step 0.5 and index 4 give 4 * 0.5 + 10 = 12.
                return (index * argumentStep) + startArgument;
            case SeriesDataMemberType.Value: {
                // Uses the same argument as the Argument case so each value lines up with its own
                // argument; with the numbers above the value is formula(12).
                double arg = (index * argumentStep) + startArgument;
                return formula(arg);
            }
            default:
                // Only Argument and Value are supported; any other member throws.
                throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null);
        }
    }
    DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember) {
        throw new NotImplementedException();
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
}
