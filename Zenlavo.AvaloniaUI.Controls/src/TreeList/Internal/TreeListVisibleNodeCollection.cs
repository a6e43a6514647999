/*
 * Flattens the tree into the list of rows currently shown. It walks the root nodes depth-first,
 * adds each visible node, and descends only into expanded nodes. Each listed node gets its row
 * index, and the collection tracks the deepest visible level. Rebuild must be called after
 * expansion or visibility changes, and it ends with the optional callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    public class TreeListVisibleNodeCollection(TreeListNodeCollection rootNodes, Action? afterRebuildAction = null) : IReadOnlyList<TreeListNode>
    {
        TreeListNodeCollection rootNodes = rootNodes;
        List<TreeListNode> list = new();
        Action? afterRebuildAction = afterRebuildAction;

        public void Rebuild()
        {
            list.Clear();
            MaxVisibleLevel = 0;
            int index = 0;
            foreach (var item in rootNodes)
                AddNode(item, ref index);
            afterRebuildAction?.Invoke();
        }

        private void AddNode(TreeListNode node, ref int index)
        {
            if (node.IsVisible)
            {
                list.Add(node);
                MaxVisibleLevel = Math.Max(MaxVisibleLevel, node.VisibleLevel);
                // Only visible nodes use up an index. A hidden node that is expanded still has its
                // children listed.
                node.Index = index++;
            }
            if (!node.IsExpanded)
                return;
            foreach (var child in node.Nodes)
            {
                AddNode(child, ref index);
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an out-of-range index.
        /// </summary>
        public TreeListNode this[int index] => index >= 0 && index < Count ? list[index] : null!;

        public int Count => list.Count;

        public int GetNodeIndex(TreeListNode node)
        {
            // A node's stored Index can be stale after a rebuild. It counts only if the list still
            // holds that same node at that position. Example: if Index is 3 but list[3] is another
            // node, the result is -1.
            var prevNode = node == null || node.Index < 0 || node.Index >= Count ? null : this[node.Index];
            if (prevNode == null || node != prevNode)
                return -1;
            return prevNode.Index;
        }

        /// <summary>
        /// On an empty list this reads index -1 and returns null.
        /// </summary>
        public TreeListNode LastVisible() => this[Count - 1];

        public TreeListNode FirstVisible() => this[0];

        public int MaxVisibleLevel { get; private set; }

        IEnumerator<TreeListNode> IEnumerable<TreeListNode>.GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }
}
