/*
 * Abstract base for every Smith series view. It declares that each series supplies exactly two
 * data members, Argument and Value, through one static array that all instances share.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class SmithSeriesView : CrosshairSeriesViewBase
    {
        static readonly IReadOnlyList<SeriesDataMemberType> dataMembers = new[] { SeriesDataMemberType.Argument, SeriesDataMemberType.Value };

        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers => dataMembers;

        protected SmithSeriesView()
        {
        }
    }
}
