/*
 * Holds a grid of doubles labelled by text on two qualitative axes, with X labels along the
 * array's second dimension and Y labels along its first. It keeps the finite minimum and maximum
 * of the grid in ValueRange, recomputed whenever the values are replaced. Replacing the values
 * raises the internal ValuesUpdated event, while replacing either label list raises a Reset
 * through the interface's DataChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts;

public class HeatmapDataAdapter : ISeriesDataAdapter
{
    private IList<string> xArguments;
    private IList<string> yArguments;
    /// <summary>
    /// Indexed [y, x]: two Y labels and three X labels need a double[2, 3].
    /// </summary>
    private double[,] values;
    private EventHandler valuesUpdated;

    internal event EventHandler ValuesUpdated
    {
        add
        {
            this.valuesUpdated += value;
        }
        remove
        {
            this.valuesUpdated -= value;
        }
    }

    private SeriesDataAdapterDataChangedEventHandler seriesDataUpdated;

    public IMinMaxValues ValueRange { get; private set; }

    public IList<string> XArguments => xArguments;
    public IList<string> YArguments => yArguments;
    public double[,] Values => values;

    /// <summary>
    /// When null, FormatValue falls back to the value's ToString.
    /// </summary>
    public Func<double, string> CrosshairValueFormatter { get; set; } = null;

    public HeatmapDataAdapter(IList<string> xArguments, IList<string> yArguments, double[,] values)
    {
        // Both label lists must be non-empty and match the array's dimensions; the empty check
        // keeps Last() in GetQualitativeValue from running on an empty list.
        if(xArguments.Count != values.GetLength(1) || yArguments.Count != values.GetLength(0) || xArguments.Count == 0 || yArguments.Count == 0)
        {
            throw new ArgumentException();
        }
        // Keeps the caller's lists and array themselves, so later edits to them are seen directly
        // but raise no event and do not refresh ValueRange.
        this.xArguments = xArguments;
        this.yArguments = yArguments;
        this.values = values;
        ValueRange = CalculateRange();
    }

    /// <summary>
    /// One more than the longer label list; for 3 X and 5 Y labels this is 6, and argument indices
    /// 3 to 5 all return the last X label.
    /// </summary>
    int ISeriesDataAdapter.ItemCount => Math.Max(xArguments.Count, yArguments.Count) + 1;
    bool ISeriesDataAdapter.IsDataSorted => true;
    event SeriesDataAdapterDataChangedEventHandler ISeriesDataAdapter.DataChanged
    {
        add
        {
            this.seriesDataUpdated += value;
        }
        remove
        {
            this.seriesDataUpdated -= value;
        }
    }

    Dictionary<AxisType, ScaleType> ISeriesDataAdapter.GetScaleTypes()
    {
        return new Dictionary<AxisType, ScaleType>() { { AxisType.Argument, ScaleType.Qualitative }, { AxisType.Value, ScaleType.Qualitative } };
    }

    double ISeriesDataAdapter.GetNumericalValue(int index, SeriesDataMemberType dataMember)
    {
        throw new NotImplementedException();
    }

    DateTime ISeriesDataAdapter.GetDateTimeValue(int index, SeriesDataMemberType dataMember)
    {
        throw new NotImplementedException();
    }

    TimeSpan ISeriesDataAdapter.GetTimeSpanValue(int index, SeriesDataMemberType dataMember)
    {
        throw new NotImplementedException();
    }

    string ISeriesDataAdapter.GetQualitativeValue(int index, SeriesDataMemberType dataMember)
    {
        switch(dataMember)    
        {
            case SeriesDataMemberType.Argument:
                // Indices at or past the end repeat the last label, which covers the extra items
                // that ItemCount reports.
                return index < xArguments.Count ? xArguments[index] : xArguments.Last();
            case SeriesDataMemberType.Value:
                return index < yArguments.Count ? yArguments[index] : yArguments.Last();
            default:
                throw new ArgumentOutOfRangeException(nameof(dataMember), dataMember, null);
        }
        
    }

    string ISeriesDataAdapter.GetUnderlyingData(int index)
    {
        return null;
    }

    private IMinMaxValues CalculateRange()
    {
        // Starts at the opposite infinities and skips NaN and infinite cells; if no cell is
        // finite, the range passed to MinMaxValues is +∞ to −∞.
        double minValue = double.PositiveInfinity;
        double maxValue = double.NegativeInfinity;
        double[,] localValues = Values;
        int lastRow = localValues.GetUpperBound(0);
        int lastColumn = localValues.GetUpperBound(1);
        for (int i = localValues.GetLowerBound(0); i <= lastRow; i++)
        {
            for (int j = localValues.GetLowerBound(1); j <= lastColumn; j++)
            {
                double val = localValues[i, j];
                if (double.IsFinite(val))
                {
                    minValue = Math.Min(minValue, val);
                    maxValue = Math.Max(maxValue, val);
                }
            }
        }

        return new MinMaxValues(minValue, maxValue);
    }

    internal string FormatValue(double value)
    {
        if (CrosshairValueFormatter == null)  return value.ToString();
        return CrosshairValueFormatter(value);
    }

    public void UpdateValues(double[,] newValues)
    {
        // Only the shape is checked, against the current label counts, which the constructor
        // ensured are non-zero.
        if(xArguments.Count != newValues.GetLength(1) || yArguments.Count != newValues.GetLength(0))
        {
            throw new ArgumentException();
        }
        this.values = newValues;
        this.ValueRange = CalculateRange();
        // Raised after ValueRange is updated, so handlers read the new range.
        this.valuesUpdated?.Invoke(this, EventArgs.Empty);
    }

    public void UpdateXArguments(IList<string> newArguments)
    {
        if(newArguments.Count != xArguments.Count)
        {
            throw new ArgumentException();
        }
        // The count must stay the same so the grid's width still matches.
        xArguments = newArguments;
        this.seriesDataUpdated?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(SeriesDataUpdateType.Reset));
    }

    public void UpdateYArguments(IList<string> newArguments)
    {
        if (newArguments.Count != yArguments.Count)
        {
            throw new ArgumentException();
        }
        yArguments = newArguments;
        this.seriesDataUpdated?.Invoke(this, new SeriesDataAdapterDataChangedEventArgs(SeriesDataUpdateType.Reset));
    }
}
