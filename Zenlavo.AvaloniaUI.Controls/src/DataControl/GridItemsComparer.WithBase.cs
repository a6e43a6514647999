/*
 * Orders source row indexes by the grid's sort descriptors, acting as an IComparer<int> for
 * sorting. Compare walks SortInfos in order, gets each row's value through the abstract
 * GetComparisonValue and compares the pair with CompareCore. The first non-zero result wins and is
 * negated for a descending field. GridItemsComparer reads values from the data control on every
 * comparison and lets the grid supply custom results. GridCachedValuesComparer reads all sort
 * values once in its constructor. Rows that tie on every field fall back to source index order, so
 * the ordering is total and repeatable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract class GridItemsComparerBase : IComparer<int> {
        protected abstract TextSortMode ActualTextSortMode { get; }
        protected SortInfoCollection SortInfos => DataGrid.SortInfos;
        protected DataController DataController => DataGrid.DataController;
        protected IDataControl DataGrid { get; }

        public GridItemsComparerBase(IDataControl dataGrid) {
            DataGrid = dataGrid;
        }

        /// <summary>
        /// Null entries in SortInfos are skipped. Example: rows 3 and 7 that are equal in every
        /// field compare as -1, or as +1 when the last sort entry is descending.
        /// </summary>
        public int Compare(int index1, int index2) {
            object? item1 = DataController.GetItemBySourceIndex(index1);
            object? item2 = DataController.GetItemBySourceIndex(index2);
            int result = 0;
            for(int i = 0; i < SortInfos.Count; i++) {
                var sortInfo = SortInfos[i];
                if (sortInfo == null)
                    continue;
                var value1 = GetComparisonValue(index1, item1, sortInfo);
                var value2 = GetComparisonValue(index2, item2, sortInfo);
                result = CompareCore(index1, index2, sortInfo, value1, value2);
                if (result != 0) {
                    if (sortInfo.SortDirection == System.ComponentModel.ListSortDirection.Descending)
                        result = -result;
                    return result;
                }
            }
            // The tie-break follows the direction of the last sort entry only. If that entry is
            // null, the null-conditional yields no Descending match, so the order stays ascending.
            if (result == 0) {
                result = index1.CompareTo(index2);
                if (SortInfos.Count > 0 && SortInfos[SortInfos.Count - 1]?.SortDirection == System.ComponentModel.ListSortDirection.Descending)
                    result = -result;
            }
            return result;
        }
        /// <summary>
        /// String fields use AlphanumericComparer when the text sort mode asks for it. Everything
        /// else goes through Comparer.Default, which needs values that are IComparable or null and
        /// throws an ArgumentException otherwise.
        /// </summary>
        protected virtual int CompareCore(int index1, int index2, IDataFieldInfo dataFieldInfo, object? value1, object? value2) {
            if(dataFieldInfo.DataType == typeof(string) && ActualTextSortMode == TextSortMode.Alphanumeric) {
                return AlphanumericComparer.Default.Compare((string?)value1, (string?)value2);
            }
            return Comparer.Default.Compare(value1, value2);
        }
        /// <summary>
        /// In DisplayText sort mode the row's displayed text is compared instead of its value.
        /// DBNull is turned into null, so database nulls sort like ordinary nulls.
        /// </summary>
        protected object? GetValue(int index, object? item, IDataFieldInfo dataFieldInfo) {
            if(dataFieldInfo.ActualSortMode == SortMode.DisplayText)
                return DataGrid.GetCellDisplayText(index, item, dataFieldInfo);
            object? result = DataGrid.GetCellValue(item, dataFieldInfo);
            if(result is DBNull)
                return null;
            return result;
        }

        protected abstract object? GetComparisonValue(int index, object? item, IDataFieldInfo dataFieldInfo);
    }
    public class GridItemsComparer : GridItemsComparerBase {
        public GridItemsComparer(IDataControl dataGrid) : base(dataGrid) { }
        /// <summary>
        /// A null from the grid's CustomCompare means no custom result, and the default comparison
        /// runs. Any number it returns is used as is, and Compare still flips it for descending
        /// fields.
        /// </summary>
        protected override int CompareCore(int index1, int index2, IDataFieldInfo dataFieldInfo, object? value1, object? value2) {
            if(dataFieldInfo.ActualSortMode == SortMode.Custom) {
                int? customCompareResult = CustomCompare(dataFieldInfo, index1, index2, value1, value2);
                if(customCompareResult != null)
                    return customCompareResult.Value;
            }
            return base.CompareCore(index1, index2, dataFieldInfo, value1, value2);
        }
        protected override object GetComparisonValue(int index, object? item, IDataFieldInfo dataFieldInfo)
            => GetValue(index, item, dataFieldInfo)!;

        int? CustomCompare(IDataFieldInfo dataFieldInfo, int index1, int index2, object? value1, object? value2) {
            return DataGrid.CustomCompare(dataFieldInfo, index1, index2, value1, value2);
        }
        protected override TextSortMode ActualTextSortMode => DataGrid.TextSortMode;
    }
    /// <summary>
    /// Reads every sort value once, so that each comparison is only a list lookup.
    /// </summary>
    public class GridCachedValuesComparer : GridItemsComparerBase {
        List<List<object?>> valuesCache;
        TextSortMode textSortMode;
        /// <summary>
        /// One list is built per sort entry in SortInfos order, with totalCount slots, and only
        /// positions listed in sourceIndexes are filled. Any index compared later must be below
        /// totalCount and otherwise reads null. GetComparisonValue finds a list by SortIndex, so
        /// each entry's SortIndex must equal its position in SortInfos.
        /// </summary>
        public GridCachedValuesComparer(IDataControl dataGrid, int totalCount, List<int> sourceIndexes) : base(dataGrid) {
            valuesCache = new List<List<object?>>();
            foreach(var sortInfo in SortInfos) {
                var cache = new List<object?>(totalCount);
                valuesCache.Add(cache);
                for(int i = 0; i < totalCount; i++)
                    cache.Add(null);
                for(int i = 0; i < sourceIndexes.Count; i++) {
                    int index = sourceIndexes[i];
                    object? item = DataController.GetItemBySourceIndex(index);
                    cache[index] = GetValue(index, item, sortInfo);
                }
            }
            // The text sort mode is captured here, so a later change on the grid does not affect a
            // comparer that is already built.
            textSortMode = DataGrid.TextSortMode;
        }
        protected override object? GetComparisonValue(int index, object? item, IDataFieldInfo dataFieldInfo) {
            return valuesCache[dataFieldInfo.SortIndex][index];
        }
        protected override TextSortMode ActualTextSortMode => this.textSortMode;
    }
}
