/*
 * Builds the text elements drawn for one axis: the title, a label for each visible major grid
 * value and a title for each constant line. Update recomputes the grid for the current position
 * and length, stores it in the axis data, and returns whether any element changed. Labels are
 * rebuilt only when the major values differ from the previous call. A color change on the axis
 * clears the cache so that the next Update rebuilds everything.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native;

public sealed class AxisLayout
{
    readonly Axis axis;

    public Axis Axis { get { return axis; } }
    public AxisData AxisData { get { return Axis.Data; } }

    public LabelItem Title { get { return title; } }

    /// <summary>
    /// Maps each tick label to the internal value it belongs to.
    /// </summary>
    public Dictionary<LabelItem, double> Labels { get { return labels; } }

    public Dictionary<ConstantLine, LabelItem> ConstantLineTitles { get { return constantLineTitles; } }

    public ChartElementPosition Position { get { return position; } }

    readonly Dictionary<LabelItem, double> labels = [];
    readonly Dictionary<ConstantLine, LabelItem> constantLineTitles = [];

    ChartElementPosition position;
    LabelItem title;
    /// <summary>
    /// Major values from the last rebuild; null forces the next Update to rebuild labels and grid
    /// data.
    /// </summary>
    List<double> lastMajorValues;

    public AxisLayout(Axis axis)
    {
        this.axis = axis;
        axis.PropertyChanged += AxisOnPropertyChanged;
    }

    /// <summary>
    /// Creates the title once until Clear resets it. It is rotated -90 on the left and 90 on the
    /// right unless it is placed with the labels, and it is horizontal otherwise. Returns true only
    /// when a title was created.
    /// </summary>
    bool UpdateTitle()
    {
        if (axis is INamedAxis namedAxis && namedAxis.ShowTitle && title == null)
        {
            if (Position == ChartElementPosition.Left && namedAxis.TitlePosition != AxisTitlePosition.WithLabels)
            {
                title = new RotatedLabelItem(namedAxis.Title, axis.Color) { Angle = -90 };
            }
            else if (Position == ChartElementPosition.Right && namedAxis.TitlePosition != AxisTitlePosition.WithLabels)
            {
                title = new RotatedLabelItem(namedAxis.Title, axis.Color) { Angle = 90 };
            }
            else
            {
                title = new HorizontalLabelItem(namedAxis.Title, axis.Color);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drops titles whose line was removed or hidden or whose text or color changed, then adds
    /// titles for shown lines with non-empty text. Returns true if any entry was removed or added.
    /// </summary>
    bool UpdateConstantLineTitles()
    {
        var toRemove = new List<ConstantLine>();
        foreach (var item in constantLineTitles)
        {
            if (!Axis.ConstantLines.Contains(item.Key) || !item.Key.ShowTitle || item.Key.Title != item.Value.Text || item.Key.Color != item.Value.Color)
            {
                toRemove.Add(item.Key);
            }
        }
        foreach (var key in toRemove)
        {
            constantLineTitles.Remove(key);
        }
        var result = toRemove.Count > 0;
        foreach (var line in Axis.ConstantLines)
        {
            if (!constantLineTitles.ContainsKey(line) && line.ShowTitle && !string.IsNullOrEmpty(line.Title))
            {
                constantLineTitles.Add(line, new RotatedLabelItem(line.Title, line.Color));
                result = true;
            }
        }
        return result;
    }

    private void AxisOnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
    {
        // Clearing makes the next Update rebuild labels and title in the new color.
        if (e.Property == Axis.ColorProperty)
        {
            Clear();
        }
    }

    public void Clear()
    {
        lastMajorValues = null;
        title = null;
    }

    public bool Update(ChartElementPosition axisPosition, double axisLength, double dpiScale)
    {
        position = axisPosition;
        var options = Axis.ActualScaleOptions;
        // The grid factor is scaled by dpiScale, so spacing follows physical pixels.
        var factor = Axis.GetGridFactor(Position) * dpiScale;
        var gridAlignment = options.GetGridAlignment(factor, AxisData.RefinedVisualRange, axisLength);
        var majorValues = gridAlignment.GetMajorValues(options, AxisData.InternalVisualRange);
        if (lastMajorValues == null || (!majorValues.SequenceEqual(lastMajorValues)))
        {
            var minorValues = gridAlignment.GetMinorValues(options, majorValues, Axis.MinorCount);
            var crosshairAlignment = options.GetCrosshairGridAlignment(factor, AxisData.RefinedVisualRange, axisLength);
            AxisData.GridData.Update(majorValues, minorValues, gridAlignment, crosshairAlignment);

            labels.Clear();
            if (Axis.ShowLabels)
            {
                var color = Axis.Color;
                foreach (var value in majorValues)
                {
                    // Major values can extend beyond the visible range, so only those inside it
                    // get labels.
                    if (AxisData.InternalVisualRange.Contains(value))
                    {
                        labels.Add(new HorizontalLabelItem(AxisData.GetLabelText(options.InternalToRefined(value), gridAlignment), color), value);
                    }
                }
            }
            UpdateConstantLineTitles();
            UpdateTitle();

            lastMajorValues = majorValues;
            return true;
        }
        // When the grid is unchanged, only the title and constant-line titles are refreshed.
        var r1 = UpdateTitle();
        var r2 = UpdateConstantLineTitles();
        return r1 || r2;
    }

    /// <summary>
    /// Yields the title first, then tick labels, then constant-line titles.
    /// </summary>
    public IEnumerable<IDrawingAreaElement> GetElements()
    {
        if (title != null)
        {
            yield return title;
        }
        foreach (var item in labels.Keys)
        {
            yield return item;
        }
        foreach (var item in constantLineTitles.Values)
        {
            yield return item;
        }
    }
}
