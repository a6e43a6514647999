/*
 * Maps heatmap values to colors through a user-editable collection of color stops. Whenever items
 * are added, removed or edited, the stops are re-sorted by Value into a private list, and the
 * reciprocal of each gap between neighbouring stops is cached. GetColor binary-searches that
 * sorted list for the segment holding the value and blends the two end colors by the value's
 * position inside the segment. Values outside the stops are clamped to the first or last color.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public sealed class HeatmapRangeColorProvider : ObservableCollection<HeatmapRangeStop>, IHeatmapColorProvider {
        /// <summary>
        /// Same items as the collection, ordered by ascending Value; rebuilt in full by
        /// UpdateSortedStops.
        /// </summary>
        readonly List<HeatmapRangeStop> sortedRangeStops = new();
        /// <summary>
        /// lengths[i] is 1 divided by the gap between sorted stops i and i+1, so it always has one
        /// entry fewer than sortedRangeStops.
        /// </summary>
        readonly List<double> lengths = new();
        bool isNormalizedValues;

        /// <summary>
        /// Binary search on Value. On an exact hit it returns that index; otherwise it returns the
        /// index of the last stop below the value, or -1 when the value is below every stop.
        /// Example: with stops 0, 0.5 and 1 and a value of 0.7, left ends at 2, so the result is 1.
        /// </summary>
        static int Search(List<HeatmapRangeStop> sortedRangeStops, double value) {
            var left = 0;
            var right = sortedRangeStops.Count - 1;
            while(left <= right) {
                int index = left + ((right - left) >> 1);
                if(sortedRangeStops[index].Value == value) {
                    return index;
                }

                if (sortedRangeStops[index].Value < value) {
                    left = index + 1;
                } else {
                    right = index - 1;
                }
            }
            return left - 1;
        }

        public bool IsNormalizedValues {
            get => isNormalizedValues;
            set {
                if(isNormalizedValues != value) {
                    isNormalizedValues = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNormalizedValues)));
                }
            }
        }
        void UpdateSortedStops() {
            sortedRangeStops.Clear();
            foreach(var item in this) {
                // Inserting just after the search result keeps the list ordered as each stop
                // arrives, which makes this an insertion sort.
                var index = Search(sortedRangeStops, item.Value) + 1;
                sortedRangeStops.Insert(index, item);
            }
            lengths.Clear();
            for(int i = 0; i < sortedRangeStops.Count - 1; i++) {
                var v = sortedRangeStops[i + 1].Value - sortedRangeStops[i].Value;
                // Two stops with the same Value get 0 instead of a division by zero, so the blend
                // factor there is 0 and the start color is used.
                lengths.Add(v == 0 ? 0 : 1 / v);
            }
        }
        /// <summary>
        /// A change to a stop's Value or Color can reorder the stops or change the colors, so
        /// everything is rebuilt. The null property name tells listeners that all properties
        /// changed.
        /// </summary>
        void ItemOnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            UpdateSortedStops();
            OnPropertyChanged(new PropertyChangedEventArgs(null));
        }
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            // Handlers are detached from removed stops and attached to added ones, so only current
            // members trigger rebuilds.
            if(e.OldItems is not null)
                foreach(var item in e.OldItems)
                    ((HeatmapRangeStop)item).PropertyChanged -= ItemOnPropertyChanged;
            if(e.NewItems is not null)
                foreach(var item in e.NewItems)
                    ((HeatmapRangeStop)item).PropertyChanged += ItemOnPropertyChanged;
            // The rebuild runs before the base raises CollectionChanged, so listeners already see
            // the new order.
            UpdateSortedStops();
            base.OnCollectionChanged(e);
        }

        public Color GetColor(double value, IMinMaxValues range) {
            if(double.IsFinite(value) && sortedRangeStops.Count > 0) {
                // With IsNormalizedValues set, stop Values are read in the range's normalized
                // scale rather than in raw data units.
                if(IsNormalizedValues)
                    value = range.NormalizeValue(value);
                var index = Search(sortedRangeStops, value);
                if(index < 0)
                    return sortedRangeStops[0].Color;
                // An index of Count-1 means the value is at or beyond the last stop, so it has no
                // segment to the right.
                if(index > sortedRangeStops.Count - 2)
                    return sortedRangeStops[^1].Color;
                var start = sortedRangeStops[index];
                var end = sortedRangeStops[index + 1];
                // The blend factor is the offset into the segment multiplied by the cached
                // reciprocal. Example: with stops at 0 and 0.5 and a value of 0.2, the factor is
                // 0.2 * 2 = 0.4.
                return ColorUtils.MixColors(start.ColorVec, end.ColorVec, (value - start.Value) * (lengths[index]));
            }

            // A non-finite value, or a collection with no stops, gives a transparent color.
            return Color.FromArgb(0, 0, 0, 0);
        }
    }
}
