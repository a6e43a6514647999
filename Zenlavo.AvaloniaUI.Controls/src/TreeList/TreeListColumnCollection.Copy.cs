/*
 * Collection of tree-list columns, tied to its owning tree-list control.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList;
public class TreeListColumnCollection(TreeListControlBase treeList) : ColumnCollectionBase<TreeListColumn>(treeList) {
}
