/*
 * Applies a finished row drag-and-drop to the tree list's underlying item lists. Drop chooses the
 * action from which of drag data, drop data and data object are present. Each action wraps its
 * list edits between BeginDataUpdate and EndDataUpdate on the tree list. Items are converted to
 * the target list's form before insertion and back afterwards, and the moved or added items end up
 * focused and selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    public class TreeListNodeDropHandler : IRowDropHandler<TreeListDragData, TreeListDropData> {
        public TreeListNodeDropHandler(TreeListControlBase treeList) {
            TreeList = treeList;
        }
        protected TreeListControlBase TreeList { get; }
        protected ITreeListDropDataHelper DataHelper { get => TreeList.Data.DataHelper; }
        /// <summary>
        /// Drag and drop data together mean a move within the tree. Drag data alone means rows were
        /// dragged out and are removed. Drop data with a data object means outside items arrive,
        /// and they go to the root list when no row is under the pointer.
        /// </summary>
        public void Drop(DataControlDragDropDataObject dataObject, TreeListDragData dragData, TreeListDropData dropData) {
            if(dragData != null && dropData != null) Move(dragData.Nodes, dropData.TargetNode, dropData.DropPosition);
            else if(dragData != null && dropData == null) Remove(dragData.Nodes);
            else if(dragData == null && dropData != null && dataObject != null) {
                if(dropData.TargetNode == null) AddToRoot(dataObject.Items);
                else Insert(dataObject.Items, dropData.TargetNode, dropData.DropPosition);
            }
        }
        void AddToRoot(object[] items) {
            IList list = GetItemsSourceFromNode(null, DropPosition.Inside);
            if(list == null) return;
            BeginDataUpdate();
            var itemsToInsert = DragAndDropListUpdateHelper.ConvertItems(list, items);
            DragAndDropListUpdateHelper.AddItems(list, itemsToInsert.Select(x => DataHelper.GetItemToInsert(x)));
            EndDataUpdate(refresh: !SupportsNotification(list));
            UpdateFocusedAndSelectedItems(ConvertItemsBack(list, itemsToInsert));
        }
        void Insert(object[] items, TreeListNode dropNode, DropPosition dropPosition) {
            IList list = GetItemsSourceFromNode(dropNode, dropPosition);
            if(list == null) return;
            BeginDataUpdate();
            DataHelper.UpdateNodesBeforeMove(dropNode, items, dropPosition);
            var itemsToInsert = DragAndDropListUpdateHelper.ConvertItems(list, items);
            int index = DataHelper.CalculateInsertIndex(dropNode, null, dropPosition);
            DragAndDropListUpdateHelper.InsertItems(list, index, itemsToInsert.Select(x => DataHelper.GetItemToInsert(x)));
            itemsToInsert = ConvertItemsBack(list, itemsToInsert);
            DataHelper.UpdateNodesAfterMove(dropNode, itemsToInsert, dropPosition);
            EndDataUpdate(refresh: !SupportsNotification(list));
            UpdateFocusedAndSelectedItems(itemsToInsert);
        }
        /// <summary>
        /// The flag stays true only while every parent list supports notifications, and a single
        /// list without them forces a full refresh.
        /// </summary>
        void Remove(IEnumerable<TreeListNode> dragNodes) {
            BeginDataUpdate();
            bool refresh = true;
            foreach(var node in dragNodes) {
                refresh &= RemoveFromParent(node);
            }
            EndDataUpdate(refresh: !refresh);
        }
        void Move(IEnumerable<TreeListNode> dragNodes, TreeListNode dropNode, DropPosition dropPosition) {
            IList dropList = GetItemsSourceFromNode(dropNode, dropPosition);
            if(dropList == null) return;
            bool supportsNotification = SupportsNotification(dropList);
            BeginDataUpdate();
            // Node state is saved, keyed by each node's data key value, and restored once the
            // lists are edited.
            using(var state = new TreeListNodesState(TreeList.Nodes, (node) => TreeList.Data.GetKeyValue(node))) {
                state.Save();
                if(dropNode != null) DataHelper.UpdateNodesBeforeMove(dropNode, dragNodes.Select(x => x.Content), dropPosition);
                // The index and converted items are computed before the dragged nodes are removed,
                // with the dragged nodes passed to the helper.
                int insertIndex = DataHelper.CalculateInsertIndex(dropNode, dragNodes, dropPosition);
                var itemsToInsert = DragAndDropListUpdateHelper.ConvertItems(dropList, dragNodes.Select(x => DataHelper.GetItemFromNode(x)));
                foreach(var node in dragNodes) {
                    // Each removal also folds its source list's notification support into the
                    // refresh decision.
                    if(node.Content != null) supportsNotification &= RemoveFromParent(node);
                }
                DragAndDropListUpdateHelper.InsertItems(dropList, insertIndex, itemsToInsert);
                itemsToInsert = ConvertItemsBack(dropList, itemsToInsert);
                if(dropNode != null) DataHelper.UpdateNodesAfterMove(dropNode, itemsToInsert, dropPosition);
                state.Restore();
                EndDataUpdate(refresh: !supportsNotification);
                UpdateFocusedAndSelectedItems(itemsToInsert);
            }
        }
        /// <summary>
        /// Runs lazily and unwraps any TreeListNode to its content, so callers get data items.
        /// </summary>
        IEnumerable<object> ConvertItemsBack(IList list, IEnumerable<object> items) {
            foreach(var item in DragAndDropListUpdateHelper.ConvertItemsBack(list, items)) {
                if(item is TreeListNode node) yield return node.Content;
                else yield return item;
            }
        }
        void UpdateFocusedAndSelectedItems(IEnumerable<object> itemsToSelect) {
            // First throws on an empty sequence. Single selection selects only the focused node.
            TreeList.FocusedItem = itemsToSelect.First();
            if(TreeList.SelectionMode == RowSelectionMode.Single) TreeList.SelectNode(TreeList.FocusedNode);
            else TreeList.SelectItems(itemsToSelect.ToList());
        }
        bool RemoveFromParent(TreeListNode node) {
            // Removal is skipped when there is no source or it cannot be removed from, but the
            // source's notification support is still returned, false for null.
            IList dataSource = DataHelper.GetDropItemsSourceFromNode(node.ParentNode);
            if(dataSource != null && TreeListBoundDataHelper.CanRemoveFromList(dataSource)) {
                int indexToRemove = DataHelper.GetListSourceIndexByNode(node);
                DragAndDropListUpdateHelper.RemoveItem(dataSource, indexToRemove);
            }
            return SupportsNotification(dataSource);
        }
        IList GetItemsSourceFromNode(TreeListNode dropNode, DropPosition dropPosition) {
            // Before and After use the parent's list, passing null for a null drop node. Inside
            // uses the node's own list. Any other position yields null, and the caller abandons
            // the drop.
            if(dropPosition == DropPosition.Before || dropPosition == DropPosition.After) return DataHelper.GetDropItemsSourceFromNode(dropNode?.ParentNode);
            if(dropPosition == DropPosition.Inside) return DataHelper.GetDropItemsSourceFromNode(dropNode);
            return null;
        }
        protected bool SupportsNotification(IList itemsSource) {
            // Lists of these kinds report their own edits, so no full refresh is needed.
            return itemsSource is TreeListNodeCollection || itemsSource is IBindingList || itemsSource is INotifyCollectionChanged;
        }
        protected void BeginDataUpdate() {
            TreeList.BeginDataUpdate();
        }
        protected void EndDataUpdate(bool refresh) {
            // A refresh cancels the batch and reloads all data. Otherwise the batch ends and
            // relies on notifications. In both cases the root source's changes are then accepted.
            if(refresh) {
                TreeList.CancelDataUpdate();
                TreeList.RefreshData();
            } else TreeList.EndDataUpdate();
            DragAndDropListUpdateHelper.AcceptChanges(DataHelper.GetDropItemsSourceFromNode(TreeList.RootNode));
        }
    }
}
