/*
 * Builds and maintains a node tree over a hierarchical list source, where each item's children
 * come from ChildrenSelector or from the ChildrenFieldName property. With dynamic loading off, the
 * whole tree is built eagerly. Otherwise only one level is built, and children are fetched when a
 * node expands through OnNodeExpanding and CreateChildren, with the expander state guessed by
 * HasChildren. Collection notifications from item lists become node inserts, removals or rebuilds.
 * Node adds, removes and clears made outside Data.IsUpdating are written back into the parent's
 * Items list. Structural work runs inside Data.DoLockedUpdateAction, after which
 * TreeList.OnNodeCollectionChanged is raised, and the drop-helper overrides check list writability
 * and item types and rebuild the affected level after moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    public class TreeListHierarchicalDataHelper : TreeListBoundDataHelper
    {
        public TreeListHierarchicalDataHelper(TreeListData data, IList listSource) : base(data, listSource)
        {

        }
        /// <summary>
        /// True when AllowDynamicDataLoading is off, which selects the eager build path throughout
        /// this class.
        /// </summary>
        protected bool CreateAllNodes { get { return !TreeList.AllowDynamicDataLoading; } }

        /// <summary>
        /// A null ListSource returns before Nodes.Clear, so the existing nodes stay as they are.
        /// </summary>
        public override void CreateData()
        {
            if (ListSource == null) return;
            Nodes.Clear();
            if (CreateAllNodes)
                CreateAllNodesFromListSource(Data.Nodes, ListSource);
            else
                CreateNodesFromListSource(Data.Nodes, ListSource);
        }
        /// <summary>
        /// Refetches the children of one existing node into its Items and rebuilds them eagerly;
        /// RefreshChildrenCore calls it in eager mode.
        /// </summary>
        void CreateAllNodesFromListSource(TreeListNode node)
        {
            node.Items = FetchChildren(node.Content).ExtractIList();
            CreateAllNodesFromListSource(node.Nodes, node.Items);
        }

        /// <summary>
        /// Depth-first eager build in which every node is marked fetched. HasChildren comes from
        /// the real child count, and the expand state is applied only after the children exist.
        /// </summary>
        void CreateAllNodesFromListSource(TreeListNodeCollection nodes, IList listSource)
        {
            if (listSource == null) return;
            foreach (object item in listSource)
            {
                TreeListNode node = Data.CreateNode(item);
                nodes.Add(node);
                node.Items = FetchChildren(node.Content).ExtractIList();
                node.HasChildrenFetched = true;
                CreateAllNodesFromListSource(node.Nodes, node.Items);
                node.HasChildren = node.Nodes.Count > 0;
                Data.UpdateNodeExpandStateByExpandStateFieldName(node, true);
            }
        }
        /// <summary>
        /// Lazy build of a single level. HasChildren comes from the HasChildren predicate and no
        /// children are fetched yet.
        /// </summary>
        void CreateNodesFromListSource(TreeListNodeCollection nodes, IList listSource)
        {
            foreach (object item in listSource)
            {
                TreeListNode node = Data.CreateNode(item);
                node.HasChildren = HasChildren(item);
                nodes.Add(node);
                Data.UpdateNodeExpandStateByExpandStateFieldName(node, true);
            }
        }
        /// <summary>
        /// The selector wins over the field. A null or DBNull field value counts as true, and a
        /// bool is used directly. Other values go through Convert.ToBoolean, so the string "false"
        /// or the number 0 gives false, while a conversion failure falls through to true. With
        /// neither selector nor field the answer is true, so the node shows an expander until its
        /// children are fetched.
        /// </summary>
        protected virtual bool HasChildren(object content)
        {
            var selector = TreeList.ChildrenSelector;
            if (selector != null)
                return selector.HasChildren(content);
            if (!string.IsNullOrEmpty(TreeList.HasChildrenFieldName))
            {
                var value = GetValue(content, TreeList.HasChildrenFieldName);
                if (value == null || DBNull.Value.Equals(value))
                    return true;
                if (value is bool)
                    return (bool)value;
                try { return Convert.ToBoolean(value); } catch { }
            }
            return true;
        }

        /// <summary>
        /// Already-fetched nodes expand freely. Otherwise expansion is allowed only if
        /// CreateChildren reports success.
        /// </summary>
        protected internal override bool OnNodeExpanding(TreeListNode node)
        {
            if (node.HasChildrenFetched)
                return true;
            return CreateChildren(node);
        }
        internal void ReloadChildren(TreeListNode node)
        {
            node.Nodes.Clear();
            CreateChildren(node);
        }
        /// <summary>
        /// The action adds child nodes only for a non-empty list, takes HasChildren from the
        /// resulting node count, and stores Items even when it is null. It returns whether a child
        /// list exists. Sorting and filtering run only when the locked action reports success and
        /// the caller has not passed false, as RefreshChildrenCore does.
        /// </summary>
        internal bool CreateChildren(TreeListNode node, bool updateSortingAndFilter = true)
        {
            Func<bool> updateAction = () =>
            {
                IList listSource = FetchChildren(node.Content).ExtractIList();
                if (listSource != null && listSource.Count > 0)
                    CreateNodesFromListSource(node.Nodes, listSource);
                node.HasChildren = node.Nodes.Count > 0;
                node.Items = listSource;
                node.HasChildrenFetched = true;
                return node.Items != null;
            };
            if (Data.DoLockedUpdateAction(updateAction))
            {
                if (updateSortingAndFilter)
                    TreeList.SortAndFilterNodes(node.Nodes);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Null content gives null. If the children field holds a value that is not IEnumerable,
        /// the "as" cast also gives null.
        /// </summary>
        protected virtual IEnumerable FetchChildren(object content)
        {
            if (content == null)
                return null;
            var selector = TreeList.ChildrenSelector;
            if (selector != null)
                return selector.SelectChildren(content);
            if (!string.IsNullOrEmpty(TreeList.ChildrenFieldName))
                return GetValue(content, TreeList.ChildrenFieldName) as IEnumerable;
            return null;
        }

        /// <summary>
        /// Move and Reset both rebuild the parent's children, and Replace is handled as an item
        /// change. Any other action is ignored.
        /// </summary>
        protected override void OnCollectionChangedCore(TreeListNode parentNode, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnItemsAdded(parentNode, e.NewStartingIndex, e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnItemsRemoved(parentNode, e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    OnItemsReplaced(parentNode, e.NewStartingIndex, e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    OnReset(parentNode);
                    break;
            }
        }

        /// <summary>
        /// Each non-null new item goes to the item-changed handler with a null property name. If
        /// the node at that index still holds the old item, no node matches and the parent's
        /// children are rebuilt. A negative index maps to -1, which finds no list item, so nothing
        /// happens.
        /// </summary>
        protected virtual void OnItemsReplaced(TreeListNode parentNode, int index, IList newItems)
        {
            if (newItems == null || newItems.Count == 0)
                return;
            for (int i = 0; i < newItems.Count; i++)
            {
                if (newItems[i] != null)
                    OnCollectionItemChangedCore(parentNode, index >= 0 ? index + i : -1, null);
            }
        }
        /// <summary>
        /// New nodes are built eagerly or lazily depending on the mode. They are inserted at
        /// newIndex + i to follow list order, or appended when the index is negative, and null
        /// items are skipped.
        /// </summary>
        protected virtual void OnItemsAdded(TreeListNode parentNode, int newIndex, IList newItems)
        {
            if (newItems == null || newItems.Count == 0)
                return;

            RepopulateColumnsIfNeeded();
            List<TreeListNode> addedNodes = new List<TreeListNode>();
            Data.DoLockedUpdateAction(() =>
            {
                for (int i = 0; i < newItems.Count; i++)
                {
                    object item = newItems[i];
                    if (item == null)
                        continue;
                    TreeListNode node = Data.CreateNode(item);
                    if (CreateAllNodes)
                    {
                        IList items = FetchChildren(node.Content).ExtractIList();
                        node.Items = items;
                        CreateAllNodesFromListSource(node.Nodes, items);
                        node.HasChildrenFetched = true;
                    }
                    else
                        node.HasChildren = HasChildren(item);
                    if (newIndex >= 0)
                        parentNode.Nodes.Insert(newIndex + i, node);
                    else
                        parentNode.Nodes.Add(node);
                    addedNodes.Add(node);
                }
            });
            // The event lists only the nodes that were actually created, and it is raised after
            // the locked update ends.
            TreeList.OnNodeCollectionChanged(parentNode, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedNodes));
        }
        /// <summary>
        /// Returns null for a null or empty list. Nodes are matched through the list's Contains on
        /// their Content.
        /// </summary>
        internal static List<TreeListNode> GetNodesByItems(TreeListNode parentNode, IList removedItems)
        {
            if (removedItems == null || removedItems.Count == 0)
                return null;
            return parentNode.Nodes.Where(x => removedItems.Contains(x.Content)).ToList();
        }
        /// <summary>
        /// Tries the node at the given index first and falls back to a linear search using
        /// Object.Equals.
        /// </summary>
        internal static TreeListNode FindNodeByItem(TreeListNode parentNode, int index, object item)
        {
            if (index >= 0 && index < parentNode.Nodes.Count)
            {
                TreeListNode node = parentNode.Nodes[index];
                if (Object.Equals(node.Content, item))
                    return node;
            }
            return parentNode.Nodes.FirstOrDefault(x => Object.Equals(x.Content, item));
        }
        protected virtual void OnItemsRemoved(TreeListNode parentNode, IList removedItems)
        {
            List<TreeListNode> nodesToRemove = GetNodesByItems(parentNode, removedItems);
            if (nodesToRemove == null || nodesToRemove.Count == 0)
                return;
            Data.DoLockedUpdateAction(() =>
            {
                nodesToRemove.ForEach(node => parentNode.Nodes.Remove(node));
            });
            TreeList.OnNodeCollectionChanged(parentNode, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, nodesToRemove));
        }
        bool IsChildrenField(string fieldName)
        {
            return !string.IsNullOrEmpty(fieldName) &&
                (fieldName == TreeList.ChildrenFieldName || fieldName == TreeList.HasChildrenFieldName);
        }
        /// <summary>
        /// A null or empty property name, or a children-related field, rebuilds an already-fetched
        /// node's children; an unfetched node only has HasChildren recomputed. If no node matches
        /// the item, the parent's children are rebuilt. Otherwise the content-changed notification
        /// follows.
        /// </summary>
        protected override void OnCollectionItemChangedCore(TreeListNode parentNode, int index, string propertyName)
        {
            object item = GetListItem(parentNode, index);
            if (item == null)
                return;
            TreeListNode node = FindNodeByItem(parentNode, index, item);
            if (node == null)
            {
                OnReset(parentNode);
                return;
            }
            if (string.IsNullOrEmpty(propertyName) || IsChildrenField(propertyName))
            {
                if (node.HasChildrenFetched)
                    OnReset(node);
                else
                    node.HasChildren = HasChildren(item);
            }
            TreeList.OnNodeContentChangedCore(node, propertyName);
        }
        /// <summary>
        /// Returns null when the node has no Items list or the index is out of range.
        /// </summary>
        object GetListItem(TreeListNode parentNode, int index)
        {
            IList items = GetItemsFromNode(parentNode);
            if (items == null || index < 0 || index >= items.Count)
                return null;
            return items[index];
        }
        IList GetItemsFromNode(TreeListNode node)
        {
            return node.Items;
        }
        protected virtual void OnReset(TreeListNode node)
        {
            Data.DoLockedUpdateAction(() =>
            {
                OnResetCore(node);
            });
            TreeList.OnNodeCollectionChanged(node, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        /// <summary>
        /// The root is rebuilt through RefreshData. Any other node rebuilds its children through
        /// DoLockedUpdateActionAndRestoreState.
        /// </summary>
        void OnResetCore(TreeListNode node)
        {
            if (node.IsRoot)
            {
                RefreshData();
                return;
            }
            Data.DoLockedUpdateActionAndRestoreState(node, parent => RefreshChildrenCore(parent));
        }
        /// <summary>
        /// Rebuilds the children without the state-restoring wrapper that OnReset uses for non-root
        /// nodes.
        /// </summary>
        protected internal override void RefreshChildren(TreeListNode node)
        {
            Data.DoLockedUpdateAction(() =>
            {
                RefreshChildrenCore(node);
            });
            TreeList.OnNodeCollectionChanged(node, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        /// <summary>
        /// In lazy mode, HasChildren is recomputed and children are created only when it is true,
        /// without sorting or filtering at this point.
        /// </summary>
        void RefreshChildrenCore(TreeListNode node)
        {
            node.Nodes.Clear();
            if (CreateAllNodes)
                CreateAllNodesFromListSource(node);
            else
            {
                node.HasChildren = node.Content != null && HasChildren(node.Content);
                if (node.HasChildren)
                    CreateChildren(node, false);
            }
        }

        /// <summary>
        /// Outside data updates, a node added to the tree must carry Content and must not have
        /// child nodes yet.
        /// </summary>
        protected internal override void OnBeforeAddingNode(TreeListNode node)
        {
            if (Data.IsUpdating) return;
            if (node.Content == null)
                throw new ArgumentNullException("Content");
            if (node.Nodes.Count > 0)
                throw new ArgumentException(SingleNodeExceptionText);
        }

        /// <summary>
        /// Top-level nodes have a null ParentNode, so the root node stands in as their parent.
        /// </summary>
        TreeListNode GetParentNode(TreeListNode node) => node.ParentNode ?? TreeList.RootNode;

        /// <summary>
        /// Writes the new node's Content into the parent's Items list unless that list is missing
        /// or read-only; in lazy mode it first sets HasChildren from the content.
        /// </summary>
        protected internal override void OnAfterAddingNode(TreeListNode node)
        {
            if (Data.IsUpdating) return;
            if (! CreateAllNodes)
                node.HasChildren = HasChildren(node.Content);
            IList items = GetItemsFromNode(GetParentNode(node));
            if (items == null || IsReadOnlyList(items))
                return;
            Data.DoLockedUpdateAction(() =>
            {
                items.Add(node.Content);
            });
        }
        /// <summary>
        /// Removes the node's Content from the parent's Items list when that list allows removal,
        /// skipping nodes with null Content.
        /// </summary>
        protected internal override void OnBeforeRemovingNode(TreeListNode node)
        {
            if (node.Content == null || Data.IsUpdating) return;
            IList items = GetItemsFromNode(GetParentNode(node));
            if (items == null || !CanRemoveFromList(items))
                return;
            Data.DoLockedUpdateAction(() =>
            {
                items.Remove(node.Content);
            });
        }
        protected internal override void OnBeforeClearingNodes(TreeListNode parentNode)
        {
            if (Data.IsUpdating) return;
            IList items = GetItemsFromNode(parentNode);
            // Clearing a parent's nodes also clears its item list unless it is read-only or of
            // fixed size, as an array is.
            if (items == null || items.IsReadOnly || items.IsFixedSize)
                return;
            Data.DoLockedUpdateAction(() =>
            {
                items.Clear();
            });
        }

        /// <summary>
        /// Applies the expand state to each entry of the top-level Nodes collection instead of
        /// using the iterator the base uses.
        /// </summary>
        protected internal override void ChangeAllNodesExpandStateByExpandStatePath()
        {
            Nodes.ForEach(node => Data.UpdateNodeExpandStateByExpandStateFieldNameCore(node, false));
        }
        protected internal override void SetNodeId(TreeListNode node)
        {
            Data.CalculateNodeId(node);
        }
        #region DropDataHelper
        /// <summary>
        /// A null node means the root ListSource. A node without Items has its children fetched
        /// first, which also sorts and filters them.
        /// </summary>
        public override IList GetDropItemsSourceFromNode(TreeListNode node)
        {
            if (node == null)
                return ListSource;
            if (node.Items != null)
                return node.Items;
            CreateChildren(node);
            return node.Items;
        }
        /// <summary>
        /// Looks in the parent's Items, or in ListSource for a top-level node. The result is -1
        /// when the list is missing or does not contain the content.
        /// </summary>
        public override int GetListSourceIndexByNode(TreeListNode node)
        {
            IList listSource = node.ParentNode == null ? ListSource : node.ParentNode.Items;
            if (listSource == null)
                return -1;
            return listSource.IndexOf(node.Content);
        }
        public override object GetItemFromNode(TreeListNode node)
        {
            return node.Content;
        }
        /// <summary>
        /// Inside drops append after the drop node's existing children. Otherwise the base index is
        /// reduced by each dragged node from the same owner collection that sits before it. For
        /// example, dropping After the node at index 5 (ascending) gives 6, and two dragged
        /// siblings at 1 and 3 bring it down to 4.
        /// </summary>
        public override int CalculateInsertIndex(TreeListNode dropNode, IEnumerable<TreeListNode> dragNodes, DropPosition position)
        {
            if (position == DropPosition.Inside && dropNode != null)
                return dropNode.Items?.Count ?? 0;
            int index = base.CalculateInsertIndex(dropNode, dragNodes, position);
            return index - (dragNodes?.Where(node => node.Owner == (dropNode != null ? dropNode.Owner : TreeList.Nodes) && GetListSourceIndexByNode(node) < index).Count() ?? 0);
        }
        /// <summary>
        /// The target list (the drop node's for Inside, otherwise its parent's) must be writable.
        /// The drag node's parent list must allow removal, and the drop node parent's ItemType must
        /// accept the drag node parent's ItemType.
        /// </summary>
        public override bool CanMoveNode(TreeListNode dropNode, TreeListNode dragNode, DropPosition position)
        {
            var dropnodeParentNode = GetParentNode(dropNode);
            var parentNode = position == DropPosition.Inside ? dropNode : dropnodeParentNode;
            if (IsReadOnlyList(GetItemsFromNode(parentNode)))
                return false;
            var dragnodeParentNode = GetParentNode(dragNode);
            if (!CanRemoveFromList(GetItemsFromNode(dragnodeParentNode)))
                return false;
            if (!dropnodeParentNode.ItemType.IsAssignableFrom(dragnodeParentNode.ItemType))
                return false;
            return base.CanMoveNode(dropNode, dragNode, position);
        }
        /// <summary>
        /// Only the first dragged item's type is checked against the drop node parent's ItemType.
        /// </summary>
        public override bool CanDropItems(TreeListNode dropNode, DropPosition position, object[] dragItems)
        {
            if (dragItems == null || dragItems.Length == 0)
                return false;
            var parentNode = GetParentNode(dropNode);
            var type = dragItems[0].GetType();
            if (! parentNode.ItemType.IsAssignableFrom(type))
                return false;
            var node = position == DropPosition.Inside ? dropNode : parentNode;
            return !IsReadOnlyList(GetItemsFromNode(node));
        }
        /// <summary>
        /// Before/After moves rebuild the whole sibling level: the entire data set for top-level
        /// nodes, or the parent's children otherwise. Inside moves trigger no rebuild here.
        /// </summary>
        public override void UpdateNodesAfterMove(TreeListNode dropNode, IEnumerable<object> items, DropPosition position)
        {
            if (position == DropPosition.Inside)
                return;
            Data.DoLockedUpdateAction(() =>
            {
                var parentNode = GetParentNode(dropNode);
                if (parentNode.IsRoot)
                    CreateData();
                else
                    ReloadChildren(parentNode);
            });
        }
        #endregion
    }
}
