/*
 * Orders tree nodes by the control's sorted columns in turn, and the first column that tells two
 * nodes apart decides. Descending columns negate the result. A node's value is either its display
 * text or its cell value, with DBNull turned into null. Values go first to the custom sort event
 * for custom columns, then to an alphanumeric compare for string columns in alphanumeric text
 * mode, and otherwise to Comparer.Default. Nodes equal on every column are ordered by Id, so the
 * order stays stable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal;
public class TreeListNodeComparer : IComparer<TreeListNode> {
    public TreeListNodeComparer(TreeListControlBase treeList) {
        TreeList = treeList;
    }

    protected TreeListControlBase TreeList { get; }
    protected SortInfoCollection SortInfos => TreeList.SortedColumns;

    public int Compare(TreeListNode? node1, TreeListNode? node2) {
        // The same node, or two nulls, compare equal; a null node sorts before any node.
        if (node1 == node2) return 0;
        if (node1 == null) return -1;
        if (node2 == null) return 1;
        int result = 0;
        ListSortDirection? direction = null;
        for (int i = 0; i < SortInfos.Count; i++) {
            // Sort entries that are not TreeListColumn are skipped and leave direction unchanged.
            var column = (SortInfos[i] as TreeListColumn);
            if (column != null) {
                object? v1 = GetSortingValue(node1, column);
                object? v2 = GetSortingValue(node2, column);
                direction = column.SortDirection;
                result = CompareCore(node1, node2, column, v1, v2);
                if (result != 0) {
                    if (direction == ListSortDirection.Descending) result = -result;
                    return result;
                }
            }
        }
        // Ties fall back to Id, using the direction of the last TreeListColumn in the sort list,
        // or ascending if there is none. Example: equal values with the last column descending and
        // Ids 3 and 5 give -1 negated to 1, so the node with Id 5 comes first.
        if (result == 0) {
            result = Comparer<int>.Default.Compare(node1.Id, node2.Id);
            if (direction == ListSortDirection.Descending)
                result = -result;
        }
        return result;
    }

    int CompareCore(TreeListNode node1, TreeListNode node2, TreeListColumn column, object? value1, object? value2) {
        // A custom handler returning null falls through to the built-in comparisons below.
        if (column.ActualSortMode == SortMode.Custom) {
            int? result = CustomCompare(column, node1, node2, value1, value2);
            if (result != null)
                return result.Value;
        }
        if (column.DataType == typeof(string) && TreeList.TextSortMode == TextSortMode.Alphanumeric) {
            return AlphanumericComparer.Default.Compare((string?)value1, (string?)value2);
        }
        // Comparer.Default puts null before any value and throws ArgumentException when neither
        // value implements IComparable.
        return System.Collections.Comparer.Default.Compare(value1, value2);
    }
    int? CustomCompare(TreeListColumn column, TreeListNode node1, TreeListNode node2, object? value1, object? value2) {
        return TreeList.RaiseCustomColumnSort(column, node1, node2, value1, value2);
    }
    object? GetSortingValue(TreeListNode node, TreeListColumn column) {
        if (column.ActualSortMode == SortMode.DisplayText) {
            return TreeList.GetCellDisplayTextCore(node, column);
        }
        var value = TreeList.GetCellValueCore(node, column);
        // DBNull is mapped to null so that database nulls sort like missing values.
        if (value is DBNull)
            return null;
        return value;
    }
}
