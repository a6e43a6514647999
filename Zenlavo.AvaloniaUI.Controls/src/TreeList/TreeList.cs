/*
 * Defines the event arguments a tree list raises, the node model, the child collection that
 * attaches nodes to a control, and a depth-first node iterator. TreeListNode keeps per-node state:
 * expansion, check state, content, image and a bound item list. It reports changes to its
 * TreeListControlBase when it has one. TreeListNodeCollection wires each inserted node and its
 * subtree into the owning control and unwires removed ones, raising change notifications around
 * each step. TreeListNodeIterator walks subtrees in pre-order with an explicit stack. Check state
 * and control ownership are pushed through subtrees with it. When recursive checking is on, check
 * state cascades down to descendants and back up through ancestors.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System.Collections.ObjectModel;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Linq;
using Avalonia.Metadata;
using System.Collections.Specialized;
using System.Linq.Expressions;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
    /// <summary>
    /// SetArgs lets one instance be refilled for another pair of nodes. It resets Result to null,
    /// so a result a handler set for one pair does not carry over to the next.
    /// </summary>
    public class TreeViewCustomSortEventArgs : EventArgs {
        public TreeViewCustomSortEventArgs(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2) {
            this.SetArgs(column, node1, node2, value1, value2);
        }
        public TreeListNode Node1 { get; private set; }
        public TreeListNode Node2 { get; private set; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        public int? Result { get; set; }

        /// <summary>
        /// Kept protected so that only the column-aware subclass exposes it, as Column.
        /// </summary>
        protected TreeListColumn ColumnCore { get; private set; }
        protected internal void SetArgs(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2) {
            this.ColumnCore = column;
            this.Node1 = node1;
            this.Node2 = node2;
            this.Value1 = value1;
            this.Value2 = value2;
            this.Result = null;
        }
        /// <summary>
        /// Drops every node, value and column reference by refilling the args with nulls.
        /// </summary>
        protected internal virtual void Clear() {
            this.SetArgs(null, null, null, null, null);
        }
    }

    public class TreeListCustomColumnSortEventArgs : TreeViewCustomSortEventArgs {
        public TreeListCustomColumnSortEventArgs(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2) : base(column, node1, node2, value1, value2) { }

        public TreeListColumn Column { get { return this.ColumnCore; } }
    }

    public class TreeListNodeEventArgs : EventArgs {
        public TreeListNodeEventArgs(TreeListNode node) {
            this.Node = node;
        }
        public TreeListNode Node { get; protected set; }
    }

    /// <summary>
    /// Allow starts as true, so a handler has to set it to false to refuse the action.
    /// </summary>
    public class TreeListNodeAllowEventArgs : TreeListNodeEventArgs {
        public bool Allow { get; set; }
        public TreeListNodeAllowEventArgs(TreeListNode node) : base(node) {
            this.Allow = true;
        }
    }

    public class TreeListFocusedNodeChangedEventArgs : RoutedEventArgs {
        public TreeListFocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) {
            Node = node;
            OldNode = oldNode;
        }
        public TreeListNode Node { get; }
        public TreeListNode OldNode { get; }
    }

    public class TreeListSelectionChangedEventArgs : RoutedEventArgs {
        public TreeListSelectionChangedEventArgs(TreeListNode node, CollectionChangeAction changeType) {
            Node = node;
            ChangeType = changeType;
        }
        public TreeListNode Node { get; }
        public CollectionChangeAction ChangeType { get; }
    }

    public class TreeListFocusedColumnChangedEventArgs : RoutedEventArgs {
        public TreeListFocusedColumnChangedEventArgs(TreeListColumn oldColumn, TreeListColumn column) {
            this.Column = column;
            this.OldColumn = oldColumn;
        }
        public TreeListColumn Column { get; }
        public TreeListColumn OldColumn { get; }
    }

    public class TreeListNodeClickEventArgs : RoutedEventArgs {
        public TreeListNodeClickEventArgs(TreeListNode node, int clickCount, bool isLeftButtonPressed) {
            this.Node = node;
            this.ClickCount = clickCount;
            this.IsLeftButtonPressed = isLeftButtonPressed;
        }
        public TreeListNode Node { get; }
        public int ClickCount { get; }
        public bool IsLeftButtonPressed { get; }
    }

    public abstract class TreeViewNodeValueEventArgs : EventArgs {
        protected TreeViewNodeValueEventArgs(TreeListNode node, object value) {
            this.Node = node;
            this.Value = value;
        }
        public TreeListNode Node { get; protected set; }
        public object Value { get; protected set; }
    }

    /// <summary>
    /// SetArgs refills the instance and resets ErrorContent to null, so an error from an earlier
    /// value is not kept.
    /// </summary>
    public class TreeViewValidateCellValueEventArgs : TreeViewNodeValueEventArgs {
        public TreeViewValidateCellValueEventArgs(TreeListNode node, object value)
            : base(node, value) { }

        public object ErrorContent { get; set; }

        internal void SetArgs(TreeListNode node, object value) {
            this.Node = node;
            this.Value = value;
            this.ErrorContent = null;
        }
    }

    public class TreeListValidateCellValueEventArgs : TreeViewValidateCellValueEventArgs {
        public TreeListValidateCellValueEventArgs(TreeListColumn column, TreeListNode node, object value) : base(node, value) {
            this.Column = column;
        }

        public TreeListColumn Column { get; private set; }

        /// <summary>
        /// Goes through the base SetArgs, so ErrorContent is cleared here too.
        /// </summary>
        internal void SetArgs(TreeListColumn column, TreeListNode node, object value) {
            this.Column = column;
            SetArgs(node, value);
        }
    }

    public class TreeViewCellValueChangedEventArgs : RoutedEventArgs {
        public TreeViewCellValueChangedEventArgs(TreeListNode node, object value, object oldValue) {
            this.Node = node;
            this.OldValue = oldValue;
            this.Value = value;
        }
        public object OldValue { get; }
        public object Value { get; }

        public TreeListNode Node { get; }
    }

    public class TreeListCellValueChangedEventArgs : TreeViewCellValueChangedEventArgs {
        public TreeListCellValueChangedEventArgs(TreeListNode node, TreeListColumn column, object value, object oldValue)
            : base(node, value, oldValue) {
            Column = column;
        }
        public TreeListColumn Column { get; }
    }

    /// <summary>
    /// Cancel starts as false; a handler sets it to true to stop the editor from being shown.
    /// </summary>
    public class TreeViewShowingEditorEventArgs : RoutedEventArgs {
        public TreeViewShowingEditorEventArgs(TreeListNode node) {
            this.Node = node;
        }
        public TreeListNode Node { get; }
        public bool Cancel { get; set; }
    }

    public class TreeListShowingEditorEventArgs : TreeViewShowingEditorEventArgs {
        public TreeListShowingEditorEventArgs(TreeListNode node, TreeListColumn column) : base(node) {
            Column = column;
        }
        public TreeListColumn Column { get; }
    }

    public class TreeViewEditorEventArgs : RoutedEventArgs {
        public TreeViewEditorEventArgs(Control editor, TreeListNode node) {
            this.Node = node;
            this.Editor = editor;
        }
        public TreeListNode Node { get; }
        public Control Editor { get; }
    }

    public class TreeListEditorEventArgs : TreeViewEditorEventArgs {
        public TreeListEditorEventArgs(Control editor, TreeListNode node, TreeListColumn column) : base(editor, node) {
            Column = column;
        }
        public TreeListColumn Column { get; }
    }

    public class TreeListNodeChangedEventArgs : EventArgs {
        public NodeChangeType ChangeType { get; }
        public TreeListNode Node { get; }
        public TreeListNodeChangedEventArgs(TreeListNode node, NodeChangeType changeType) {
            Node = node;
            ChangeType = changeType;
        }
    }

    /// <summary>
    /// The constructor is protected internal, so outside code cannot create these args. Value is
    /// the only settable part, which lets a handler replace the value it is given.
    /// </summary>
    public class TreeListUnboundColumnDataEventArgs : TreeListNodeEventArgs {
        public TreeListColumn Column { get; }
        public bool IsGettingData { get; }
        public object Value { get; set; }

        protected internal TreeListUnboundColumnDataEventArgs(TreeListNode node, TreeListColumn column, object value, bool isGettingData) : base(node) {
            Column = column;
            Value = value;
            IsGettingData = isGettingData;
        }
    }

    public class TreeViewCustomCellDisplayTextEventArgs : EventArgs {
        public TreeViewCustomCellDisplayTextEventArgs(TreeListNode node, TreeListColumn column, object value, string displayText) {
            this.SetArgs(node, column, value, displayText);
        }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        public TreeListNode Node { get; private set; }

        protected TreeListColumn ColumnCore { get; private set; }

        /// <summary>
        /// Fills every field, including DisplayText, so the same instance can be reused for another
        /// cell.
        /// </summary>
        protected internal void SetArgs(TreeListNode node, TreeListColumn column, object value, string displayText) {
            ColumnCore = column;
            Node = node;
            Value = value;
            DisplayText = displayText;
        }
        /// <summary>
        /// Releases the node, column and value references; DisplayText is left as it is.
        /// </summary>
        internal void Clear() {
            Node = null;
            ColumnCore = null;
            Value = null;
        }
    }

    public class TreeListCustomColumnDisplayTextEventArgs : TreeViewCustomCellDisplayTextEventArgs {
        public TreeListCustomColumnDisplayTextEventArgs(TreeListNode node, TreeListColumn column, object value, string displayText) : base(node, column, value, displayText) { }

        public TreeListColumn Column { get { return ColumnCore; } }
    }

    public class TreeListAutoGeneratingColumnEventArgs : EventArgs {
        public TreeListAutoGeneratingColumnEventArgs(TreeListColumn column) {
            Column = column;
        }
        public TreeListColumn Column { get; }
        public bool Cancel { get; set; }
    }

    public class TreeListCustomNodeFilterEventArgs : TreeListNodeEventArgs {
        public bool Visible { get; set; }
        public TreeListCustomNodeFilterEventArgs(TreeListNode node, bool visible) : base(node) {
            Visible = visible;
        }
        /// <summary>
        /// Clear reuses SetArgs with a null node and Visible false.
        /// </summary>
        internal void SetArgs(TreeListNode node, bool visible) {
            Node = node;
            Visible = visible;
        }
        internal void Clear() {
            SetArgs(null, false);
        }
    }

    public class TreeListCompleteDragDropEventArgs : RoutedEventArgs {
        public TreeListCompleteDragDropEventArgs(TreeListNode[] dragNodes, DragDropEffects effects) {
            DragNodes = dragNodes;
            Effects = effects;
        }
        public TreeListNode[] DragNodes { get; }
        public DragDropEffects Effects { get; }
    }

    /// <summary>
    /// A tree node whose state changes are forwarded to TreeList when the node is attached; while
    /// detached, the setters only change the fields.
    /// </summary>
    public class TreeListNode {
        TreeListNodeCollection nodes;
        bool isExpanded;
        IImage image;
        TreeListNode parentNode;
        object content;
        bool hasChildren;
        IList items;
        Type itemType;
        NotificationController notificationController;

        /// <summary>
        /// Created on first access through the virtual CreateNodeCollection, so a subclass can
        /// supply its own collection type. Reading Nodes always allocates the collection.
        /// </summary>
        public TreeListNodeCollection Nodes {
            get {
                if(nodes == null) {
                    nodes = CreateNodeCollection();
                }
                return nodes;
            }
        }
        /// <summary>
        /// Notifies the control only on a real change. The collection keeps this in sync on insert
        /// and remove, but it can also be set directly, so it may be true while Nodes is empty.
        /// IsExpanded will not expand a node while this is false.
        /// </summary>
        public bool HasChildren {
            get { return hasChildren; }
            set {
                if(hasChildren == value) return;
                hasChildren = value;
                TreeList?.OnNodeHasChildrenChanged(this);
            }
        }

        internal bool HasVisibleChildren => GetHasVisibleChildren();
        /// <summary>
        /// A visible child returns true at once. A hidden child is searched only if it is expanded;
        /// hidden, collapsed children are skipped. Example: child A is hidden and expanded, with a
        /// visible grandchild, so the result is true; if A were collapsed, the result would be
        /// false.
        /// </summary>
        bool GetHasVisibleChildren() {
            for(var i = 0; i < Nodes.Count; i++) {
                bool children = false;
                if(Nodes[i].IsVisible)
                    return true;
                else if(Nodes[i].IsExpanded)
                    children = Nodes[i].GetHasVisibleChildren();
                if(children)
                    return children;
            }
            return false;
        }
        /// <summary>
        /// Counts ancestors through the public ParentNode, which hides the internal root, so
        /// top-level nodes get level 0.
        /// </summary>
        public int Level {
            get {
                if(ParentNode == null) return 0;
                return ParentNode.Level + 1;
            }
        }
        /// <summary>
        /// Returns -1 for a hidden node; otherwise Level minus the number of hidden ancestors.
        /// Example: a node at Level 3 with one hidden ancestor gets 2. The loop walks the raw
        /// parentNode chain, so the internal root is checked as well.
        /// </summary>
        internal int VisibleLevel {
            get {
                if(!IsVisible) return -1;
                int level = this.Level;
                for(var pn = this.parentNode; pn != null; pn = pn.parentNode) {
                    if(!pn.IsVisible)
                        --level;
                }
                return level;
            }
        }
        public bool IsSelected { get { return TreeList?.IsNodeSelected(this) ?? false; } }
        /// <summary>
        /// Reports null in place of the internal IsRoot node, so top-level nodes look parentless.
        /// The raw field is still used by VisibleLevel, HasAsParent and Owner.
        /// </summary>
        public TreeListNode ParentNode {
            get {
                if(parentNode == null || !parentNode.IsRoot)
                    return parentNode;
                return null;
            }
            internal set {
                parentNode = value;
            }
        }
        public TreeListControlBase TreeList { get; internal set; }
        /// <summary>
        /// With object operands, == compares references, so assigning an equal but separately boxed
        /// value still stores it and notifies.
        /// </summary>
        public object Content {
            get { return content; }
            set {
                if(Content == value) return;
                content = value;
                TreeList?.OnNodeContentChanged(this, null);
            }
        }
        public object Tag { get; set; }
        public IImage Image {
            get { return image; }
            set {
                if(Image == value)
                    return;
                image = value;
                TreeList?.OnNodeImageChanged(this);
            }
        }
        /// <summary>
        /// Expanding is ignored when HasChildren is false, while collapsing is always attempted.
        /// Either change goes through ChangeIsExpanded, where the control can refuse it.
        /// </summary>
        public bool IsExpanded {
            get { return isExpanded; }
            set {
                if(IsExpanded == value || (value && !HasChildren))
                    return;
                ChangeIsExpanded(value);
            }
        }
        
        /// <summary>
        /// null stands for the mixed state that ProcessParentIsChecked gives a parent whose
        /// children differ.
        /// </summary>
        bool? isChecked = false;
        public bool? IsChecked {
            get { return this.isChecked; }
            // Always writes back to data. It cascades only when the attached control allows
            // recursive checking, so a detached node changes alone.
            set { SetIsChecked(value, true, TreeList?.AllowRecursiveNodeChecking ?? false); }
        }
        /// <summary>
        /// Returns false and does nothing when the value is unchanged; ProcessParentIsChecked
        /// relies on this to stop climbing. The order is: store the value, notify the control, push
        /// the value down to descendants, then recompute ancestors.
        /// </summary>
        internal bool SetIsChecked(bool? value, bool updateData, bool recursive) {
            if(IsChecked == value)
                return false;
            this.isChecked = value;
            this.TreeList?.OnNodeCheckStateChanged(this, updateData);
            if(recursive) {
                SetIsCheckedForDescendants(this, value);
                ProcessParentIsChecked(this);
            }
            return true;
        }
        /// <summary>
        /// A null argument counts as a parent of anything. Otherwise the walk follows raw parent
        /// links while the candidate is shallower than the current node. Example: the argument is
        /// at Level 1 and this node at Level 3; the walk steps to the Level 2 node, then to the
        /// Level 1 node, which matches. A node is not its own parent, because equal levels end the
        /// loop.
        /// </summary>
        public bool HasAsParent(TreeListNode node) {
            if(node == null) return true;
            var current = this;
            while(current != null && node.Level < current.Level) {
                current = current?.parentNode;
                if(current == node)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Assigning the same list does nothing. Otherwise the old list's change subscription is
        /// disposed before the new list is subscribed, and the cached item type is dropped so it is
        /// worked out again.
        /// </summary>
        internal IList Items {
            get { return items; }
            set {
                if(items == value) return;
                if(Items != null)
                    UnsubscribeNotifications();
                items = value;
                if(Items != null)
                    SubscribeNotifications(Items);
                itemType = null;
            }
        }
        /// <summary>
        /// Cached after the first read. Falls back to object when there is no list or no generic
        /// argument can be found for its type.
        /// </summary>
        internal Type ItemType => itemType ?? (itemType = GetItemType());
        Type GetItemType() {
            if(items != null) {
                Type argumentType = ListTypeHelper.GetGenericArgumentType(items.GetType());
                if(argumentType != null)
                    return argumentType;
            }
            return typeof(object);
        }
        /// <summary>
        /// Collection-level and item-level changes are forwarded to TreeList.Data with this node as
        /// the source. TreeList is read when each event arrives, so events are dropped while the
        /// node is detached.
        /// </summary>
        void SubscribeNotifications(IList items) {
            this.notificationController = NotificationController.Create(items,
                (s, e) => TreeList?.Data.OnCollectionChanged(this, e),
                (s, e) => TreeList?.Data.OnCollectionItemChanged(this, e));
        }
        void UnsubscribeNotifications() {
            this.notificationController?.Dispose();
            this.notificationController = null;
        }
        internal bool ListensToNotifications => notificationController != null;

        internal bool HasChildrenFetched { get; set; }
        internal bool IsRoot { get; set; }
        /// <summary>
        /// Climbs the public ParentNode, so it stops at a top-level node, not at the internal root.
        /// </summary>
        protected internal TreeListNode RootNode {
            get {
                var result = this;
                while(result.ParentNode != null) {
                    result = result.ParentNode;
                }
                return result;
            }
        }
        /// <summary>
        /// When attached, the control must approve through OnExpandingOrCollapsingNode before the
        /// flag changes, and it is notified after the change. A detached node just stores the
        /// value.
        /// </summary>
        protected void ChangeIsExpanded(bool value) {
            if(this.TreeList != null) {
                if(this.TreeList.OnExpandingOrCollapsingNode(this)) {
                    this.isExpanded = value;
                    this.TreeList.OnNodeExpandedOrCollapsed(this);
                }
            } else
                this.isExpanded = value;
        }

        internal Utils.Locker syncLocker = new Utils.Locker();

        /// <summary>
        /// Uses the raw parent link, so a top-level node gets the internal root's collection; null
        /// when the node has no parent.
        /// </summary>
        internal TreeListNodeCollection Owner => parentNode?.Nodes;

        internal bool HasExpandedOnFiltering { get; set; } = false;

        /// <summary>
        /// Stays -1 until the node is inserted into an attached collection, where the control's
        /// SetNodeId assigns it.
        /// </summary>
        public int Id { get; internal set; } = -1;
        public bool IsVisible { get; internal set; } = true;
        internal int Index { get; set; } = -1;
        protected virtual TreeListNodeCollection CreateNodeCollection() => new TreeListNodeCollection(this);
        public TreeListNode() {
        }

        /// <summary>
        /// Starts from the parent and stops at the first ancestor that canContinue rejects. Because
        /// ParentNode hides the internal root, that root is never visited.
        /// </summary>
        internal void IterateAncestors(Func<TreeListNode, bool> canContinue, Action<TreeListNode> action) {
            var ancestor = ParentNode;
            while(ancestor != null && canContinue(ancestor)) {
                action(ancestor);
                ancestor = ancestor.ParentNode;
            }
        }
        /// <summary>
        /// Visits every descendant in pre-order, whether expanded or not; the node itself is
        /// excluded because the walk starts from its child collection.
        /// </summary>
        internal void IterateDescendants(Action<TreeListNode> action) {
            foreach(var node in new TreeListNodeIterator(Nodes)) {
                if(node != null)
                    action(node);
            }
        }

        /// <summary>
        /// An iterator built on a node yields that node first. The node already holds the value, so
        /// SetIsChecked returns early for it. Descendants are set non-recursively, so each one does
        /// not trigger its own walk up and down.
        /// </summary>
        internal static void SetIsCheckedForDescendants(TreeListNode node, bool? value) {
            foreach(var descendant in new TreeListNodeIterator(node)) {
                descendant?.SetIsChecked(value, updateData: true, recursive: false);
            }
        }

        /// <summary>
        /// We call this for each node to find whether their IsChecked value should be determined by their children.
        /// </summary>
        internal static void ProcessParentIsChecked(TreeListNode node) {
            // A top-level node stops here, because ParentNode hides the internal root.
            TreeListNode parentNode = node.ParentNode;
            if(parentNode == null)
                return;
            // The parent's new value is the children's common value, or null if any child differs.
            // Example: children true and false make the parent null. The walk goes on upward only
            // if the parent's value changed, so it stops at the first ancestor that already
            // matches.
            bool? currentIsChecked = parentNode.Nodes[0].IsChecked;
            if(parentNode.Nodes.Any(child => child.IsChecked != currentIsChecked))
                currentIsChecked = null;

            if(parentNode.SetIsChecked(
                value: currentIsChecked, updateData: true, recursive: false)) {
                ProcessParentIsChecked(parentNode);
            }
        }
    }

    public sealed class TreeListAutoFilterNode : TreeListNode {
        public TreeListAutoFilterNode() {
        }
    }


    /// <summary>
    /// Each insert, remove and clear attaches or detaches nodes and reports the change to the
    /// owner's control.
    /// </summary>
    public class TreeListNodeCollection : Collection<TreeListNode> {
        internal TreeListNodeCollection(TreeListNode owner) {
            this.Owner = owner;
        }
        protected internal TreeListNode Owner { get; }
        /// <summary>
        /// Read from the owner every time; null while the owner is detached, in which case every
        /// notification below is skipped.
        /// </summary>
        protected TreeListControlBase TreeList => Owner.TreeList;
        /// <summary>
        /// Order: a pre-add hook, the insert, marking the owner as having children, attaching the
        /// node's whole subtree, a post-add hook, the node-changed event, and last a collection Add
        /// event carrying the index.
        /// </summary>
        protected override void InsertItem(int index, TreeListNode node) {
            TreeList?.OnBeforeAddingNode(node);
            base.InsertItem(index, node);
            this.Owner.HasChildren = true;
            this.InitNode(node);
            TreeList?.OnAfterAddingNode(node);
            TreeList?.RaiseNodeChanged(node, NodeChangeType.Add);
            this.TreeList?.OnNodeCollectionChanged(this.Owner, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, node, index));
        }
        /// <summary>
        /// The node is detached before it is removed, and HasChildren is recomputed from the
        /// remaining count. Detaching clears Items, which disposes that node's list subscription.
        /// </summary>
        protected override void RemoveItem(int index) {
            var node = this[index];
            TreeList?.OnBeforeRemovingNode(node);
            this.DeInitNode(node);
            base.RemoveItem(index);
            this.Owner.HasChildren = Count > 0;
            TreeList?.RaiseNodeChanged(node, NodeChangeType.Remove);
            this.TreeList?.OnNodeCollectionChanged(this.Owner, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, node, index));
        }
        /// <summary>
        /// Works on a copy, because base.ClearItems empties Items. All nodes are detached before
        /// the clear, Remove events are raised after it, and a single Reset event ends the
        /// operation.
        /// </summary>
        protected override void ClearItems() {
            TreeList?.OnBeforeClearingNodes(Owner);
            var nodes = new List<TreeListNode>(this.Items);
            foreach(var node in nodes) {
                DeInitNode(node);
            }
            base.ClearItems();
            foreach(var node in nodes)
                TreeList?.RaiseNodeChanged(node, NodeChangeType.Remove);
            nodes.Clear();
            this.Owner.HasChildren = false;

            TreeList?.OnNodeCollectionChanged(this.Owner, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

        }

        /// <summary>
        /// Descendants get the control and new ids but keep their own parent links, which already
        /// point inside the moved subtree. The subtree walk runs only when HasChildren is true.
        /// </summary>
        protected virtual void InitNode(TreeListNode node) {
            node.ParentNode = this.Owner;
            node.TreeList = this.TreeList;
            this.TreeList?.SetNodeId(node);
            if(node.HasChildren) {
                IterateNodes(node.Nodes, childNode => {
                    childNode.TreeList = node.TreeList;
                    node.TreeList?.SetNodeId(childNode);
                });
            }
        }

        /// <summary>
        /// Only the removed node loses its parent and Items. Its descendants lose their control
        /// reference but keep parent links and list subscriptions; their forwarded events are
        /// dropped because they read a null TreeList.
        /// </summary>
        protected virtual void DeInitNode(TreeListNode node) {
            node.ParentNode = null;
            node.Items = null;
            node.TreeList = null;
            if(node.HasChildren) {
                IterateNodes(node.Nodes, childNode => { childNode.TreeList = null; });
            }
        }

        /// <summary>
        /// Full pre-order walk of the collection's nodes and all their descendants, whatever their
        /// expansion state.
        /// </summary>
        protected void IterateNodes(TreeListNodeCollection nodes, Action<TreeListNode> action) {
            foreach(var node in new TreeListNodeIterator(nodes)) {
                action(node);
            }
        }

        /// <summary>
        /// Sorts the backing list in place; Collection&lt;T&gt; built with its parameterless
        /// constructor wraps a List&lt;T&gt;. This skips InsertItem and RemoveItem, so no add or
        /// remove notifications are raised.
        /// </summary>
        protected internal void Sort(IComparer<TreeListNode> comparer) {
            ((List<TreeListNode>)Items).Sort(comparer);
        }
        /// <summary>
        /// Returns the next sibling if there is one, otherwise the previous one, otherwise null.
        /// Example: in [A, B, C], C gives B and A gives B. A node not in the list gives index -1,
        /// which returns the first item when the list is not empty.
        /// </summary>
        internal TreeListNode GetNextOrPrevious(TreeListNode node) {
            var index = Items.IndexOf(node);
            if(index < Items.Count - 1)
                return Items[index + 1];
            if(index > 0)
                return Items[index - 1];
            return null;
        }

    }

    /// <summary>
    /// A pre-order depth-first walk that is both the enumerable and its own enumerator. Every
    /// GetEnumerator call returns the same instance, so enumerations running at the same time share
    /// one position.
    /// </summary>
    public class TreeListNodeIterator : IEnumerator<TreeListNode>, IEnumerable<TreeListNode> {
        Stack<TreeListNode> stack = new Stack<TreeListNode>();
        TreeListNode rootNode;
        TreeListNodeCollection rootNodes;
        bool onlyExpanded;

        /// <summary>
        /// The walk yields the given node first, then its descendants.
        /// </summary>
        public TreeListNodeIterator(TreeListNode rootNode, bool onlyExpanded = false) {
            this.rootNode = rootNode;
            this.onlyExpanded = onlyExpanded;
        }
        /// <summary>
        /// The walk yields the collection's nodes and their descendants, but not the collection's
        /// owner.
        /// </summary>
        public TreeListNodeIterator(TreeListNodeCollection rootNodes, bool onlyExpanded = false) {
            this.rootNodes = rootNodes;
            this.onlyExpanded = onlyExpanded;
        }
        public TreeListNode Current { get; private set; }
        /// <summary>
        /// A null Current means the walk has not started, so calling MoveNext after it has returned
        /// false starts over. With onlyExpanded set, a collapsed node is still yielded but its
        /// children are not pushed.
        /// </summary>
        public bool MoveNext() {
            if(Current == null) {
                Current = this.rootNode;
                if(Current == null && rootNodes != null) {
                    IterateChildren(rootNodes);
                    UpdateCurrent();
                }
            } else {
                if(!onlyExpanded || Current.IsExpanded) {
                    IterateChildren(Current.Nodes);
                }
                UpdateCurrent();
            }
            return Current != null;
        }
        public void Reset() {
            stack.Clear();
            Current = null;
        }
        /// <summary>
        /// Pushes in reverse order so the first child is popped first. Example: [A, B, C] is pushed
        /// as C, B, A, and A comes out next.
        /// </summary>
        void IterateChildren(TreeListNodeCollection nodes) {
            var count = nodes.Count;
            for(var i = 0; i < count; i++) {
                var node = nodes[count - 1 - i];
                stack.Push(node);
            }
        }
        void UpdateCurrent() {
            Current = (stack.Count > 0) ? stack.Pop() : null;
        }
        #region IEnumerator implementation
        object IEnumerator.Current {
            get { return this.Current; }
        }

        /// <summary>
        /// foreach disposes its enumerator, so this reset leaves the iterator ready for another
        /// pass.
        /// </summary>
        void IDisposable.Dispose() {
            this.Reset();
        }
        #endregion

        #region IEnumerable implementation
        IEnumerator<TreeListNode> IEnumerable<TreeListNode>.GetEnumerator() {
            return this;
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this;
        }
        #endregion
    }

    /// <summary>
    /// Style class names; each begins with ':', the form Avalonia uses for pseudo-classes in
    /// selectors.
    /// </summary>
    public class DataControlClasses {
        #region :selection
        public const string Selected = ":selectedState";
        public const string Focused = ":focusedState";
        public const string FocusedAndSelected = ":focusedAndSelectedState";
        public const string Editing = ":editingState";
        #endregion :selection
    }
}
