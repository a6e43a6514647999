/*
 * Group entry that inherits all selection, focus and pointer behaviour unchanged from
 * ListViewItemControl.
 */
namespace Zenlavo.AvaloniaUI.Controls {
    using Avalonia;
    using Avalonia.Controls;

    public class ListViewGroupControl : ListViewItemControl {
    }
}
