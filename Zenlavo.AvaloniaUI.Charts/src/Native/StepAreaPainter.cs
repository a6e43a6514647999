/*
 * Step line with a filled area: the step points get an appended zero list, the back pass fills the
 * strip for a CartesianStepAreaSeriesView, and the inherited passes draw the step line.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class StepAreaPainter : StepLinePainter
{
    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        var array = base.GetRenderData(interaction, series, data);
        return AddZeroValues(array);
    }


    protected override void RenderBack(IChartRenderer renderer, SeriesInteraction interaction, Series series, RenderData data) {
        var view2 = series.ActualView as CartesianStepAreaSeriesView;
        if (view2 is not null)
            renderer.FillSortedStrip(data, ColorUtils.WithTransparency(view2.Color, view2.Transparency));
        base.RenderBack(renderer, interaction, series, data);
    }
}
