/*
 * Carries a column, two nodes and their values to a custom sort handler, which answers through
 * Result.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.TreeList;

public class TreeViewCustomSortEventArgs : EventArgs {
    public TreeViewCustomSortEventArgs(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2) {
        SetArgs(column, node1, node2, value1, value2);
    }

    public TreeListNode Node1 { get; private set; }
    public TreeListNode Node2 { get; private set; }
    public object Value1 { get; private set; }
    public object Value2 { get; private set; }
    public int? Result { get; set; }

    protected TreeListColumn ColumnCore { get; private set; }

    /// <summary>
    /// Refills every field so one instance can serve many comparisons; Result goes back to null so
    /// an answer from an earlier pair never carries over.
    /// </summary>
    protected internal void SetArgs(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2) {
        this.ColumnCore = column;
        this.Node1 = node1;
        this.Node2 = node2;
        this.Value1 = value1;
        this.Value2 = value2;
        this.Result = null;
    }

    protected internal virtual void Clear() {
        SetArgs(null, null, null, null, null);
    }
}
