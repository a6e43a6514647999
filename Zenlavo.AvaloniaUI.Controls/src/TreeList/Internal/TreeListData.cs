/*
 * Connects a tree list control to its data. It picks a data helper from the data source:
 * hierarchical when the source yields a list and a children field name or selector is set,
 * self-reference for any other list, and unbound otherwise. Value reads and writes and collection
 * notifications are routed through that helper. It also hands out node ids, keeps node expand and
 * check state in step with bound fields, and turns the filter expression into a cached per-node
 * predicate that sets node visibility according to the control's filter mode. A data source change
 * rebuilds the helper, columns, filter predicate and nodes, in that order, under an update lock
 * that IsUpdating reports.
 */
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    public class TreeListData : IDisposable
    {
        /// <summary>
        /// GetObjectIsChecked throws an InvalidCastException with this message when the check box
        /// field holds something that cannot be unboxed to bool?.
        /// </summary>
        internal const string CheckBoxesBindingExceptionText = "CheckBoxFieldName should correspond to a Nullable Boolean or Boolean field";
        /// <summary>
        /// Ceiling for node ids, 2^30 - 1 = 1073741823. When CalculateNodeId hands out this value,
        /// every node in Nodes is renumbered from zero, so currentNodeId stays far from int
        /// overflow.
        /// </summary>
        private readonly int maxNodeId = (1 << 30) - 1;
        /// <summary>
        /// Next id to hand out. It is reset to 0 when the data source changes and when ids are
        /// recalculated.
        /// </summary>
        private int currentNodeId;
        private object dataSource;
        private readonly Locker updateLocker = new Locker();
        /// <summary>
        /// Held while check state flows from the data item to nodes. While it is held,
        /// UpdateDataObjectByNodeCheckState does not write the state back to the item.
        /// </summary>
        private readonly Locker nodeCheckStateChangingLocker = new Locker();
        /// <summary>
        /// Content of the focused node, saved before a rebuild. A non-null value means
        /// RestoreFocusedNode still has work to do.
        /// </summary>
        private object savedFocusedNodeValueKey;
        ExpressionNode filterExpression;
        /// <summary>
        /// Compiled form of filterExpression. FilterRowStub builds it lazily, and it is cleared
        /// whenever the expression or the data source changes.
        /// </summary>
        IEvalRowStub<TreeListNode, bool> filterRowStub;

        /// <summary>
        /// The helper is chosen by CreateDataHelper from DataSource, which has not been assigned
        /// yet at this point.
        /// </summary>
        public TreeListData(TreeListControlBase treeList)
        {
            TreeList = treeList;
            DataColumns = new DataColumnInfoCollection();
            DataHelper = CreateDataHelper();
        }

        public DataColumnInfoCollection DataColumns { get; }

        public TreeListNodeCollection Nodes
        {
            get { return TreeList.Nodes; }
        }

        public bool IsUnboundMode
        {
            get { return DataHelper.IsUnboundMode; }
        }

        public bool IsUpdating => updateLocker.IsLocked;

        public bool IsFocusedNodeValueModified { get; private set; }

        /// <summary>
        /// The current strategy. UpdateDataHelper disposes it and replaces it on each data source
        /// change.
        /// </summary>
        protected internal TreeListDataHelperBase DataHelper { get; private set; }

        protected internal TreeListControlBase TreeList { get; }

        protected TreeListNode FocusedNode
        {
            get { return TreeList.FocusedNode; }
        }

        protected internal TreeListVisibleNodeCollection VisibleNodes
        {
            get { return TreeList.VisibleNodes; }
        }

        protected internal SortInfoCollection SortInfos
        {
            get { return TreeList.SortedColumns; }
        }

        /// <summary>
        /// True only when CreateDataHelper picked the hierarchical helper, that is, when the source
        /// yields a list and ChildrenFieldName or ChildrenSelector is set.
        /// </summary>
        internal bool IsHierarchicalMode
        {
            get { return DataHelper is TreeListHierarchicalDataHelper; }
        }

        public void PopulateDataColumns()
        {
            // The columns are filled before the control is notified, so the control sees the new
            // column set.
            DataHelper.PopulateDataColumns();
            TreeList.OnDataColumnsPopulated();
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                // Assigning the same source skips the rebuild. Only in unbound mode are the
                // columns populated again.
                if (DataSource == value)
                {
                    if (IsUnboundMode)
                        PopulateDataColumns();
                    return;
                }
                dataSource = value;
                OnDataSourceChanged();
            }
        }

        public bool ListensToNotifications => DataHelper.ListensToNotifications;

        internal bool HasSavedFocusedNode => savedFocusedNodeValueKey != null;

        internal string ExpandStateFieldName => TreeList.ExpandStateFieldName;

        internal string CheckBoxFieldName => TreeList.CheckBoxFieldName;

        internal TreeListNode CheckingNode { get; set; }

        internal bool HasValidExpandStateFieldName => HasValidDataColumn(ExpandStateFieldName);

        internal bool HasValidCheckBoxFieldName => HasValidDataColumn(CheckBoxFieldName);

        internal bool HasValidNodeImageFieldName => HasValidDataColumn(TreeList.NodeImageFieldName);

        internal bool HasValidDataColumn(string name)
        {
            // False for a null or empty name; otherwise, whether DataColumns has an entry under
            // that name.
            return !string.IsNullOrEmpty(name) ? DataColumns[name] != null : false;
        }

        protected internal void SaveFocusedNode()
        {
            var focusedNode = TreeList.FocusedNode;
            if (focusedNode == null)
                return;
            // The item is kept rather than the node because nodes can be recreated.
            // RestoreFocusedNode later finds the new node whose content is Equals to this item.
            savedFocusedNodeValueKey = focusedNode.Content;
        }

        protected internal void RestoreFocusedNode()
        {
            if (savedFocusedNodeValueKey == null)
                return;
            // FindNodeByContent returns null when no node holds an equal item, and that null is
            // what gets passed to SetFocusedNode. Clearing the key afterwards makes a second
            // restore do nothing.
            TreeList.SetFocusedNode(FindNodeByContent(savedFocusedNodeValueKey));
            savedFocusedNodeValueKey = null;
        }

        public void RefreshData()
        {
            DataHelper.RefreshData();
        }

        protected internal void OnDataSourceChanged()
        {
            // The order matters. Ids restart at 0 for the new nodes, the helper is replaced for
            // the new source, columns and field infos are populated, and the cached filter
            // predicate is dropped because it was built against the old columns. Only then are the
            // nodes created.
            DoLockedUpdateAction(() =>
            {
                currentNodeId = 0;
                UpdateDataHelper();
                DataHelper.PopulateDataColumnsAndFieldInfos();
                ResetFilterRowStub();
                DataHelper.CreateData();
            });
        }

        public void Dispose()
        {
            DataHelper.Dispose();
            dataSource = null;
            savedFocusedNodeValueKey = null;
        }

        protected void UpdateDataHelper()
        {
            // The old helper is disposed before it is replaced, so it is no longer used once the
            // new one is in place.
            DataHelper.Dispose();
            DataHelper = CreateDataHelper();
        }

        /// <summary>
        /// For example, a list source with ChildrenFieldName "Items" gets the hierarchical helper;
        /// the same list with neither a children field name nor a selector gets the self-reference
        /// helper; a source from which no IList can be extracted gets the unbound helper.
        /// </summary>
        protected virtual TreeListDataHelperBase CreateDataHelper()
        {
            var list = ListTypeHelper.ExtractIList(DataSource);
            if (list != null)
            {
                if (!string.IsNullOrEmpty(TreeList.ChildrenFieldName) || TreeList.ChildrenSelector != null)
                    return new TreeListHierarchicalDataHelper(this, list);
                else
                    return new TreeListSelfReferenceDataHelper(this, list);
            }
            return new TreeListUnboundDataHelper(this);
        }

        public object GetCellValue(TreeListNode node, string fieldName)
        {
            return DataHelper.GetValue(node, fieldName);
        }

        public object GetKeyValue(TreeListNode node)
        {
            return GetKeyValue(node.Content);
        }

        /// <summary>
        /// When RestoreStateKeyFieldName is set, the key is that field's value on the item;
        /// otherwise the item itself is the key. DoLockedUpdateActionAndRestoreState uses this key
        /// to match saved node state after a rebuild.
        /// </summary>
        public object GetKeyValue(object item)
        {
            return !string.IsNullOrEmpty(TreeList.RestoreStateKeyFieldName)
                ? DataHelper.GetValue(item, TreeList.RestoreStateKeyFieldName)
                : item;
        }

        /// <summary>
        /// Writing to the focused node marks it as modified unless initEditing is false. The expand
        /// and check state sync paths pass false, so their writes never set
        /// IsFocusedNodeValueModified.
        /// </summary>
        public void SetCellValue(TreeListNode node, string fieldName, object value, bool initEditing = true)
        {
            if (node == FocusedNode && initEditing)
                StartFocusedNodeEditing();
            DataHelper.SetValue(node, fieldName, value);
        }

        public void StartFocusedNodeEditing()
        {
            if (FocusedNode == null)
                return;
            IsFocusedNodeValueModified = true;
        }

        public void EndFocusedNodeEditing()
        {
            // Nothing happens unless a modification is pending. The flag is cleared before the
            // control is told the content changed, with null event arguments.
            if (IsFocusedNodeValueModified && FocusedNode != null)
            {
                CancelFocusedNodeEditing();
                TreeList.OnNodeContentChangedCore(FocusedNode, null);
            }
        }

        public void CancelFocusedNodeEditing()
        {
            IsFocusedNodeValueModified = false;
        }

        internal void SetNodeId(TreeListNode node)
        {
            DataHelper.SetNodeId(node);
        }

        internal void CalculateNodeId(TreeListNode node)
        {
            // Ids run 0, 1, 2 and so on. When a node receives maxNodeId, every node reached from
            // Nodes is numbered again from 0, and currentNodeId continues after the last one.
            node.Id = currentNodeId++;
            if (node.Id >= maxNodeId)
                RecalcNodeIds(Nodes);
        }
        internal void RecalcNodeIds(TreeListNodeCollection nodes)
        {
            currentNodeId = 0;
            foreach (var node in new TreeListNodeIterator(nodes, false))
                if (node != null)
                    node.Id = currentNodeId++;
        }

        internal bool DoLockedUpdateAction(Func<bool> action)
        {
            // Runs the action under the update lock and returns the action's own result.
            return updateLocker.DoLockedAction(action);
        }
        internal void DoLockedUpdateAction(Action action)
        {
            updateLocker.DoLockedAction(action);
        }

        internal void DoLockedUpdateActionAndRestoreState(TreeListNode node, Action<TreeListNode> action)
        {
            // Under the update lock, this saves the child node states of node (keyed by
            // GetKeyValue) and the focused item, then runs the action. The finally block restores
            // both even if the action throws, and the using disposes the state after it has been
            // restored.
            updateLocker.DoLockedAction(() =>
            {
                using (var state = new TreeListNodesState(node.Nodes, n => GetKeyValue(n)))
                {
                    try
                    {
                        state.Save();
                        SaveFocusedNode();
                        action(node);
                    }
                    finally
                    {
                        state.Restore();
                        RestoreFocusedNode();
                    }
                }
            });
        }

        protected internal virtual TreeListNode CreateNode(object item)
        {
            // Virtual, so derived data classes can supply their own node objects. The id is not
            // set here; SetNodeId and CalculateNodeId do that.
            return new TreeListNode { Content = item };
        }

        internal bool OnNodeExpanding(TreeListNode node)
        {
            return DataHelper.OnNodeExpanding(node);
        }

        internal void OnNodeExpandStateChanged(TreeListNode node)
        {
            // A node's expand state is written back only when ExpandStateFieldName names an
            // existing column.
            if (!HasValidExpandStateFieldName)
                return;
            UpdateDataObjectByExpandStateFieldName(node);
        }

        public void ChangeAllNodesExpandState(bool expanded)
        {
            // Only nodes that have children are touched, and all changes happen inside one update
            // lock.
            DoLockedUpdateAction(() =>
            {
                foreach (var node in new TreeListNodeIterator(Nodes, false))
                    if (node != null && node.HasChildren)
                        node.IsExpanded = expanded;
            });
        }

        public void UpdateAllNodesExpandStateByExpandStateFieldName()
        {
            DoLockedUpdateAction(() => DataHelper.ChangeAllNodesExpandStateByExpandStatePath());
        }

        public void UpdateNodeExpandStateByExpandStateFieldName(TreeListNode node, bool update = false)
        {
            if (!HasValidExpandStateFieldName)
                return;
            UpdateNodeExpandStateByExpandStateFieldNameCore(node, update);
        }

        void UpdateDataObjectByExpandStateFieldName(TreeListNode node)
        {
            // The write runs only if the node's syncLocker is free.
            // UpdateNodeExpandStateByExpandStateFieldNameCore holds the same locker while it sets
            // IsExpanded from the field, so any write back during that time is skipped.
            node.syncLocker.DoLockedActionIfNotLocked(() =>
                SetCellValue(node, ExpandStateFieldName, node.IsExpanded, false));
        }

        internal void UpdateNodeExpandStateByExpandStateFieldNameCore(TreeListNode node, bool update = false)
        {
            // Reads the field and converts it with Convert.ChangeType, so 1 gives true and "False"
            // gives false. Null or DBNull leaves the node unchanged, and any conversion or
            // assignment exception is swallowed.
            void setExpandedInternal(TreeListNode node)
            {
                try
                {
                    var val = GetCellValue(node, this.ExpandStateFieldName);
                    if (val == null || Convert.IsDBNull(val))
                        return;
                    var isExpanded = (bool)Convert.ChangeType(val, typeof(bool));
                    node.IsExpanded = isExpanded;
                }
                catch { }
            }
            // With update set, the change runs even if the node's syncLocker is already held.
            // Otherwise it is skipped in that case.
            if (update)
                node.syncLocker.DoLockedAction(() => setExpandedInternal(node));
            else
                node.syncLocker.DoLockedActionIfNotLocked(() => setExpandedInternal(node));
        }

        internal bool ExpandToRoot(TreeListNode node)
        {
            // Every ancestor is expanded, but the node itself is not. The result is true only if
            // some ancestor's IsExpanded actually differs after the assignment. For example, a
            // collapsed grandparent gives true, while a chain that was already fully expanded
            // gives false.
            return DoLockedUpdateAction(() =>
            {
                var parent = node.ParentNode;
                var hasChanged = false;
                for (; parent != null; parent = parent.ParentNode)
                {
                    var wasExpanded = parent.IsExpanded;
                    parent.IsExpanded = true;
                    if (wasExpanded != parent.IsExpanded)
                        hasChanged = true;
                }
                return hasChanged;
            });
        }

        public TreeListNode FindNodeByContent(object value)
        {
            return FindNode(node => object.Equals(value, node.Content));
        }

        public TreeListNode FindNodeByValue(string fieldName, object value)
        {
            // object.Equals compares boxed values by type too, so an int 5 in the field does not
            // match a long 5 passed in. The first match in iteration order is returned.
            foreach (var node in new TreeListNodeIterator(Nodes, false))
                if (node != null && object.Equals(GetCellValue(node, fieldName), value))
                    return node;
            return null;
        }

        public TreeListNode FindNode(Func<TreeListNode, bool> matchFunc)
        {
            // A null predicate yields null instead of throwing.
            if (matchFunc == null)
                return null;
            foreach (var node in new TreeListNodeIterator(Nodes, false))
                if (node != null && matchFunc(node))
                    return node;
            return null;
        }

        internal void OnCollectionChanged(TreeListNode parentNode, NotifyCollectionChangedEventArgs e)
        {
            DataHelper.OnCollectionChanged(parentNode, e);
        }

        internal void OnCollectionItemChanged(TreeListNode parentNode, PropertyChangedEventArgs e)
        {
            DataHelper.OnCollectionItemChanged(parentNode, e);
        }

        internal void OnBeforeAddingNode(TreeListNode node)
        {
            // A pending edit flag on the focused node is dropped before the node set changes.
            // OnBeforeRemovingNode does the same.
            CancelFocusedNodeEditing();
            DataHelper.OnBeforeAddingNode(node);
        }

        internal void OnAfterAddingNode(TreeListNode node)
        {
            DataHelper.OnAfterAddingNode(node);
        }

        internal void OnBeforeRemovingNode(TreeListNode node)
        {
            CancelFocusedNodeEditing();
            DataHelper.OnBeforeRemovingNode(node);
        }

        internal void OnBeforeClearingNodes(TreeListNode parentNode)
        {
            DataHelper.OnBeforeClearingNodes(parentNode);
        }

        protected void FilterNodes(TreeListNodeCollection nodes, bool expressionChanged)
        {
            // Children are visited when their parent is hidden, or when the mode is not
            // ShowBranchesWithMatches. In that mode a visible match has already had its whole
            // branch set by UpdateNodeAncestorsAndDescendantsVisibility, so the branch is not
            // evaluated again.
            void FilterNodesCore(TreeListNodeCollection d)
            {
                foreach (var node in d)
                {
                    UpdateNodeVisibility(node, expressionChanged);
                    if (!node.IsVisible || TreeList.FilterMode != FilterMode.ShowBranchesWithMatches)
                        if (node.HasChildren)
                            FilterNodesCore(node.Nodes);
                }
            }
            TreeListNodeCollection PrepareNodesForFiltering(TreeListNodeCollection nodes)
            {
                // In the ancestor-dependent modes, filtering a sub-collection starts instead from
                // the collection owner's RootNode: that node is evaluated first, and then its
                // Nodes are filtered.
                if (TreeList.FilterMode == FilterMode.ShowMatchesWithAncestors ||
                    TreeList.FilterMode == FilterMode.ShowBranchesWithMatches)
                {
                    if (nodes != TreeList.Nodes)
                    {
                        var rootNode = nodes.Owner.RootNode;
                        UpdateNodeVisibility(rootNode, expressionChanged);
                        return rootNode.Nodes;
                    }
                }
                return nodes;
            }
            FilterNodesCore(PrepareNodesForFiltering(nodes));
        }

        protected virtual bool UpdateNodeVisibility(TreeListNode node, bool expressionChanged)
        {
            try
            {
                // A visible node may also reveal its ancestors and descendants, depending on the
                // mode. The return value is true for a hidden node, and any exception also counts
                // as hidden.
                node.IsVisible = CalculateNodeVisibility(node);
                if (node.IsVisible)
                    UpdateNodeAncestorsAndDescendantsVisibility(node);
                if (TreeList.ExpandNodesOnFiltering && expressionChanged)
                    UpdateNodeAncestorsExpandStateOnVisibilityChanged(node);
                return !node.IsVisible;
            }
            catch { return true; }
        }

        protected virtual bool CalculateNodeVisibility(TreeListNode node)
        {
            // The compiled predicate's result is passed to RaiseCustomNodeFilter, whose return
            // value decides the node's visibility.
            var isVisible = FilterRowStub.Eval(node);
            return TreeList.RaiseCustomNodeFilter(node, isVisible);
        }

        protected virtual void UpdateNodeAncestorsAndDescendantsVisibility(TreeListNode node)
        {
            // In every mode except ShowMatches, a visible node makes its hidden ancestors visible,
            // so the path to a match is shown.
            if (TreeList.FilterMode != FilterMode.ShowMatches)
            {
                node.IterateAncestors(parent => !parent.IsVisible, parent => { parent.IsVisible = true; });
            }
            // A match shows its branch, each descendant as far as the tree's custom node filter keeps it.
            if (TreeList.FilterMode == FilterMode.ShowBranchesWithMatches)
            {
                node.IterateDescendants(a => { a.IsVisible = TreeList.RaiseCustomNodeFilter(a, true); });
            }
        }

        protected virtual void UpdateNodeAncestorsExpandStateOnVisibilityChanged(TreeListNode node)
        {
            // The flag is reset on every call. When the node is visible and the control has a
            // filter, ancestors that have not yet been expanded by filtering are expanded, and
            // each records whether the expansion took effect.
            node.HasExpandedOnFiltering = false;
            if (node.IsVisible && TreeList.HasFilter)
            {
                updateLocker.DoLockedAction(() =>
                {
                    node.IterateAncestors(parent => !parent.HasExpandedOnFiltering, parent =>
                    {
                        parent.IsExpanded = true;
                        parent.HasExpandedOnFiltering = parent.IsExpanded;
                    });
                    // In branch mode the match itself is expanded as well, so its branch is
                    // visible.
                    if (TreeList.FilterMode == FilterMode.ShowBranchesWithMatches)
                        node.IsExpanded = true;
                });
            }
        }

        protected internal object GetUnboundData(TreeListNode node, string propertyName)
        {
            return TreeList.GetUnboundData(node, propertyName);
        }

        protected internal void SetUnboundData(TreeListNode node, string propertyName, object value)
        {
            TreeList.SetUnboundData(node, propertyName, value);
        }

        internal void RefreshChildren(TreeListNode node)
        {
            DataHelper.RefreshChildren(node);
        }

        internal void UpdateDataObjectByNodeCheckState(TreeListNode node)
        {
            // Nothing is written when there is no valid check box column, or while the
            // data-to-node direction holds its locker, which prevents a write back.
            if (!HasValidCheckBoxFieldName || nodeCheckStateChangingLocker.IsLocked)
                return;
            try
            {
                // CheckingNode marks the node being written. If the data change causes
                // UpdateNodeCheckStateByCheckBoxFieldName to be called for the same node, it
                // returns early. The finally block clears the mark even when the write fails.
                CheckingNode = node;
                SetCellValue(node, CheckBoxFieldName, node.IsChecked, false);
            }
            finally
            {
                CheckingNode = null;
            }
        }

        internal void UpdateNodeCheckStateByCheckBoxFieldName(TreeListNode node)
        {
            if (!HasValidCheckBoxFieldName || CheckingNode == node)
                return;
            // The node's state is set without writing data and without recursing into children.
            // Only when SetIsChecked reports a change is the parent's state recomputed by
            // ProcessParentIsChecked.
            nodeCheckStateChangingLocker.DoLockedActionIfNotLocked(() =>
                 { if (node.SetIsChecked(GetObjectIsChecked(node), updateData: false, recursive: false)) TreeListNode.ProcessParentIsChecked(node); });
        }

        internal void UpdateAllNodesCheckStateByCheckBoxStateFieldName()
        {
            // Each node takes its own field value non-recursively, and parents are not recomputed
            // here. Holding the locker keeps these updates from being written back to the items.
            nodeCheckStateChangingLocker.DoLockedActionIfNotLocked(() =>
            {
                foreach (var node in new TreeListNodeIterator(Nodes, false))
                    if (node != null)
                        node.SetIsChecked(GetObjectIsChecked(node), updateData: false, recursive: false);
            });
        }

        internal bool? GetObjectIsChecked(TreeListNode node)
        {
            if (!HasValidCheckBoxFieldName)
                return null;

            var val = GetCellValue(node, CheckBoxFieldName);
            // DBNull is treated as unchecked-unknown (null). The unboxing cast accepts a boxed
            // bool or null. A boxed int 1, for example, throws InvalidCastException, which is
            // rethrown with CheckBoxesBindingExceptionText.
            if (val == DBNull.Value)
                val = null;
            try
            {
                return (bool?)val;
            }
            catch (Exception ex)
            {
                if (ex is InvalidCastException)
                    throw new InvalidCastException(CheckBoxesBindingExceptionText);
            }
            return null;
        }

        internal ExpressionNode FilterExpression
        {
            get
            {
                return filterExpression;
            }
            set
            {
                // An expression equal to the current one is ignored. Any other value triggers a
                // filter pass with expressionChanged set to true.
                if (object.Equals(FilterExpression, value))
                    return;
                filterExpression = value;
                OnFilterExpressionChanged();
            }
        }

        internal IEvalRowStub<TreeListNode, bool> FilterRowStub
        {
            get
            {
                if (filterRowStub == null)
                    filterRowStub = CreateFilterRowStub();
                return filterRowStub;
            }
        }

        internal virtual IEvalRowStub<TreeListNode, bool> CreateFilterRowStub()
        {
            // With no expression, every node passes. If the expression cannot be turned into a
            // predicate, every node fails, so all nodes are hidden. Text comparisons ignore case.
            if (FilterExpression == null)
                return EvalRowStub.CreateConstEvaluator<TreeListNode, bool>(true);

            try
            {
                return EvalRowStub.CreatePredicateEvaluator<TreeListNode>(FilterExpression, (expr, propertyName) =>
                    GetFilterValueExpression(expr, propertyName), new ExpressionNodeToLinqExpressionSettings()
                    { IgnoreCase = true });
            }
            catch
            {
                return EvalRowStub.CreateConstEvaluator<TreeListNode, bool>(false);
            }
        }

        void ResetFilterRowStub()
        {
            filterRowStub = null;
        }

        void OnFilterExpressionChanged()
        {
            UpdateFilter(true);
        }

        public void UpdateFilter(bool expressionChanged)
        {
            // The cached predicate is dropped first, so the pass below compiles the current
            // expression against the current columns.
            ResetFilterRowStub();
            DoFilterNodes(Nodes, expressionChanged);
        }

        internal bool IsFiltered { get; set; }

        public bool DoFilterNodes(TreeListNodeCollection nodes, bool expressionChanged = false)
        {
            // Returns false without filtering while the control is update-locked. IsFiltered lets
            // one more pass run after the filter is removed. For example, when the filter is
            // cleared, IsFiltered is still true, so the nodes are evaluated again and IsFiltered
            // becomes false; the next call then returns false.
            if (TreeList.IsUpdateLocked)
                return false;
            if (!IsFiltered && !TreeList.HasFilter)
                return false;
            FilterNodes(nodes, expressionChanged);
            IsFiltered = TreeList.HasFilter;
            TreeList.OnAfterFilterNodes();
            return true;
        }

        public IEnumerable<ColumnFilterItem> GetColumnFilterItems(string fieldName, bool includeFilteredOut, bool roundDateTime, bool filterByDisplayText)
        {
            var info = DataColumns[fieldName];
            if (info == null)
                return Enumerable.Empty<ColumnFilterItem>();

            bool hasBlanks = false;
            var uniqueValues = new List<ColumnFilterItem>();

            foreach (var node in new TreeListNodeIterator(Nodes, true))
                if (node != null && (node.IsVisible || includeFilteredOut))
                {
                    var val = DataHelper.GetValueCore(node, info);
                    if (roundDateTime && val is DateTime)
                    {
                        var dateTime = (DateTime)val;
                        val = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
                    }
                    var displayVal = TreeList.GetCellDisplayTextCore(node, info.Name);
                    if (filterByDisplayText)
                        val = displayVal;
                    // Blank values are not listed individually. They only set hasBlanks, which
                    // adds the single Blanks entry at the end.
                    if (val == null || val == string.Empty || val is DBNull)
                        hasBlanks = true;
                    else
                        uniqueValues.Add(new ColumnFilterItem() { FilterValue = val, DisplayValue = displayVal });
                }

            var columnInfo = TreeList.ColumnsCore[info.Name];
            // Items are sorted by display text when filtering by display text or when the column's
            // ActualSortMode is DisplayText; otherwise they are sorted by the filter value.
            var sortByDisplayText = filterByDisplayText || columnInfo.ActualSortMode == SortMode.DisplayText;
            if (columnInfo.DataType == typeof(string) && TreeList.TextSortMode == TextSortMode.Alphanumeric)
            {
                Func<ColumnFilterItem, string> tfunc = sortByDisplayText ? x => x.DisplayValue : x => (string)x.FilterValue;
                uniqueValues = uniqueValues
                    .DistinctBy(x => x.FilterValue)
                    .OrderBy(tfunc, DataControl.Data.Utils.AlphanumericComparer.Default)
                    .ToList();
            }
            else
            {
                Func<ColumnFilterItem, object> tfunc = sortByDisplayText ? x => x.DisplayValue : x => x.FilterValue;
                uniqueValues = uniqueValues
                    .DistinctBy(x => x.FilterValue)
                    .OrderBy(tfunc)
                    .ToList();
            }

            if (hasBlanks)
                uniqueValues.Insert(0, new ColumnFilterItem() { DisplayValue = ControlsResources.DataControl_ColumnFilter_Blanks });
            return uniqueValues;
        }

        public IEnumerable GetColumnUniqueValues(string fieldName)
        {
            var info = DataColumns[fieldName];
            if (info == null)
                return Enumerable.Empty<object>();
            // Values are taken lazily from visible nodes in iteration order, and duplicates are
            // removed with default equality.
            return GetUniqueVisibleNodes(info).Distinct();
        }

        private Expression GetFilterValueExpression(Expression expr, string propertyName)
        {
            // Names that start with "_SrcPrf", and columns whose ColumnFilterMode is DisplayText,
            // are compared against display text. The prefix is stripped to find the column, so
            // "_SrcPrfName" filters the "Name" column's text.
            if (propertyName.StartsWith("_SrcPrf") || TreeList.ColumnsCore[propertyName]?.ColumnFilterMode == ColumnFilterMode.DisplayText)
                return GetColumnFilterDisplayTextExpression(expr, propertyName.Replace("_SrcPrf", ""));
            else
                return GetColumnFilterValueExpression(expr, propertyName);
        }

        private Expression GetColumnFilterValueExpression(Expression expr, string propertyName)
        {
            // DBNull from the helper becomes null, so a missing value compares as null in the
            // compiled predicate.
            Func<TreeListNode, string, object> f = (itemValue, fieldName) =>
            {
                var val = GetCellValue(itemValue, fieldName);
                if (val is DBNull)
                    return null;
                return val;
            };

            // Builds a call to the lambda's method on its target instance, passing the node
            // parameter expression and the property name as a constant. The value is therefore
            // read through GetCellValue each time the predicate runs.
            var getPropertyValueExpr = Expression.Call(Expression.Constant(f.Target), f.Method, expr, Expression.Constant(propertyName));
            var valueType = DataColumns[propertyName];
            // For a value-typed column, the object result is converted to the nullable form so
            // that null can take part in comparisons. For example, an int column yields a
            // conversion to int?, while an int? column stays int?.
            if (valueType != null && valueType.Type.IsValueType)
            {
                var type = valueType.Type;
                var underlyingType = Nullable.GetUnderlyingType(type) == null
                    ? typeof(Nullable<>).MakeGenericType(type) // nullable value type
                    : type;// nullable type
                return Expression.Convert(getPropertyValueExpr, underlyingType);
            }
            return getPropertyValueExpr;
        }

        private Expression GetColumnFilterDisplayTextExpression(Expression expr, string propertyName)
        {
            // The delegate captures the column, so display text is computed for each node at
            // evaluation time rather than when the predicate is built.
            var column = (TreeListColumn)TreeList.ColumnsCore[propertyName];
            return Expression.Invoke(Expression.Constant(new Func<TreeListNode, string>(node => TreeList.GetCellDisplayTextCore(node, column))), expr);
        }

        private IEnumerable<object> GetUniqueVisibleNodes(DataColumnInfo info)
        {
            // Iterated lazily, so values are read only as the caller enumerates them. Hidden and
            // null nodes are skipped.
            foreach (var node in new TreeListNodeIterator(Nodes, false))
                if (node != null && node.IsVisible)
                    yield return DataHelper.GetValueCore(node, info);
        }
    }
}
