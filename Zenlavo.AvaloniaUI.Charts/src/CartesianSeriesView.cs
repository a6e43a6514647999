/*
 * Base for Cartesian views whose points carry an argument and one value.
 */
using System.Collections.Generic;
using Avalonia.Media;	
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public abstract class CartesianSeriesView : CrosshairSeriesViewBase {
        /// <summary>
        /// One shared array for all instances; two-value views override DataMembers.
        /// </summary>
        private static readonly IReadOnlyList<SeriesDataMemberType> dataMembers = new[] { SeriesDataMemberType.Argument, SeriesDataMemberType.Value };

        /// <inheritdoc/>
        protected internal override IReadOnlyList<SeriesDataMemberType> DataMembers => dataMembers;
    }
}
