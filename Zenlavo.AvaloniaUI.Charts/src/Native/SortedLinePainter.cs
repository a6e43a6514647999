/*
 * Line painter that draws the series in sorted argument order with its sorted intervals.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;


public class SortedLinePainter : LinePainter
{
    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        return RenderData.CreateSortedXY(interaction, data);
    }
}
