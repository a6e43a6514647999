/*
 * Describes one item for a filter decision. SetArgs fills the index, item and Visible flag
 * internally, and only Visible can be set from outside. The defaults are index -1, no item and
 * visible.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.ListView;

public class ListViewFilterEventArgs : EventArgs {
    public ListViewFilterEventArgs() {
        SetArgs(-1, null, true);
    }

    public int SourceItemIndex { get; protected set; }
    public object Item { get; protected set; }
    public bool Visible { get; set; }

    internal void SetArgs(int sourceItemIndex, object item, bool visible) {
        SourceItemIndex = sourceItemIndex;
        Item = item;
        Visible = visible;
    }
}
