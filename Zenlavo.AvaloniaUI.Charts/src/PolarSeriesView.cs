/*
 * Abstract base for polar series views that declares the data each point needs: an argument and
 * one value. The list is held in one static array shared by all instances, and subclasses may
 * override it.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class PolarSeriesView : CrosshairSeriesViewBase
    {
        static readonly IReadOnlyList<SeriesDataMemberType> dataMembers =
            new[] { SeriesDataMemberType.Argument, SeriesDataMemberType.Value };

        protected PolarSeriesView() { }

        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers => dataMembers;
    }
}
