/*
 * Line painter that joins the points in user order, drawn as unsorted lines.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;


public class ScatterLinePainter : LinePainter
{
    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        return RenderData.CreateUserXY(data);
    }
}
