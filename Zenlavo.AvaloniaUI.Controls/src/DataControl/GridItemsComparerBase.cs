/*
 * Orders rows, given by source index, for sorting. Each comparison fetches both items and walks
 * the sort fields in order. It returns the first nonzero field result, negated when that field is
 * descending. Subclasses decide where field values come from and which text sort mode applies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract class GridItemsComparerBase : IComparer<int> {
        public GridItemsComparerBase(IDataControl dataGrid) {
            this.DataGrid = dataGrid;
        }
        protected IDataControl DataGrid { get; }
        protected SortInfoCollection SortInfos { get => DataGrid.SortInfos; }
        protected DataController DataController { get => DataGrid.DataController; }
        protected abstract TextSortMode ActualTextSortMode { get; }
        public int Compare(int index1, int index2) {
            object item1 = DataController.GetItemBySourceIndex(index1);
            object item2 = DataController.GetItemBySourceIndex(index2);
            int compareResult = 0;
            for(int i = 0; i < SortInfos.Count; i++) {
                IDataFieldInfo dataFieldInfo = SortInfos[i];
                // Null entries in the sort list are skipped.
                if(dataFieldInfo == null) continue;
                object value1 = GetComparisonValue(index1, item1, dataFieldInfo);
                object value2 = GetComparisonValue(index2, item2, dataFieldInfo);
                compareResult = CompareCore(index1, index2, dataFieldInfo, value1, value2);
                if(compareResult != 0) {
                    if(dataFieldInfo.SortDirection == ListSortDirection.Descending)
                        compareResult = -compareResult;
                    return compareResult;
                }
            }
            // When every field ties, source index order decides, so no two distinct rows compare
            // equal. For example, comparing 3 with 7 gives -1, which becomes 1 when the last sort
            // field is descending.
            if(compareResult == 0) {
                compareResult = index1.CompareTo(index2);
                if(SortInfos.Count > 0 && SortInfos[SortInfos.Count - 1]?.SortDirection == ListSortDirection.Descending)
                    compareResult = -compareResult;
            }
            return compareResult;
        }
        protected virtual int CompareCore(int index1, int index2, IDataFieldInfo dataFieldInfo, object value1, object value2) {
            // Strings use alphanumeric comparison only in Alphanumeric mode. All other values go
            // through Comparer.Default, which needs comparable values of the same type and treats
            // null as smaller than any value.
            if(dataFieldInfo.DataType == typeof(string) && ActualTextSortMode == TextSortMode.Alphanumeric)
                return AlphanumericComparer.Default.Compare((string)value1, (string)value2);
            return Comparer.Default.Compare(value1, value2);
        }

        protected abstract object GetComparisonValue(int index, object item, IDataFieldInfo dataFieldInfo);
        protected object GetValue(int index, object item, IDataFieldInfo dataFieldInfo) {
            // Fields sorted by display text compare the control's formatted text. Other fields
            // compare the raw cell value, with DBNull turned into null so it sorts like a missing
            // value.
            if(dataFieldInfo.ActualSortMode == SortMode.DisplayText) {
                return DataGrid.GetCellDisplayText(index, item, dataFieldInfo);
            }
            object value = DataGrid.GetCellValue(item, dataFieldInfo);
            if(value is DBNull)
                return null;
            return value;
        }
    }
}
