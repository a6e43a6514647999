/*
 * Full stacked area view: it inherits painting and properties from the stacked area view and
 * changes only its interaction key and its interaction, which becomes a
 * FullStackedSeriesInteraction built around this view.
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
    public class CartesianFullStackedAreaSeriesView : CartesianStackedAreaSeriesView
    {
        protected internal override object GetSeriesInteractionKey()
        {
            return "CartesianFullStackedAreaSeriesView";
        }

        protected internal override SeriesInteraction CreateSeriesInteraction()
        {
            return new FullStackedSeriesInteraction(this);
        }
    }
}
