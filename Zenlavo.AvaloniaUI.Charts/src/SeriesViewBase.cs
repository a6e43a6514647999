/*
 * Abstract contract for every series view: the data members its points need, a key for its
 * interaction, and factory methods for its interaction and painter objects.
 */
using System.Collections.Generic;
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Charts;

public abstract class SeriesViewBase : ChartElementBase
{
    protected SeriesViewBase() { }

    protected internal abstract IReadOnlyList<SeriesDataMemberType> DataMembers { get; }

    protected internal abstract object GetSeriesInteractionKey();

    protected internal abstract SeriesInteraction CreateSeriesInteraction();

    protected internal abstract SeriesViewPainter CreatePainter();
}
