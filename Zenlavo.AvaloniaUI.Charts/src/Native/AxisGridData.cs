/*
 * Holds the latest major and minor grid values in internal units together with the grid and
 * crosshair alignments; Update replaces all four at once.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;

public class AxisGridData
{
    public List<double> MajorValues { get; private set; } = [];
    public List<double> MinorValues { get; private set; } = [];

    public IGridAlignment Alignment { get; private set; }

    public IGridAlignment CrosshairAlignment { get; private set; }

    public void Update(List<double> majorValues, List<double> minorValues, IGridAlignment alignment, IGridAlignment crosshairAlignment)
    {
        Alignment = alignment;
        CrosshairAlignment = crosshairAlignment;
        MajorValues = majorValues;
        MinorValues = minorValues;
    }
};
