/*
 * A stacked-series interaction that differs only in building its point interactions as
 * full-stacked ones, passing the series and the truncation flag straight through.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    class FullStackedSeriesInteraction : StackedSeriesInteraction {     
        public FullStackedSeriesInteraction(SeriesViewBase view) : base(view) { }

        protected override SortedStackedPointInteractions CreatePointInteractions(IList<Series> series, bool truncateNegativeValues) {
            return new SortedFullStackedPointInteractions(series, truncateNegativeValues);
        }
    }
}
