/*
 * Column collection of TreeListColumn, tied through the base constructor to its owning tree list.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList;

public class TreeListColumnCollection : Zenlavo.AvaloniaUI.Controls.DataControl.ColumnCollectionBase<TreeListColumn> {
    public TreeListColumnCollection(TreeListControlBase treeList) : base(treeList) {

    }
}
