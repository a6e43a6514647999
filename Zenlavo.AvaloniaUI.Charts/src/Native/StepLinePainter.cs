/*
 * Turns the sorted points into step corners so that the inherited line drawing renders a
 * staircase.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts.Native;


public class StepLinePainter : LinePainter
{
    public override RenderData GetRenderData(SeriesInteraction interaction, Series series, RefinedDataContainer data) {
        var view = series.ActualView as CartesianStepLineSeriesView;

        var ii = interaction.GetSortedIntervals(data);
        var args = data.SortedData[SeriesDataMemberType.Argument];
        var vals = data.SortedData[SeriesDataMemberType.Value];

        List<double> sortedArgs = new();
        List<double> sortedVals = new();
        List<(int, int)> intvs = new();

        foreach (var ii2 in ii) {
            Int32 i1 = sortedArgs.Count;
            // Each point before the last adds itself and a corner. E.g. args [0,1,2] and vals
            // [5,7,9] give (0,5),(1,5),(1,7),(2,7),(2,9), or with InvertedStep
            // (0,5),(0,7),(1,7),(1,9),(2,9). The interval's last point is added after the loop.
            for (int i = ii2.Start; i < ii2.End; i++) {
                sortedArgs.Add(args[i]);
                sortedVals.Add(vals[i]);
                // A view that is not a CartesianStepLineSeriesView takes the non-inverted form.
                if (view?.InvertedStep == true) {
                    sortedArgs.Add(args[i]);
                    sortedVals.Add(vals[i + 1]);
                } else
                {
                    sortedArgs.Add(args[i + 1]);
                    sortedVals.Add(vals[i]);
                }
            }
            sortedArgs.Add(args[ii2.End]);
            sortedVals.Add(vals[ii2.End]);

            // The new intervals index the expanded lists.
            intvs.Add((i1, sortedArgs.Count - 1));
        }

        var values = new List<IList<Double>> { sortedVals };
        return new RenderData(sortedArgs, values, intvs, true);
    }
}
