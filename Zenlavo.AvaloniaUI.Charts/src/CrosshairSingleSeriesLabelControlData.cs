/*
 * View-model that holds one CrosshairSeriesLabelItem for a single series label. The constructor
 * builds the item from the label, member types, single-value flag and options. UpdateData hands
 * the same arguments to the existing item instead of replacing it, so this class raises no
 * SeriesItem change for updates.
 */
using Zenlavo.AvaloniaUI.Charts.Native;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Charts {
    public class CrosshairSingleSeriesLabelControlData : ViewModelBase {
        CrosshairSeriesLabelItem seriesItem;
        internal CrosshairSingleSeriesLabelControlData(CrosshairSeriesLabel seriesLabel, IEnumerable<SeriesDataMemberType> types, bool isSingleValueMode, ICrosshairOptions options) {
            SeriesItem = new CrosshairSeriesLabelItem(seriesLabel, types, isSingleValueMode, options);
        }
        internal void UpdateData(CrosshairSeriesLabel seriesLabel, IEnumerable<SeriesDataMemberType> types, bool isSingleValueMode, ICrosshairOptions options) {
            SeriesItem.UpdateData(seriesLabel, types, isSingleValueMode, options);
        }

        [ExcludeFromCodeCoverage]
        public CrosshairSeriesLabelItem SeriesItem {
            get { return seriesItem; }
            [MemberNotNull(nameof(seriesItem))]
            set {
                // Assigns and notifies only when the reference differs, so setting the same item
                // raises no PropertyChanged.
                if(seriesItem != value) {
                    seriesItem = value;
                    OnPropertyChanged(nameof(SeriesItem));
                }
            }
        }
    }
}
