/*
 * Tracks an axis's whole range and visible range in internal scale units, keeps a refined copy of
 * the visible range, and writes both back to the axis range's native-valued Actual properties
 * through ScaleTypeMap. Input arrives through UpdateByDataRange when data changes, through
 * UpdateByUserRange when range properties change, and through EnsureRange while no valid data has
 * arrived. Zoom, ZoomRelative, Scroll and ResetZoom move only the visible range. Changes to the
 * whole range are followed by ValidateInternalVisualRange, which refits the visible range to it.
 * Most conversions from native values are skipped while ScaleTypeMap is null.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public class AxisData
{
    /// <summary>
    /// Zoom step per unit of delta: a delta of 1 keeps 1/1.25 = 80% of the visible length, and a
    /// delta of -1 grows it to 125%.
    /// </summary>
    const double ZoomFactor = 0.25;

    readonly Axis axis;

    AxisRangeBase Range { get { return axis.ActualRange; } }
    ScaleOptions ScaleOptions { get { return axis.ActualScaleOptions; } }

    public AxisGridData GridData { get { return gridData; } }

    public IMinMaxValues InternalWholeRange { get { return internalWholeRange; } }
    public IMinMaxValues RefinedVisualRange { get { return refinedVisualRange; } }
    public IMinMaxValues InternalVisualRange { get { return internalVisualRange; } }

    /// <summary>
    /// Set while this class writes the axis's Actual range properties, so that UpdateByUserRange
    /// returns early instead of treating these writes as user input.
    /// </summary>
    bool suppressUpdates;
    /// <summary>
    /// Axis settings applied to MinMaxValues.DefaultRange; ValidateInternalVisualRange compares
    /// against it to tell whether the visible range has ever been set.
    /// </summary>
    IMinMaxValues defaultRange;
    /// <summary>
    /// Last valid data range in refined units; stays null until UpdateByDataRange accepts a range,
    /// and EnsureRange builds a range only while it is null.
    /// </summary>
    IMinMaxValues dataRange;
    IMinMaxValues refinedVisualRange;

    IMinMaxValues internalWholeRange;
    IMinMaxValues internalVisualRange;

    public ScaleTypeMap ScaleTypeMap { get; set; }

    readonly AxisGridData gridData = new AxisGridData();

    public AxisData(Axis axis)
    {
        this.axis = axis;
        defaultRange = Range.UpdateBySettings(MinMaxValues.DefaultRange);
        refinedVisualRange = defaultRange;
        internalVisualRange = defaultRange;
        internalWholeRange = defaultRange;
    }

    /// <summary>
    /// Updates the internal and refined visible ranges together and pushes native values to
    /// ActualVisualMin and ActualVisualMax; an equal range does nothing, so repeated calls do not
    /// rewrite the properties.
    /// </summary>
    void UpdateInternalVisualRange(IMinMaxValues newRange)
    {
        if (!InternalVisualRange.Equals(newRange))
        {
            internalVisualRange = newRange;
            refinedVisualRange = ScaleOptions.InternalToRefined(newRange);
            suppressUpdates = true;
            Range.ActualVisualMin = ScaleTypeMap?.GetNativeValue(refinedVisualRange.Min);
            Range.ActualVisualMax = ScaleTypeMap?.GetNativeValue(refinedVisualRange.Max);
            suppressUpdates = false;
        }
    }

    /// <summary>
    /// Refits the visible range after the whole range changed; oldWholeRange is the whole range
    /// before that change. If the visible range is still the default, any ActualVisualMin or
    /// ActualVisualMax the user set is adopted first, with a missing side keeping its current
    /// value.
    /// </summary>
    void ValidateInternalVisualRange(IMinMaxValues oldWholeRange)
    {
        if (ScaleTypeMap != null && defaultRange.Equals(InternalVisualRange))
        {
            double? min = ScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualVisualMin);
            double? max = ScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualVisualMax);
            if (min != null || max != null)
            {
                var min1 = ScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualVisualMin) ?? InternalVisualRange.Min;
                var max1 = ScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualVisualMax) ?? InternalVisualRange.Max;
                UpdateInternalVisualRange(new MinMaxValues(min1, max1));
            }
        }

        // Captured after the step above. A synchronized axis, or a visible range that showed the
        // entire old whole range, follows the new whole range.
        var newVisualRange = InternalVisualRange;
        if (Range.ActualSynchronizeVisualRange || oldWholeRange.Equals(newVisualRange))
        {
            UpdateInternalVisualRange(new MinMaxValues(InternalWholeRange.Min, InternalWholeRange.Max));
        }
        else if (!InternalWholeRange.Contains(InternalVisualRange))
        {
            // A visible range sticking out is shifted up to meet the whole minimum, then shifted
            // down and trimmed at the whole maximum. With whole [0,100], visual [-20,30] becomes
            // [0,50] and visual [80,130] becomes [50,100].
            var min = InternalVisualRange.Min;
            var max = InternalVisualRange.Max;

            if (!InternalWholeRange.Contains(min))
            {
                var delta = InternalWholeRange.Min - min;
                min += delta;
                max += delta;
            }

            if (!InternalWholeRange.Contains(max))
            {
                var delta = max - InternalWholeRange.Max;
                min = Math.Max(InternalWholeRange.Min, min - delta);
                max -= delta;
            }

            UpdateInternalVisualRange(new MinMaxValues(min, max));
        }
        else if (Range.ActualStickToEnd && newVisualRange.Max.IsSame(oldWholeRange.Max))
        {
            // Stick-to-end: a visible range that ended at the old whole maximum moves by as much
            // as the maximum grew, so old whole [0,100], visual [60,100] and new whole [0,120]
            // give [80,120].
            var delta = InternalWholeRange.Max - InternalVisualRange.Max;
            UpdateInternalVisualRange(new MinMaxValues(InternalVisualRange.Min + delta, InternalVisualRange.Max + delta));
        }
    }

    /// <summary>
    /// Applies the range only if it is valid, differs from the current one and does not magnify
    /// past ActualMaxZoomFactor; whole length 1000 and new length 10 give 100, which must not
    /// exceed that limit. Returns whether the visible range changed.
    /// </summary>
    bool SetZoomRange(IMinMaxValues newRange)
    {
        if (newRange.IsValid() && !newRange.Equals(InternalVisualRange) && InternalWholeRange.Length() / newRange.Length() <= axis.ActualMaxZoomFactor)
        {
            UpdateInternalVisualRange(newRange);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Converts a refined value to native and formats it; without a ScaleTypeMap or a native value
    /// the result is an empty string. A DefaultAxisLabelFormatter gets the grid alignment only when
    /// one is passed and otherwise keeps the one it last received.
    /// </summary>
    string GetFormattedText(double refinedValue, IAxisLabelFormatter formatter, IGridAlignment gridAlignment)
    {
        var value = ScaleTypeMap?.GetNativeValue(refinedValue);
        if (value == null)
        {
            return string.Empty;
        }

        if (formatter is DefaultAxisLabelFormatter f && gridAlignment != null)
        {
            f.GridAlignment = gridAlignment;
        }
        return formatter.Format(value);
    }

    /// <summary>
    /// A range that IsZero reports is widened with Wide(0.5) first, so a single data value still
    /// gives a usable range. A valid range is stored and converted to internal units with the axis
    /// settings. It then either becomes the whole range, with the native whole properties written
    /// back, or, when auto-correct is off, fills in only whichever of ActualWholeMin and
    /// ActualWholeMax the user left unset.
    /// </summary>
    public void UpdateByDataRange(IMinMaxValues newDataRange)
    {
        if (newDataRange.IsZero())
        {
            newDataRange = newDataRange.Wide(0.5);
        }
        if (newDataRange.IsValid())
        {
            // Whole range before this update, which ValidateInternalVisualRange needs for its
            // synchronize and stick-to-end checks.
            var oldWholeRage = internalWholeRange;
            dataRange = newDataRange;
            var dataRangeInternal = Range.UpdateBySettings(ScaleOptions.RefinedToInternal(dataRange));
            if (Range.ActualAutoCorrectWholeRange)
            {
                internalWholeRange = dataRangeInternal;
                var wholeRefined = ScaleOptions.InternalToRefined(dataRangeInternal);
                suppressUpdates = true;
                Range.ActualWholeMin = ScaleTypeMap?.GetNativeValue(wholeRefined.Min);
                Range.ActualWholeMax = ScaleTypeMap?.GetNativeValue(wholeRefined.Max);
                suppressUpdates = false;
            }
            else if (ScaleTypeMap != null)
            {
                var min = ScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualWholeMin) ?? dataRangeInternal.Min;
                var max = ScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualWholeMax) ?? dataRangeInternal.Max;
                // Min and Max reorder the two ends, so user bounds given the wrong way round still
                // form an ascending range.
                internalWholeRange = Range.UpdateBySettings(new MinMaxValues(Math.Min(min, max), Math.Max(min, max)));
            }
            ValidateInternalVisualRange(oldWholeRage);
        }
        // Until a valid data range has arrived, a range is built from the whole-range properties
        // or the map's default instead.
        if (dataRange == null)
        {
            EnsureRange();
        }
    }

    /// <summary>
    /// Reacts to a changed axis range property. Margin and zero-level changes replay the stored
    /// data range. A changed whole or visual bound is converted to internal units and applied only
    /// if min stays below max. A null new value resets the bound: whole bounds go back to the data
    /// range, visual bounds to the whole range.
    /// </summary>
    public void UpdateByUserRange(AvaloniaPropertyChangedEventArgs args)
    {
        if (suppressUpdates || ScaleTypeMap == null)
        {
            return;
        }

        string propertyName = args.Property.Name;
        if (dataRange != null && (propertyName == "MinSideMargin" || propertyName == "MaxSideMargin" || propertyName == "AlwaysShowZeroLevel"))
        {
            UpdateByDataRange(dataRange);
        }
        else
        {
            var scaleOptions = axis.ActualScaleOptions;
            switch (propertyName)
            {
                case "WholeMin":
                    {
                        // With neither a new value nor data, value is null and the change is
                        // ignored.
                        var value = args.NewValue != null ? ScaleOptions.NativeToInternal(ScaleTypeMap, args.NewValue) : dataRange?.Min;
                        if (value != null && value < InternalWholeRange.Max)
                        {
                            var oldWholeRange = internalWholeRange;
                            internalWholeRange = new MinMaxValues(value.Value, InternalWholeRange.Max);
                            // The refined visible range is refreshed before validation, which may
                            // still move the visible range.
                            refinedVisualRange = scaleOptions.InternalToRefined(InternalVisualRange);
                            ValidateInternalVisualRange(oldWholeRange);
                        }
                        break;
                    }
                case "WholeMax":
                    {
                        var value = args.NewValue != null ? ScaleOptions.NativeToInternal(ScaleTypeMap, args.NewValue) : dataRange?.Max;
                        if (value != null && value > InternalWholeRange.Min)
                        {
                            var oldWholeRange = internalWholeRange;
                            internalWholeRange = new MinMaxValues(InternalWholeRange.Min, value.Value);
                            refinedVisualRange = new MinMaxValues(RefinedVisualRange.Min, scaleOptions.InternalToRefined(value.Value));
                            ValidateInternalVisualRange(oldWholeRange);
                        }
                        break;
                    }
                case "VisualMin":
                    {
                        // Visual bounds are clamped into the whole range. This path updates only
                        // the internal and refined fields; it neither writes the Actual properties
                        // back nor calls ValidateInternalVisualRange.
                        var value = args.NewValue != null ? ScaleOptions.NativeToInternal(ScaleTypeMap, args.NewValue) : InternalWholeRange.Min;
                        if (value != null && value < InternalVisualRange.Max)
                        {
                            if (value < InternalWholeRange.Min)
                            {
                                value = InternalWholeRange.Min;
                            }
                            internalVisualRange = new MinMaxValues(value.Value, InternalVisualRange.Max);
                            refinedVisualRange = new MinMaxValues(scaleOptions.InternalToRefined(value.Value), RefinedVisualRange.Max);
                        }
                        break;
                    }
                case "VisualMax":
                    {
                        var value = args.NewValue != null ? ScaleOptions.NativeToInternal(ScaleTypeMap, args.NewValue) : InternalWholeRange.Max;
                        if (value != null && value > InternalVisualRange.Min)
                        {
                            if (value > InternalWholeRange.Max)
                            {
                                value = InternalWholeRange.Max;
                            }
                            internalVisualRange = new MinMaxValues(InternalVisualRange.Min, value.Value);
                            refinedVisualRange = new MinMaxValues(RefinedVisualRange.Min, scaleOptions.InternalToRefined(value.Value));
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Builds a whole range while no data has arrived, from ActualWholeMin and ActualWholeMax in
    /// internal units. A missing end is placed one internal unit from the other, so WholeMin 5
    /// alone gives [5,6]; with both missing, the map's default internal range is used. Settings are
    /// then applied, native values written back and the visible range refitted.
    /// </summary>
    public void EnsureRange()
    {
        if (ScaleTypeMap != null && dataRange == null)
        {
            double? min, max;
            min = axis.ActualScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualWholeMin);
            max = axis.ActualScaleOptions.NativeToInternal(ScaleTypeMap, Range.ActualWholeMax);
            if (min == null || max == null)
            {
                if (min != null)
                {
                    max = min + 1;
                }
                else if (max != null)
                {
                    min = max - 1;
                }
                else
                {
                    var rangeInternal = ScaleTypeMap.GetDefaultInternalRange(axis.ActualScaleOptions);
                    min = rangeInternal.Min;
                    max = rangeInternal.Max;
                }
            }
            var oldWholeRange = internalWholeRange;
            internalWholeRange = Range.UpdateBySettings(new MinMaxValues(min.Value, max.Value));
            var wholeRefined = ScaleOptions.InternalToRefined(internalWholeRange);
            suppressUpdates = true;
            Range.ActualWholeMin = ScaleTypeMap.GetNativeValue(wholeRefined.Min);
            Range.ActualWholeMax = ScaleTypeMap.GetNativeValue(wholeRefined.Max);
            suppressUpdates = false;
            ValidateInternalVisualRange(oldWholeRange);
        }
    }

    /// <summary>
    /// Positive delta narrows and negative delta widens the visible range. offsetFactor, clamped to
    /// 0..1, sets the fixed point: 0 keeps Min and 1 keeps Max. newLength is the amount removed, so
    /// length 100 and delta 1 give zoomFactor 0.8 and newLength 20, and with offset 0.5 both ends
    /// move in by 10. The result is clamped to the whole range before SetZoomRange checks it.
    /// </summary>
    public bool Zoom(double delta, double offsetFactor /* 0 - 1 */)
    {
        if (axis.EnableZooming && delta != 0)
        {
            var length = InternalVisualRange.Length();

            var zoomFactor = delta > 0
                ? 1 / (delta * ZoomFactor + 1)
                : -(delta * ZoomFactor - 1);

            var deltaLength = length * zoomFactor;
            var newLength = length - deltaLength;

            offsetFactor = Math.Max(0, Math.Min(1, offsetFactor));

            var newMin = InternalVisualRange.Min + newLength * offsetFactor;
            var newMax = InternalVisualRange.Max - newLength * (1 - offsetFactor);
            var newRange = new MinMaxValues(newMin > InternalWholeRange.Min ? newMin : InternalWholeRange.Min, newMax < InternalWholeRange.Max ? newMax : InternalWholeRange.Max);
            return SetZoomRange(newRange);
        }
        return false;
    }

    /// <summary>
    /// Zooms to the span between two relative positions in the current visible range, each clamped
    /// to 0..1 and accepted in either order; visual [100,200] with 0.75 and 0.25 becomes [125,175].
    /// </summary>
    public bool ZoomRelative(double relativeValue1, double relativeValue2)
    {
        double GetInternalValue(double relativeValue)
        {
            return InternalVisualRange.Length() * Math.Min(1, Math.Max(0, relativeValue)) + InternalVisualRange.Min;
        }

        if (!axis.EnableZooming)
        {
            return false;
        }
        var d1 = GetInternalValue(relativeValue1);
        var d2 = GetInternalValue(relativeValue2);
        var newRange = new MinMaxValues(Math.Min(d1, d2), Math.Max(d1, d2));
        return SetZoomRange(newRange);
    }

    /// <summary>
    /// offset is a fraction of the visible length, and its sign is flipped on reversed axes.
    /// Overshooting either end snaps to that end and keeps the length: with whole [0,100] and
    /// visual [20,40], offset 0.5 gives [30,50] and offset 4 gives [80,100].
    /// </summary>
    public bool Scroll(double offset)
    {
        if (axis.EnableScrolling && offset != 0)
        {
            if (axis.ActualReverse)
            {
                offset = -offset;
            }
            var min = InternalVisualRange.Min + offset * InternalVisualRange.Length();
            var max = InternalVisualRange.Max + offset * InternalVisualRange.Length();
            MinMaxValues newRange;
            if (max > InternalWholeRange.Max)
            {
                newRange = new MinMaxValues(InternalWholeRange.Max - InternalVisualRange.Length(), InternalWholeRange.Max);
            }
            else if (min < InternalWholeRange.Min)
            {
                newRange = new MinMaxValues(InternalWholeRange.Min, InternalWholeRange.Min + InternalVisualRange.Length());
            }
            else
            {
                newRange = new MinMaxValues(min, max);
            }
            if (newRange.IsValid() && !newRange.Equals(InternalVisualRange))
            {
                UpdateInternalVisualRange(newRange);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the whole range again; returns false if it already does.
    /// </summary>
    public bool ResetZoom()
    {
        if (!InternalVisualRange.Equals(InternalWholeRange))
        {
            UpdateInternalVisualRange(InternalWholeRange);
            return true;
        }
        return false;
    }

    public string GetLabelText(double refinedValue, IGridAlignment gridAlignment = null)
    {
        return GetFormattedText(refinedValue, axis.ActualScaleOptions.ActualLabelFormatter, gridAlignment);
    }

    /// <summary>
    /// Formats with the crosshair formatter and the crosshair alignment last stored in the axis's
    /// GridData.
    /// </summary>
    public string GetCrosshairText(double refinedValue)
    {
        return GetFormattedText(refinedValue, axis.ActualScaleOptions.ActualCrosshairLabelFormatter, axis.Data.GridData.CrosshairAlignment);
    }
}
