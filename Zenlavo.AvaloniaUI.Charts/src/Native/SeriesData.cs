/*
 * Owns the refined data container of one series: LoadData picks a sorted or unsorted container
 * from the adapter's IsDataSorted flag, then clears, initializes and fills it.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public sealed class SeriesData {
        public RefinedDataContainer RefinedData { get; private set; }

        /// <summary>
        /// A container is kept only while the series, its adapter, its view and a non-empty
        /// DataMembers list all exist; otherwise RefinedData becomes null. An existing container is
        /// reused even if sortedness changed.
        /// </summary>
        void EnsureRefinedData(Series series) {
            if((series != null) && (series.DataAdapter != null)) {
                var view = series.ActualView;
                if(view is not null) {
                    var viewDataMembers = view.DataMembers;
                    if(viewDataMembers is not null && viewDataMembers.Count > 0) {
                        RefinedDataContainer dataContainer;
                        if(RefinedData == null) {
                            dataContainer = !series.DataAdapter.IsDataSorted ? new NotSortedRefinedDataContainer() : new SortedRefinedDataContainer();
                            RefinedData = dataContainer;
                        }
                        return;
                    }
                }
            }
            RefinedData = null;
        }
        public void LoadData(Dictionary<AxisType, ScaleTypeMap> scaleTypeMaps, Series series) {
            EnsureRefinedData(series);
            if(RefinedData != null) {
                RefinedData.Clear();
                RefinedData.Initialize(series.DataAdapter, series.ActualView.DataMembers, scaleTypeMaps);
                RefinedData.Load();
            }
        }
    }
}
