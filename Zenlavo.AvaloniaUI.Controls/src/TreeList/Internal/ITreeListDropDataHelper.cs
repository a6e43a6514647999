/*
 * Maps tree list nodes to source items and lists for drag and drop. It checks whether a node or
 * items may be dropped at a DropPosition and computes the insertion index. It also adjusts nodes
 * before and after a move, with both calls taking the same drop node, dragged items and position.
 */
using Avalonia;
using System.Collections;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    public interface ITreeListDropDataHelper {
        /// <summary>
        /// Nullable returns: a node may have no drop list or item.
        /// </summary>
        IList? GetDropItemsSourceFromNode(TreeListNode node);
        object? GetItemFromNode(TreeListNode node);
        int GetListSourceIndexByNode(TreeListNode node);
        void UpdateNodesBeforeMove(TreeListNode dropNode, IEnumerable<object> dragItems, DropPosition position);
        void UpdateNodesAfterMove(TreeListNode dropNode, IEnumerable<object> dragItems, DropPosition position);
        int CalculateInsertIndex(TreeListNode dropNode, IEnumerable<TreeListNode> dragNodes, DropPosition position);
        object? GetItemToInsert(object item);
        bool CanMoveNode(TreeListNode dropNode, TreeListNode dragNode, DropPosition position);
        bool CanDropItems(TreeListNode dropNode, DropPosition position, object[] dragItems);
    }
}
