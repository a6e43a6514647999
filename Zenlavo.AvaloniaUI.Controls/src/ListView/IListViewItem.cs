/*
 * A list view item whose parent group can be read and assigned.
 */
namespace Zenlavo.AvaloniaUI.Controls.ListView {
    public interface IListViewItem {
        IListViewGroup Parent { get; set; }
    }
}
