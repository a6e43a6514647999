/*
 * Tree view row that inherits all tree list row behavior unchanged.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList {
    public class TreeViewRowControl : TreeListRowControl {
    }
}
