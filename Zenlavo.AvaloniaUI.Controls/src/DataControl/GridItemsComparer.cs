/*
 * Provides two concrete row comparers over source indexes. GridItemsComparer reads each value from
 * its item at comparison time, and for fields with a custom sort mode it lets the data control
 * supply the result. GridCachedValuesComparer reads every sort value once in its constructor and
 * then compares from that cache. It also fixes the text sort mode at construction time.
 */
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public class GridItemsComparer : GridItemsComparerBase {
        public GridItemsComparer(IDataControl dataGrid) : base(dataGrid) {
        }
        protected override int CompareCore(int index1, int index2, IDataFieldInfo dataFieldInfo, object value1, object value2) {
            // When the data control returns null, the comparison falls back to the base logic:
            // alphanumeric comparison or Comparer.Default.
            if(dataFieldInfo.ActualSortMode == SortMode.Custom) {
                int? customResult = CustomCompare(dataFieldInfo, index1, index2, value1, value2);
                if(customResult != null)
                    return customResult.Value;
            }
            return base.CompareCore(index1, index2, dataFieldInfo, value1, value2);
        }
        protected override object GetComparisonValue(int index, object item, IDataFieldInfo dataFieldInfo) {
            return GetValue(index, item, dataFieldInfo);
        }
        int? CustomCompare(IDataFieldInfo dataFieldInfo, int sourceIndex1, int sourceIndex2, object value1, object value2) {
            return DataGrid.CustomCompare(dataFieldInfo, sourceIndex1, sourceIndex2, value1, value2);
        }
        protected override TextSortMode ActualTextSortMode => DataGrid.TextSortMode;
    }
    public class GridCachedValuesComparer : GridItemsComparerBase {
        /// <summary>
        /// Holds one list per sort field, in SortInfos order, and each list is indexed by source
        /// index.
        /// </summary>
        List<List<object>> valuesCache;
        TextSortMode textSortMode;
        public GridCachedValuesComparer(IDataControl dataGrid, int totalCount, List<int> sourceIndexes)
            : base(dataGrid) {
            this.valuesCache = new List<List<object>>();
            foreach(IDataFieldInfo dataFieldInfo in SortInfos) {
                List<object> columnValues = new List<object>(totalCount);
                valuesCache.Add(columnValues);
                // Each list is first filled with totalCount nulls so that values can be written by
                // source index. Every source index must therefore be below totalCount. For
                // example, totalCount 5 and sourceIndexes [4, 1] give [null, v1, null, null, v4].
                for(int i = 0; i < totalCount; i++) {
                    columnValues.Add(null);
                }
                for(int i = 0; i < sourceIndexes.Count; i++) {
                    int sourceIndex = sourceIndexes[i];
                    object item = DataController.GetItemBySourceIndex(sourceIndex);
                    columnValues[sourceIndex] = GetValue(sourceIndex, item, dataFieldInfo);
                }
            }
            // Captured once, so later changes to the control's text sort mode do not affect this
            // comparer.
            this.textSortMode = DataGrid.TextSortMode;
        }
        protected override object GetComparisonValue(int index, object item, IDataFieldInfo dataFieldInfo) {
            // Looks up the cache by the field's SortIndex, so that value must match the field's
            // position in SortInfos when the cache was built.
            return valuesCache[dataFieldInfo.SortIndex][index];
        }
        protected override TextSortMode ActualTextSortMode => textSortMode;
    }
}
