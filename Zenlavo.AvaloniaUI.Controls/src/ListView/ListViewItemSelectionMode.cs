/*
 * How many items can be selected: none, one or several; None is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.ListView {
    public enum ListViewItemSelectionMode {
        None, Single, Multiple
    }
}
