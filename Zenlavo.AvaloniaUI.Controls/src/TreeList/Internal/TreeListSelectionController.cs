/*
 * Provides the tree list's selection strategies. A base class defaults every selection operation
 * to a no-op. A single-select variant treats the focused node as the one selected node. A
 * multi-select variant keeps a node set plus an anchor node and turns clicks, pointer releases and
 * keys into single, toggle or range selections. Changes to the node set reach the control through
 * OnSelectionChanged, which syncs the control's SelectedItems and notifies the control. Bulk
 * changes are wrapped in BeginSelection/EndSelection so they take effect as one batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    /// <summary>
    /// Default behaviour is no selection at all: Count is 0, nothing is selected, and every mutator
    /// does nothing.
    /// </summary>
    public abstract class TreeListSelectionControllerBase(TreeListControlBase treeList) : SelectionControllerBase(treeList)
    {
        protected internal new TreeListControlBase DataControl => (TreeListControlBase)base.DataControl;

        public override int Count => 0;
        /// <summary>
        /// An out-of-range index makes the visible-node indexer return null. The node overloads in
        /// the subclasses then report false for it.
        /// </summary>
        public override bool IsSelected(int index) => IsSelected(DataControl.VisibleNodes[index]);

        public virtual bool IsSelected(TreeListNode node) => false;

        public override void ClearSelection() { }

        public override void BeginSelection() { }

        public override void EndSelection() { }

        public override void CancelSelection() { }

        public virtual void SelectNode(TreeListNode node) { }

        public virtual void UnselectNode(TreeListNode node) { }

        /// <summary>
        /// Removing a node from the tree unselects it. The multi-select override also clears the
        /// anchor if it pointed at that node.
        /// </summary>
        public virtual void UnselectNodeOnRemove(TreeListNode node)
        {
            UnselectNode(node);
        }

        public virtual void SelectRange(TreeListNode startNode, TreeListNode endNode) { }

        public override void SelectAll() { }

        public virtual List<TreeListNode> GetSelectedNodes()
        {
            return new();
        }
        public override void ProcessPointerPressedOnRow(int index, int oldIndex, KeyModifiers keyModifiers, bool isLeftButton = true) { }
        public override void ProcessPointerReleasedOnRow(int index, KeyModifiers keyModifiers, bool isLeftButton = true) { }
        public override void ProcessKey(int index, Key key, KeyModifiers keyModifiers) { }
        public override void SetSelected(int index) { }
        public override void OnFocusedItemChanged() { }
    }

    public class TreeListSingleSelectionController(TreeListControlBase treeList) : TreeListSelectionControllerBase(treeList)
    {

        /// <summary>
        /// Only the focused node counts as selected, so moving the focus is the only way to change
        /// the selection.
        /// </summary>
        public override bool IsSelected(TreeListNode node) => node != null && DataControl.FocusedNode == node;

        public override void SetSelected(int index)
        {
            OnFocusedItemChanged();
        }

        public override void SelectItems(IList items)
        {
        }

        public override void OnFocusedItemChanged()
        {
            UpdateSelectedItems(CollectionChangeAction.Refresh, null);
        }

        /// <summary>
        /// Keeps SelectedItems mirroring the focused item. With exactly one entry, the entry is
        /// replaced in place. Otherwise the list is cleared and the focused item added, if there is
        /// one. A control with no selected items is left alone.
        /// </summary>
        public override void UpdateSelectedItems(CollectionChangeAction changeType, object? item)
        {
            if (!DataControl.HasSelectedItems)
                return;
            var selectedItems = DataControl.SelectedItems;
            if (selectedItems.Count == 1 && DataControl.FocusedItem != null)
            {
                selectedItems[0] = DataControl.FocusedItem;
            }
            else
            {
                selectedItems.Clear();
                if (DataControl.FocusedItem != null)
                    selectedItems.Add(DataControl.FocusedItem);
            }

        }

        public override void OnSelectedItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        public override IEnumerable<object> GetSelectedItems()
        {
            return Array.Empty<object>();
        }

        public override void SetSelected(object item, bool selected)
        {
        }

        public override List<TreeListNode> GetSelectedNodes()
        {
            // With no focused node the result is an empty list.
            if (DataControl.FocusedNode == null)
                return base.GetSelectedNodes();
            return new List<TreeListNode>() { DataControl.FocusedNode };

        }
    }

    /// <summary>
    /// Multi-select controller. It keeps selected nodes in a TreeListSelection, plus an anchor node
    /// that marks the fixed end of Shift ranges.
    /// </summary>
    public class TreeListMultipleSelectionController : TreeListSelectionControllerBase
    {
        public TreeListMultipleSelectionController(TreeListControlBase treeList) : base(treeList)
        {
            Selection = CreateSelectionData();
        }

        protected internal TreeListSelection Selection { get; }
        /// <summary>
        /// Set by single selects, by SetSelected(index) and by Ctrl+arrow keys. Cleared by
        /// ClearSelection or when the anchor node is removed.
        /// </summary>
        protected internal TreeListNode AnchorNode { get; set; }
        public override int Count => Selection.Count;
        public override void ProcessPointerPressedOnRow(int index, int oldIndex, KeyModifiers keyModifiers, bool isLeftButton)
        {
            var node = DataControl.VisibleNodes[index];
            if (node == null)
                return;
            // A right click on a selected row, or a plain left click inside a multi-row selection,
            // leaves the selection unchanged. The plain left click is narrowed to one row on
            // pointer release instead.
            if (IsSelected(node))
            {
                if (!isLeftButton || (Selection.Count > 1 && keyModifiers == KeyModifiers.None))
                {
                    if (!DataControl.KeepSelectedOnClick)
                        DataControl.CanShowEditorOnNavigation = false;
                    return;
                }
            }
            // An oldIndex of -1, as sent by Ctrl+Space, makes the indexer return null, so the old
            // node is null.
            ProcessSelection(keyModifiers, node, DataControl.VisibleNodes[oldIndex], true);
        }

        public override void ProcessPointerReleasedOnRow(int index, KeyModifiers keyModifiers, bool isLeftButton = true)
        {
            // Acts only on a plain click that is released on the focused row.
            if (keyModifiers != KeyModifiers.None || DataControl.FocusedVisibleIndex != index)
                return;
            var node = DataControl.VisibleNodes[index];
            if (node == null)
                return;
            if (IsSelected(node))
            {
                if (isLeftButton)
                {
                    if (Selection.Count > 1 && !DataControl.KeepSelectedOnClick)
                    {
                        // Reduces a multi-row selection to the clicked node, unless the control
                        // keeps the selection on click.
                        ProcessSelection(KeyModifiers.None, node, null, true);
                    }
                }
            }
        }
        public override void ProcessKey(int index, Key key, KeyModifiers keyModifiers)
        {
            if (keyModifiers == KeyModifiers.Control)
            {
                if (key == Key.A)
                {
                    Selection.SelectAll();
                    return;
                }

                if (key == Key.Space)
                {
                    // Ctrl+Space is handled as a Ctrl click on the row, so it toggles that row's
                    // selection and keeps the others.
                    ProcessPointerPressedOnRow(index, -1, keyModifiers, true);
                    return;
                }
            }
            if (!IsNavigationKey(key))
                return;
            if (key == Key.Tab)
            {
                // Tab replaces the selection with the focused node, whatever modifiers are held.
                if (DataControl.FocusedNode != null)
                    SelectNode(DataControl.FocusedNode, false);
            }
            else
            {
                if (DataControl.FocusedNode != null)
                {
                    // The focused node becomes the target, and the node at the given index serves
                    // as the fallback anchor for Shift ranges.
                    ProcessSelection(keyModifiers, DataControl.FocusedNode, DataControl.VisibleNodes[index], false);
                }
            }
        }

        public override void SetSelected(int index)
        {
            var node = DataControl.VisibleNodes[index];
            if (node == null)
                return;
            // Clearing and selecting run in one batch, and the try/finally closes the batch even
            // if a call throws.
            Selection.BeginSelection();
            try
            {
                Selection.Clear();
                Selection.SetSelected(node, true, null);
                AnchorNode = node;
            }
            finally
            {
                Selection.EndSelection();
            }
        }

        public override bool IsSelected(TreeListNode node)
        {
            if (node == null)
                return false;
            // Membership is read from the selection store, not from focus.
            return Selection.IsSelected(node);
        }

        public override void SelectNode(TreeListNode node)
        {
            if (node == null)
                return;
            Selection.SetSelected(node, true);
        }

        public override void UnselectNode(TreeListNode node)
        {
            if (node == null)
                return;
            Selection.SetSelected(node, false);
        }

        public override void BeginSelection()
        {
            Selection.BeginSelection();
        }

        public override void EndSelection()
        {
            Selection.EndSelection();
        }

        public override void CancelSelection()
        {
            Selection.CancelSelection();
        }
        public override void SelectAll()
        {
            Selection.SelectAll();
        }

        public override List<TreeListNode> GetSelectedNodes()
        {
            return Selection.GetSelectedItems().ToList();
        }

        /// <summary>
        /// Plain: select only this node. Ctrl on a key: move the anchor only. Ctrl on a click:
        /// toggle the node. Shift: select the range from the anchor, replacing the selection.
        /// Ctrl+Shift: add that range to the existing selection.
        /// </summary>
        private void ProcessSelection(KeyModifiers modifiers, TreeListNode node, TreeListNode oldNode, bool isOnClick)
        {
            bool copyToSelection = modifiers.HasFlag(KeyModifiers.Control);
            bool toRange = modifiers.HasFlag(KeyModifiers.Shift);
            if (!toRange)
            {
                if (copyToSelection && !isOnClick)
                {
                    AnchorNode = node;
                    return;
                }
                if (isOnClick && copyToSelection)
                    DataControl.CanShowEditorOnNavigation = false;
                SelectNode(node, copyToSelection);
            }
            else
            {
                if (isOnClick)
                    DataControl.CanShowEditorOnNavigation = false;
                // With no anchor yet, the previously focused node becomes the range start.
                AnchorNode ??= oldNode;
                SelectRange(node, copyToSelection);
            }
        }


        private void SelectNode(TreeListNode node, bool addToSelection)
        {
            if (!addToSelection)
            {
                // Clicking the only selected node returns early, so the anchor is not moved.
                if (IsSelected(node) && Selection.Count == 1)
                    return;
                Selection.BeginSelection();
                Selection.Clear();
            }
            // After Clear this always selects the node. When adding, it toggles the node instead.
            InvertNodeSelection(node);
            if (!addToSelection)
            {
                Selection.EndSelection();
            }
            AnchorNode = node;
        }
        private void InvertNodeSelection(TreeListNode node)
        {
            if (node == null)
                return;
            if (IsSelected(node))
                Selection.SetSelected(node, false);
            else
                Selection.SetSelected(node, true);
        }

        private void SelectRange(TreeListNode node, bool addToSelection)
        {
            // A Shift selection with no anchor and no previous node does nothing.
            if (node == null || AnchorNode == null)
                return;
            if (!addToSelection)
            {
                Selection.BeginSelection();
                Selection.Clear();
            }
            SelectRange(AnchorNode, node);
            if (!addToSelection)
            {
                Selection.EndSelection();
            }
        }

        public override void SelectRange(TreeListNode startNode, TreeListNode endNode)
        {
            if (startNode == null || endNode == null)
                return;
            // A one-node range selects that node outside any batch.
            if (startNode == endNode)
            {
                Selection.SetSelected(startNode, true);
                return;
            }
            var startIndex = DataControl.GetVisibleIndexByNode(startNode);
            
            var endIndex = DataControl.GetVisibleIndexByNode(endNode);
            if (startIndex < 0 || endIndex < 0)
                return;
            // Example: anchor at visible index 5 and target at 2 swap to 2..5, which selects four
            // nodes.
            if (startIndex > endIndex)
                Swap(ref startIndex, ref endIndex);
            Selection.BeginSelection();
            try
            {
                // The bounds are inclusive, and indexes that now return no node are skipped.
                for (int i = startIndex; i <= endIndex; i++)
                {
                    var node = DataControl.GetNodeByVisibleIndex(i);
                    if (node != null)
                        Selection.SetSelected(node, true);
                }
            }
            finally
            {
                Selection.EndSelection();
            }
        }

        public override void UnselectNodeOnRemove(TreeListNode node)
        {
            base.UnselectNodeOnRemove(node);
            // Prevents a later Shift range from starting at a node that is no longer in the tree.
            if (AnchorNode == node)
                AnchorNode = null;
        }
        public override void ClearSelection()
        {
            Selection.Clear();
            AnchorNode = null;
        }

        protected virtual TreeListSelection CreateSelectionData() => new TreeListSelection(this);

        /// <summary>
        /// Called for each change in the selection store. It passes the node's content, or null for
        /// a null node, to SelectedItems syncing before notifying the control.
        /// </summary>
        protected internal virtual void OnSelectionChanged(CollectionChangeAction changeType, TreeListNode? node)
        {
            UpdateSelectedItems(changeType, node?.Content);
            DataControl.OnSelectionChanged(changeType, node);
        }

        public override void SetSelected(object item, bool selected)
        {
            // Items that match no node are ignored.
            var node = DataControl.Data.FindNodeByContent(item);
            if (node != null)
                Selection.SetSelected(node, selected);
        }

        public override IEnumerable<object> GetSelectedItems()
        {
            return Selection.GetSelectedItems().Select(x => x.Content);
        }

        public override void SelectItems(IList items)
        {
            BeginSelection();
            try
            {
                ClearSelection();
                // With null items the selection stays cleared. The finally block still closes the
                // batch.
                if (items == null)
                    return;
                // Maps each key to its item. Items with the same key collapse into one entry, and
                // items without a key are skipped.
                var keys = new Dictionary<object, object>();
                foreach (var item in items)
                {
                    var id = DataControl.Data.GetKeyValue(item);
                    if (id != null)
                        keys[id] = item;
                }
                // Walks every node, not only the visible ones, and stops early once every
                // requested key has been matched.
                foreach (var item in new TreeListNodeIterator(DataControl.Nodes, false))
                {
                    if (item != null)
                    {
                        var id = DataControl.Data.GetKeyValue(item);
                        if (id != null)
                        {
                            object? row = null;
                            if (keys.TryGetValue(id, out row))
                            {
                                Selection.SetSelected(item, true);
                                // Removing the matched key means a second node with the same key
                                // stays unselected.
                                keys.Remove(id);
                            }
                            if (keys.Count == 0)
                                return;
                        }
                    }
                }
            }
            finally
            {
                EndSelection();
            }
        }
    }
}
