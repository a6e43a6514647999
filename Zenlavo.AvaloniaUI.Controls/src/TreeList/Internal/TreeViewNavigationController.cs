/*
 * Makes Tab in a tree view move focus instead of using the tree list's navigation, and reports the
 * key handled.
 */
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal;

public class TreeViewNavigationController : TreeListNavigationController {
    public TreeViewNavigationController(TreeViewControl treeView) : base(treeView) { }

    protected override bool OnTab(KeyModifiers modifiers) {
        MoveFocusOnTab(modifiers);
        return true;
    }
}
