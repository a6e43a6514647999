/*
 * Keeps a list of per-series crosshair label view models in step with the current crosshair
 * labels. The constructor fills the list once, and each later call to UpdateData updates existing
 * items by position, appends new ones and trims any surplus, so bound views keep the same item
 * objects where possible.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public class CrosshairAllSeriesLabelControlData {
        internal CrosshairAllSeriesLabelControlData(IReadOnlyList<CrosshairSeriesLabel> series, ICrosshairOptions options) {
            UpdateData(series, options);
        }
        public ObservableCollection<CrosshairSeriesLabelItem> SeriesItems { get; } = new ObservableCollection<CrosshairSeriesLabelItem>();

        internal void UpdateData(IReadOnlyList<CrosshairSeriesLabel> series, ICrosshairOptions options) {
            // This is true only when every label has exactly one value and no underlying data. An
            // empty label list also gives true, because All holds on an empty sequence.
            bool isSingleValue = series.All(label => label.Values.Count == 1 && string.IsNullOrWhiteSpace(label.UnderlyingData));
            int viewModelItemIndex = 0;
            List<CrosshairSeriesLabel> seriesLabelList = series.ToList();
            if(options.SeriesLabelItemSortMode == CrosshairSeriesLabelItemSortMode.ByValue) {
                // Sorts by each label's largest refined value, in descending order; labels whose
                // maxima are 3 and 7 end up in the order 7, 3.
                seriesLabelList.Sort((l, r) => r.Values.Max(pair => pair.Value.RefinedValue).CompareTo(l.Values.Max(pair => pair.Value.RefinedValue)));
            }
            foreach(CrosshairSeriesLabel serieLable in seriesLabelList) {
                // The argument is shown by the item's own argument properties, so only the other
                // data members become value rows.
                IEnumerable<SeriesDataMemberType> types = serieLable.Values.Keys.Where(key => key != SeriesDataMemberType.Argument);
                // Existing items are reused by position, and new ones are created only past the
                // current count.
                if(viewModelItemIndex < SeriesItems.Count) {
                    SeriesItems[viewModelItemIndex].UpdateData(serieLable, types, isSingleValue, options);
                }
                else {
                    SeriesItems.Add(new CrosshairSeriesLabelItem(serieLable, types, isSingleValue, options));
                }
                ++viewModelItemIndex;
            }
            // Trims from the end until the count matches the labels just written.
            while(SeriesItems.Count > viewModelItemIndex) {
                SeriesItems.RemoveAt(SeriesItems.Count - 1);
            }
        }
    }
}
