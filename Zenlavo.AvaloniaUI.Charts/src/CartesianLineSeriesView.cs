/*
 * Line series view over sorted data: it inherits from the sorted line view and supplies its own
 * fixed interaction key and a SortedLinePainter for drawing.
 */
using Avalonia;
using Avalonia.Metadata;
using Avalonia.Collections;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class CartesianLineSeriesView : CartesianSortedLineSeriesView
    {
        protected internal override object GetSeriesInteractionKey()
        {
            return "CartesianLineSeriesView";
        }


        protected internal override SeriesViewPainter CreatePainter()
        {
            return new SortedLinePainter();
        }
    }
}
