/*
 * Pads a heatmap axis range by half a cell on each side plus any side margins, whose default here
 * is zero.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public class HeatmapAxisRange : AxisRange
{
    protected override double ActualDefaultSideMargin { get { return 0; } }

    protected internal override IMinMaxValues UpdateBySettings(IMinMaxValues dataRange)
    {
        return new MinMaxValues(dataRange.Min - 0.5 - GetMinSideMargin(dataRange), dataRange.Max + 0.5 + GetMaxSideMargin(dataRange));
    }
}
