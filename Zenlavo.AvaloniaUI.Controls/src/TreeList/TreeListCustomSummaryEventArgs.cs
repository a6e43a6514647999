/*
 * Carries one summary item and its nodes to a custom summary handler; the handler writes its
 * result into SummaryValue, which starts null, while the item and nodes stay fixed.
 */
using System;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList;

public class TreeListCustomSummaryEventArgs : EventArgs {
    public TreeListCustomSummaryEventArgs(SummaryItem summaryItem, IEnumerable<TreeListNode> nodes) {
        this.SummaryItem = summaryItem;
        this.Nodes = nodes;
    }

    public IEnumerable<TreeListNode> Nodes { get; private set; }
    public SummaryItem SummaryItem { get; private set; }
    public object SummaryValue { get; set; }
}
