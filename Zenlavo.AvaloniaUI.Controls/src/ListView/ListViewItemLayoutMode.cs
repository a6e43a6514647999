/*
 * Item arrangement, wrapping or stacked; Wrap is the default value 0.
 */
namespace Zenlavo.AvaloniaUI.Controls.ListView {
    public enum ListViewItemLayoutMode {
        Wrap, Stack
    }
}
