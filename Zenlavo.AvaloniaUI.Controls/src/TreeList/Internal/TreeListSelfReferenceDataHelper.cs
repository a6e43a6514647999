/*
 * Builds and keeps a tree from a flat list whose items carry their own key and their parent's key,
 * and keeps tree and list in step both ways. Building has two passes: each non-null item is mapped
 * by key to a new node whose Id is its list index, then each node is attached under the node whose
 * key equals its parent key. List notifications patch the tree in place where they can and rebuild
 * it otherwise. Tree edits are written back to the list, and after each insert or removal node Ids
 * are shifted to keep matching list positions.
 */
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    public class TreeListSelfReferenceDataHelper : TreeListBoundDataHelper {
        internal const string MissingKeyExceptionText = "An item has no key specified";
        internal const string DuplicatedKeyExceptionText = "An item with the same key {0} already exists";
        public TreeListSelfReferenceDataHelper(TreeListData data, IList listSource) : base(data, listSource) { }
        /// <summary>
        /// Clearing first matters because CreateDataCore only adds to Nodes and never removes.
        /// </summary>
        public override void CreateData() {
            if(ListSource == null) {
                return;
            }
            Nodes.Clear();
            CreateDataCore();
        }
        /// <summary>
        /// True only when both the key column and the parent-key column resolve; moving Inside and
        /// rewriting parent keys depend on it.
        /// </summary>
        protected bool HasValidKeyProperties { get { return Data.HasValidDataColumn(TreeList.KeyFieldName) && Data.HasValidDataColumn(TreeList.ParentFieldName); } }
        public override IList GetDropItemsSourceFromNode(TreeListNode node) {
            return ListSource;
        }
        public override object GetItemFromNode(TreeListNode node) {
            return node.Content;
        }
        /// <summary>
        /// Id holds the item's index in ListSource, set when nodes are built and shifted on every
        /// insert or removal.
        /// </summary>
        public override int GetListSourceIndexByNode(TreeListNode node) {
            return node.Id;
        }
        /// <summary>
        /// Dragged items leave the list before being reinserted, so each one sitting before the
        /// target lowers the index by one. Example: base index 5 with dragged Ids 1 and 7 gives 5 -
        /// 1 = 4.
        /// </summary>
        public override int CalculateInsertIndex(TreeListNode dropNode, IEnumerable<TreeListNode> dragNodes, DataControl.DropPosition position) {
            var index = base.CalculateInsertIndex(dropNode, dragNodes, position);
            return index - (dragNodes?.Where(node => GetListSourceIndexByNode(node) < index).Count() ?? 0);
        }
        /// <summary>
        /// For sources that are not data views, parent keys are rewritten before the move, under a
        /// locked update; data views get the same rewrite in UpdateNodesAfterMove.
        /// </summary>
        public override void UpdateNodesBeforeMove(TreeListNode dropNode, IEnumerable<object> items, DataControl.DropPosition position) {
            base.UpdateNodesBeforeMove(dropNode, items, position);
            if(IsDataViewSource) {
                return;
            }
            Data.DoLockedUpdateAction(() => {
                    UpdateHierarchyPropertiesOnDrop(dropNode, items, position);
                });
        }
        private void UpdateHierarchyPropertiesOnDrop(TreeListNode dropNode, IEnumerable<object> items, DataControl.DropPosition position) {
            if(!HasValidKeyProperties)
                return;
            // Inside makes the drop node the new parent, so items take its key; Before or After
            // makes them siblings, so they take the drop node's own parent key.
            object parentKey = GetValue(dropNode.Content, position == DataControl.DropPosition.Inside ? TreeList.KeyFieldName : TreeList.ParentFieldName);
            items.ForEach(item => SetValue(item, TreeList.ParentFieldName, parentKey));
        }
        /// <summary>
        /// Moving removes items from the list, so a list that cannot shrink blocks every move;
        /// Inside also needs key columns to write a parent key.
        /// </summary>
        public override bool CanMoveNode(TreeListNode dropNode, TreeListNode dragNode, DataControl.DropPosition position) {
            if(!CanRemoveFromList(ListSource)) 
                return false;
            if(position == DataControl.DropPosition.Inside && !HasValidKeyProperties)
                return false;
            return base.CanMoveNode(dropNode, dragNode, position);
        }
        public override bool CanDropItems(TreeListNode dropNode, DataControl.DropPosition position, object[] dragItems) {
            if(dragItems == null || dragItems.Length == 0 || IsReadOnlyList(ListSource)) {
                return false;
            }
            // Only the first dragged item's type is checked against the root item type.
            Type type = dragItems[0].GetType();
            return TreeList.RootNode.ItemType.IsAssignableFrom(type);
        }
        public override void UpdateNodesAfterMove(TreeListNode dropNode, IEnumerable<object> items, DataControl.DropPosition position) {
            base.UpdateNodesAfterMove(dropNode, items, position);
            if(!IsDataViewSource) {
                return;
            }
            UpdateHierarchyPropertiesOnDrop(dropNode, items, position);
        }
        /// <summary>
        /// Inclusive span of list indexes; Length counts both ends, so 3..5 has Length 3.
        /// </summary>
        internal class IdRange {
            public IdRange(int startId, int endId) {
                StartId = startId;
                EndId = endId;
            }
            public int StartId { get; set; }
            public int EndId { get; set; }
            public int Length { get { return EndId - StartId + 1; } }
        }

        /// <summary>
        /// All nodes are mapped before any linking, so a child may come before its parent in the
        /// list and still be attached.
        /// </summary>
        private void CreateDataCore() {
            bool hasKey = Data.HasValidDataColumn(TreeList.KeyFieldName);
            bool hasParentKey = Data.HasValidDataColumn(TreeList.ParentFieldName);
            var keyToNodeMap = CreateKeyToNodeMap(hasKey);
            // Without both key columns no hierarchy can be read, and every node becomes a root
            // node.
            if(!hasKey || !hasParentKey) {
                keyToNodeMap.Values.ForEach(node => Nodes.Add(node));
                return;
            }
            foreach(var nodeKey in keyToNodeMap.Keys) {
                TreeListNode currentNode = keyToNodeMap[nodeKey];
                object parentNodeKey = parentNodeKey = null;
                if(hasParentKey) {
                    parentNodeKey = GetValue(currentNode, TreeList.ParentFieldName);
                }
                // Self-parented nodes and nodes whose parent key equals a non-null RootValue go to
                // the root even when that key exists in the map.
                if(parentNodeKey != null && keyToNodeMap.ContainsKey(parentNodeKey)) {
                    if(TreeList.RootValue != null && Object.Equals(parentNodeKey, TreeList.RootValue)) {
                        Nodes.Add(currentNode);
                    } else if(keyToNodeMap[parentNodeKey] == currentNode) {
                        Nodes.Add(currentNode);
                    } else {
                        keyToNodeMap[parentNodeKey].Nodes.Add(currentNode);
                    }
                } else if(TreeList.RootValue == null || Object.Equals(parentNodeKey, TreeList.RootValue)) {
                    Nodes.Add(currentNode);
                }
            }
        }

        /// <summary>
        /// Null list entries are skipped yet still use up an index, so Id always equals the
        /// position in ListSource, not a count of items.
        /// </summary>
        private Dictionary<object, TreeListNode> CreateKeyToNodeMap(bool hasKey) {
            var keyToNodeMap = new Dictionary<object, TreeListNode>();
            int unboundKeyIndex = 0;
            for(int i = 0; i < ListSource.Count; i++) {
                var item = ListSource[i];
                if(item != null) {
                    object nodeKey;
                    if(hasKey) {
                        nodeKey = GetValue(item, TreeList.KeyFieldName);
                        // A null key or a repeated key ends the build with an ArgumentException.
                        if(nodeKey == null) {
                            throw new ArgumentException(MissingKeyExceptionText);
                        }
                        if(keyToNodeMap.ContainsKey(nodeKey)) {
                            throw new ArgumentException(String.Format(DuplicatedKeyExceptionText, nodeKey));
                        }
                    } else {
                        // Without a key column, a running counter serves as the key, so every
                        // non-null item gets a distinct entry.
                        nodeKey = unboundKeyIndex++;
                    }
                    var node = Data.CreateNode(item);
                    node.Id = i;
                    keyToNodeMap[nodeKey] = node;
                }
            }
            return keyToNodeMap;
        }

        #region Notifications
        protected override void OnCollectionChangedCore(TreeListNode parentNode, NotifyCollectionChangedEventArgs e) {
            switch(e.Action) {
                case NotifyCollectionChangedAction.Add:
                    OnItemsAdded(parentNode, e.NewStartingIndex, e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnItemsRemoved(parentNode, e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    OnItemsReplaced(parentNode, e.NewStartingIndex, e.NewItems);
                    break;
                // Move is handled like Reset: the whole tree is rebuilt instead of patched.
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Move:
                    OnReset(parentNode);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Each added item becomes a node placed by its parent key; root nodes that name it as
        /// parent are adopted, other nodes' Ids are shifted, and one Add notification lists all new
        /// nodes.
        /// </summary>
        protected virtual void OnItemsAdded(TreeListNode parentNode, int newIndex, IList newItems) {
            // Shifts every other node at or after the new position by one. Example: with Ids 0..4
            // and a node added at 2, old 2, 3 and 4 become 3, 4 and 5.
            void UpdateRootNodeIndexes(TreeListNode addedNode) {
                foreach(var node in new TreeListNodeIterator(Data.Nodes, false)) {
                    if(node != null && node != addedNode && node.Id >= addedNode.Id) {
                        node.Id++;
                    }
                }
            }
            // The owner collection is sorted with NodeComparer only when no column is sorted.
            void SortNode(TreeListNode node) {
                if(TreeList.SortedColumns.Count == 0) {
                    node.Owner?.Sort(TreeList.NodeComparer);
                }
            }
            if(newItems == null || newItems.Count == 0)
                return;
            RepopulateColumnsIfNeeded();
            var addedNodes = new List<TreeListNode>();
            bool hasKey = Data.HasValidDataColumn(TreeList.KeyFieldName);
            bool hasParentKey = Data.HasValidDataColumn(TreeList.ParentFieldName);
            Data.DoLockedUpdateAction(() => {
                    for(var i = 0; i < newItems.Count; i++) {
                        var item = newItems[i];
                        if(item != null) {
                            var node = Data.CreateNode(item);
                            node.Id = newIndex + i;
                            object key = null;
                            if(hasKey) {
                                key = GetValue(node, TreeList.KeyFieldName);
                                // A key already in the tree cannot be patched in, so the tree is
                                // rebuilt and the remaining items are skipped.
                                if(Data.FindNodeByValue(TreeList.KeyFieldName, key) != null) {
                                    OnReset(parentNode);
                                    return;
                                }
                            }
                            object parentKey = hasParentKey ? GetValue(node, TreeList.ParentFieldName) : null;
                            // A null parent key or one equal to RootValue makes a root node; an
                            // unknown parent key also ends at the root.
                            if(parentKey == null || Object.Equals(parentKey, TreeList.RootValue)) {
                                Data.Nodes.Add(node);
                            } else {
                                var parent = hasKey ? Data.FindNodeByValue(TreeList.KeyFieldName, parentKey) : null;
                                if(parent != null) {
                                    parent.Nodes.Add(node);
                                    // parentNode is reassigned so the final notification names the
                                    // parent the node actually went under.
                                    parentNode = parent;
                                } else {
                                    Data.Nodes.Add(node);
                                }
                            }
                            // A new item can be the parent that earlier root nodes were waiting
                            // for; those are moved under it.
                            if(hasKey & hasParentKey) {
                                var nodesUnderKey = GetNodesByKey(key);
                                if(nodesUnderKey.Any())
                                    MoveNodesToParent(node, nodesUnderKey);
                            }
                            UpdateRootNodeIndexes(node);
                            SortNode(node);
                            addedNodes.Add(node);
                        }
                    }
                });
            TreeList.OnNodeCollectionChanged(parentNode, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedNodes));
        }
        /// <summary>
        /// Only top-level nodes are searched, and self-parented nodes are excluded; a null key
        /// matches none.
        /// </summary>
        private List<TreeListNode> GetNodesByKey(object key) {
            return Nodes.Where(node => {
                var parentKey = GetValue(node, TreeList.ParentFieldName);
                return parentKey != null && parentKey.Equals(key) && !parentKey.Equals(GetValue(node, TreeList.KeyFieldName));
            }).ToList();
        }
        /// <summary>
        /// Each node is detached from its current owner before being attached to the new parent.
        /// </summary>
        private void MoveNodesToParent(TreeListNode parentNode, IEnumerable<TreeListNode> nodes) {
            foreach(var node in nodes) {
                node.Owner?.Remove(node);
                parentNode.Nodes.Add(node);
            }
        }
        /// <summary>
        /// Each removed item's node is found by content; its children move to the top level, then
        /// it is removed and later Ids drop by one.
        /// </summary>
        protected virtual void OnItemsRemoved(TreeListNode parentNode, IList oldItems) {
            void DecreaseNodesId(int removedId) {
                foreach(var node in new TreeListNodeIterator(Data.Nodes, false)) {
                    if(node != null && node.Id > removedId) {
                        node.Id--;
                    }
                }
            }
            if(oldItems == null || oldItems.Count == 0)
                return;
            var nodesToRemove = new List<TreeListNode>();
            Data.DoLockedUpdateAction(() => {
                    for(var i = 0; i < oldItems.Count; i++) {
                        var item = oldItems[i];
                        if(item != null) {
                                // An item with no matching node means the tree is out of step, so
                                // it is rebuilt and the rest are skipped.
                                var node = Data.FindNodeByContent(item);
                                if(node == null) {
                                    OnReset(parentNode);
                                    return;
                                }
                                nodesToRemove.Add(node);
                                var id = node.Id;
                                var nodes = node.Nodes;
                                // Children are inserted into the top-level collection at the
                                // position of the removed node's root ancestor, keeping their
                                // order.
                                var index = Data.Nodes.IndexOf(node.RootNode);
                                foreach(TreeListNode childNode in nodes) {
                                    Data.Nodes.Insert(index++, childNode);
                                }
                                var owner = node.ParentNode ?? TreeList.RootNode;
                                owner.Nodes.Remove(node);
                                DecreaseNodesId(id);
                        }
                    }
                });
            TreeList.OnNodeCollectionChanged(parentNode, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, nodesToRemove));
        }
        protected virtual void OnItemsReplaced(TreeListNode parentNode, int index, IList newItems) {
            if(newItems == null || newItems.Count == 0)
                return;
            for(var i = 0; i < newItems.Count; i++) {
                if(newItems[i] != null) {
                    // Each replacement is handled as an item change at its list index; with an
                    // unknown index (-1) GetItem returns null and nothing happens.
                    OnCollectionItemChangedCore(parentNode, index >= 0 ? index + i : -1, null);
                }
            }
        }
        /// <summary>
        /// Rebuilds the data and sends one Reset notification instead of per-node events.
        /// </summary>
        protected virtual void OnReset(TreeListNode parentNode) {
            RefreshData();
            TreeList.OnNodeCollectionChanged(parentNode, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        protected override void OnCollectionItemChangedCore(TreeListNode parentNode, int index, string propertyName) {
            var item = GetItem(index);
            if(item == null) return;
            var node = Data.FindNode((TreeListNode node) => node.Id == index);
            // Rebuilds when no node has this index, the node's content is not the list item, or
            // the change alters the hierarchy; otherwise only content is refreshed.
            if(node == null || !Object.Equals(node.Content, item) || HasToCreateData(node, propertyName)) {
                OnReset(parentNode);
                return;
            }
            TreeList.OnNodeContentChangedCore(node, propertyName);
        }
        /// <summary>
        /// A named property forces a rebuild only if it is the key or parent-key field.
        /// </summary>
        bool HasToCreateData(TreeListNode node, string propertyName) {
            if(!HasValidKeyProperties)
                return false;
            if(!String.IsNullOrEmpty(propertyName))
                return propertyName == TreeList.ParentFieldName || propertyName == TreeList.KeyFieldName;
            // With no property name, the item's parent key is compared with the key of its current
            // tree parent, or RootValue at the root. Example: a root node with RootValue null
            // whose parent key became 7 differs, so it is rebuilt.
            var parentKey = GetValue(node, TreeList.ParentFieldName);
            var nodeParentKey = node.ParentNode == null ? TreeList.RootValue : GetValue(node.ParentNode, TreeList.KeyFieldName);
            return !Object.Equals(parentKey, nodeParentKey);
        }
        /// <summary>
        /// Out-of-range indexes and a null ListSource both give null.
        /// </summary>
        object GetItem(int index) {
            return index >= 0 && ListSource?.Count > index ? ListSource[index] : null;
        }
        #endregion
        #region Nodes Operations
        /// <summary>
        /// Checks run only for edits from outside a data update: content must be set, the node must
        /// have no children, and its key must be non-null and unused.
        /// </summary>
        protected internal override void OnBeforeAddingNode(TreeListNode node) {
            if(Data.IsUpdating)
                return;
            if(node.Content == null)
                throw new ArgumentNullException("Content");
            if(node.Nodes.Count > 0)
                throw new ArgumentException(SingleNodeExceptionText);
            if(Data.HasValidDataColumn(TreeList.KeyFieldName)) {
                var key = GetValue(node.Content, TreeList.KeyFieldName);
                if(key == null) {
                    throw new ArgumentException(MissingKeyExceptionText);
                }
                if(Data.FindNodeByValue(TreeList.KeyFieldName, key) != null) {
                    throw new ArgumentException(String.Format(DuplicatedKeyExceptionText, key));
                }
            }
        }
        /// <summary>
        /// The parent key is written from the node's tree parent, RootValue at the root, and the
        /// content is appended; IList.Add's returned index becomes the Id.
        /// </summary>
        protected internal override void OnAfterAddingNode(TreeListNode node) {
            if(Data.IsUpdating || ListSource == null || ListSource.IsReadOnly)
                return;
            Data.DoLockedUpdateAction(() => {
                    if(HasValidKeyProperties) {
                        object key = node.ParentNode == null ? TreeList.RootValue : GetValue(node.ParentNode, TreeList.KeyFieldName);
                        SetValue(node.Content, TreeList.ParentFieldName, key);
                    }
                    node.Id = ListSource.Add(node.Content);
                });
        }
        protected internal override void OnBeforeRemovingNode(TreeListNode node) {
            if(node.Content == null || Data.IsUpdating || ListSource == null)
                return;
            Data.DoLockedUpdateAction(() => {
                    // The node's own Id plus the Ids gathered from its children are sorted because
                    // RemoveRanges expects ascending order.
                    var indexes = GetNodesIdList(node);
                    indexes.Sort();
                    RemoveRanges(indexes);
                });
        }
        /// <summary>
        /// Same as removing one node, but for all nodes gathered from the collection being cleared.
        /// </summary>
        protected internal override void OnBeforeClearingNodes(TreeListNode parentNode) {
            if(Data.IsUpdating || ListSource == null)
                return;
            Data.DoLockedUpdateAction(() => {
                    var indexes = GetNodesIdList(parentNode.Nodes);
                    indexes.Sort();
                    RemoveRanges(indexes);
                });
        }
        /// <summary>
        /// Expects ascending indexes; groups them into consecutive ranges, removes them from the
        /// list, then shifts the remaining Ids down.
        /// </summary>
        void RemoveRanges(List<int> indices) {
            void DecreaseNodesId(IEnumerable<IdRange> ranges) {
                foreach(var node in new TreeListNodeIterator(Data.Nodes, false)) {
                    if(node != null) {
                        var delta = GetDecreaseDelta(ranges, node.Id);
                        node.Id -= delta;
                    }
                }
            }
            // Sums the lengths of every range that starts at or below the Id. Example: removed
            // 2..4 and 7; Id 5 drops by 3 to 2, Id 9 drops by 4 to 5.
            int GetDecreaseDelta(IEnumerable<IdRange> ranges, int id) {
                int result = 0;
                foreach(var range in ranges) {
                    if(id < range.StartId)
                        continue;
                    result += range.Length;
                }
                return result;
            }
            if(ListSource == null)
                return;
            // Ranges are taken highest first, so removals never shift the indexes of ranges still
            // waiting.
            var list = GetRanges(indices).Reverse();
            foreach(var range in list) {
                // Within a range removal runs from EndId down, keeping lower indexes valid.
                for(int i = range.EndId; i >= range.StartId; i--) {
                    ListSource.RemoveAt(i);
                }
            }
            DecreaseNodesId(list);
        }
        List<int> GetNodesIdList(TreeListNodeCollection nodes) {
            var result = new List<int>();
            foreach(var node in new TreeListNodeIterator(nodes, false)) {
                if(node != null) {
                    result.Add(node.Id);
                }
            }
            return result;
        }
        /// <summary>
        /// The node's own Id goes first, ahead of its children's Ids.
        /// </summary>
        List<int> GetNodesIdList(TreeListNode node) {
            var list = GetNodesIdList(node.Nodes);
            list.Insert(0, node.Id);
            return list;
        }
        /// <summary>
        /// Merges ascending integers into runs of consecutive values. Example: 1,2,3,6,7 gives 1..3
        /// and 6..7. Empty input gives no range; a repeated value starts a new one.
        /// </summary>
        internal static IEnumerable<IdRange> GetRanges(IEnumerable<int> source) {
            IdRange? range = null;
            foreach(var value in source) {
                if(range == null) {
                    range = new IdRange(value, value);
                }else if(range.EndId == value - 1) {
                    range.EndId = value;
                } else {
                    yield return range;
                    range = new IdRange(value, value);
                }
            }
            if(range != null) {
                yield return range;
            }
        }
        #endregion
    }
}
