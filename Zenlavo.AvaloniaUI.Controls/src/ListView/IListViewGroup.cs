/*
 * A list view group with a settable expanded state and a read-only item list.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.ListView {
    public interface IListViewGroup {
        bool IsExpanded { get; set; }
        IReadOnlyList<object> Items { get; }
    }
}
