/*
 * Event data for adapter changes: the kind of update plus the indices of the affected items.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts {
    public class SeriesDataAdapterDataChangedEventArgs : EventArgs {
        public SeriesDataUpdateType UpdateType { get; }
        public List<int> ChangedItemsIndices { get; } = new();
        public SeriesDataAdapterDataChangedEventArgs(SeriesDataUpdateType updateType, IList<int> changedItemsIndices = null) {
            UpdateType = updateType;
            // The indices are copied into this object's own list; a null argument leaves the list
            // empty rather than null.
            if(changedItemsIndices != null)
                ChangedItemsIndices.AddRange(changedItemsIndices);
        }
    }
}
