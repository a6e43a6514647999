/*
 * Turns tree-list key presses and row clicks into focus moves, expand/collapse actions and click
 * events on the focused node. Plus expands a node and Minus collapses it. Left and Right move
 * between cells in cell navigation. Outside cell navigation, or with Ctrl held on a node that can
 * change expansion, Left and Right expand, collapse or move the focus through the hierarchy. Space
 * counts as a navigation key only while node checkboxes are shown and no editor is open.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    public class TreeListNavigationController(TreeListControlBase treeList) : DataControlNavigationController(treeList)
    {
        protected new TreeListControlBase DataControl => (TreeListControlBase)base.DataControl;
        protected TreeListVisibleNodeCollection VisibleNodes => DataControl.VisibleNodes;
        protected override void OnRowClick(int index, bool isLeftButton, int clickCount)
        {
            // The clicked row index is resolved to its visible node before the click event is
            // raised on the control.
            DataControl.RaiseClickOnNode(DataControl.VisibleNodes[index], clickCount, isLeftButton);
        }
        protected override bool IsNavigationKeyCore(Key key, KeyModifiers keyModifiers)
        {
            if (DataControl.ShowNodeCheckBoxes &&
                key == Key.Space && !DataControl.IsEditing)
                return true;
            return base.IsNavigationKeyCore(key, keyModifiers);
        }
        protected override bool OnSpace(KeyModifiers keyModifiers)
        {
            return DataControl.OnSpaceKeyPressed(keyModifiers);
        }
        protected override bool OnMinus(KeyModifiers modifiers)
        {
            var node = DataControl.FocusedNode;
            if (node == null)
                return false;
            // Returns false unless the focused node is expanded and has children, so a leaf or an
            // already collapsed node is not handled.
            return node.IsExpanded && node.HasChildren && DataControl.ChangeFocusedNodeExpanded();
        }

        protected override bool OnPlus(KeyModifiers modifiers)
        {
            var node = DataControl.FocusedNode;
            if (node == null)
                return false;
            return !node.IsExpanded && node.HasChildren && DataControl.ChangeFocusedNodeExpanded();
        }

        protected override bool OnRight(KeyModifiers modifiers)
        {
            var node = DataControl.FocusedNode;
            if (node == null)
                return false;
            // True for a collapsed node that has children, which is a node that Right can expand.
            bool emptyNode = !node.IsExpanded && node.HasChildren;
            if (IsCellNavigation)
            {
                // In cell navigation, Right moves to the next cell unless Ctrl is held on a
                // collapsed parent while not editing. Only that case falls through to expanding
                // the node.
                if (!emptyNode || !modifiers.HasFlag(KeyModifiers.Control) || IsEditing)
                {
                    DataControl.MoveNextCellCore(false);
                    return true;
                }
            }
            if (node.HasChildren)
            {
                // A collapsed parent expands. An expanded parent moves down, which lands on its
                // first child. A leaf does nothing, but the key still counts as handled.
                if (emptyNode)
                    DataControl.ChangeFocusedNodeExpanded();
                else
                    OnDown(modifiers);
            }
            return true;
        }

        protected override bool OnLeft(KeyModifiers modifiers)
        {
            void MoveToParent(TreeListNode node)
            {
                var parent = node.ParentNode;
                if (parent != null)
                    DataControl.FocusedNode = parent;
            }
            var node = DataControl.FocusedNode;
            if (node == null) return false;
            // True for an expanded node that has children, which is a node that Left can collapse.
            bool hasChildren = node.IsExpanded && node.HasChildren;
            if (IsCellNavigation)
            {
                if (!hasChildren || !modifiers.HasFlag(KeyModifiers.Control) || IsEditing)
                {
                    DataControl.MovePrevCellCore(false);
                    return true;
                }
            }
            // Left collapses an expanded parent; otherwise it moves the focus up to the parent
            // node. A root node has no parent, so the focus stays put.
            if (hasChildren)
                DataControl.ChangeFocusedNodeExpanded();
            else
                MoveToParent(node);
            return true;
        }
    }
}
