/*
 * Turns a list data source into the rows a grid shows. It filters and sorts source indexes into a
 * row list, builds a pre-order list of group nodes over that list, and flattens expanded groups
 * into visible items, computing total and per-group summaries along the way. Three index spaces
 * are in play: source indexes into DataSource; row indexes, which are positions in
 * VisibleSourceIndexes when non-negative, -i-1 for group node i, and int.MinValue for none; and
 * visible indexes, which are positions in VisibleItems, or equal to row indexes when nothing is
 * grouped. UpdateData rebuilds everything in a fixed order, while collection and item
 * notifications patch indexes, groups, summaries, selection and focus in place. Large lists are
 * sorted across parallel tasks, and filtering uses a lazily built predicate over source indexes.
 */
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;
using Zenlavo.AvaloniaUI.Controls.DataControl.Summaries.Internal;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data
{
    /// <summary>
    /// Callers tell group rows from data rows by sign, since group row indexes are always negative;
    /// IsGroupRow adds the range check against GroupNodes.
    /// </summary>
    public class DataController : DataControllerBase
    {
        /// <summary>
        /// Threshold used twice: sources of at least this size get SmartVisibleSourceIndexes, and
        /// lists of at least this size are sorted in parallel when no custom sorting handler is
        /// set.
        /// </summary>
        private const int LargeDataSourceCount = 10000;
        /// <summary>
        /// Sentinel row index for the auto filter row: GetRowIndex passes it through unchanged and
        /// GetItemByRowIndex maps it to null.
        /// </summary>
        private const int AutoFilterRowIndex = -2147483548;

        /// <summary>
        /// Subscription to the current DataSource. It is replaced in OnDataSourceChanged, and
        /// ListensToNotifications reports whether it exists.
        /// </summary>
        NotificationController notificationController;
        /// <summary>
        /// Set when the source offered no property descriptors, so the next UpdateData or item
        /// addition retries column population.
        /// </summary>
        bool repopulateColumnsRequested;
        /// <summary>
        /// Total summary results keyed by summary item. They are cleared and rebuilt on full
        /// rebuilds and structural changes, and patched per field after cell edits.
        /// </summary>
        readonly Dictionary<SummaryItem, Summary> totalSummaries;

        /// <summary>
        /// Raised after each non-empty batch of total summaries is rebuilt, including the partial
        /// rebuilds that follow a cell edit.
        /// </summary>
        public EventHandler<EventArgs> TotalSummariesChanged;
        void RaiseTotalSummariesChanged()
        {
            TotalSummariesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts with empty group and visible item lists; VisibleSourceIndexes wraps a null source
        /// until the first rebuild.
        /// </summary>
        public DataController(IDataControl dataControl) : base(dataControl)
        {
            GroupNodes = new List<GroupNode>();
            VisibleItems = new List<int>();
            ItemsComparer = new GridItemsComparer(dataControl);
            VisibleSourceIndexes = new ExactVisibleSourceIndexes(null);
            RowsState = new DataControllerRowsState(this);

            totalSummaries = [];
        }

        /// <summary>
        /// Adds one data column per property descriptor of the source, then the data control's
        /// unbound columns. Nothing is added without a source.
        /// </summary>
        protected override void PopulateDataColumnsCore()
        {
            if (DataSource == null)
                return;
            PropertyDescriptorCollection properties = ListTypeHelper.GetDescriptorCollectionFromList(DataSource);
            // A null descriptor collection marks the columns as incomplete, so that
            // RepopulateColumnsIfNeeded tries again later; unbound columns are still added now.
            repopulateColumnsRequested = properties == null;
            if (properties != null)
                foreach (PropertyDescriptor property in properties)
                    DataColumns.Add(DataControl.CreateDataColumn(new PropertyDescriptorWrapper(property)));
            foreach (PropertyDescriptor col in DataControl.GetUnboundColumnDescriptors())
                DataColumns.Add(DataControl.CreateDataColumn(col));
        }

        /// <summary>
        /// Called at the start of UpdateData and OnItemAdded, so columns that were missing at bind
        /// time appear once the source can describe its items.
        /// </summary>
        protected internal void RepopulateColumnsIfNeeded()
        {
            if (!repopulateColumnsRequested)
                return;
            PopulateDataColumnsAndFieldInfos();
        }

        public override bool ListensToNotifications => notificationController != null;

        GridItemsComparer ItemsComparer { get; }
        internal DataControllerRowsState RowsState { get; }

        public IVisibleSourceIndexes VisibleSourceIndexes { get; private set; }
        public IList<int> VisibleItems { get; private set; }
        /// <summary>
        /// Group nodes in pre-order; the node at position i has group row index -i-1.
        /// </summary>
        public IList<GroupNode> GroupNodes { get; }

        /// <summary>
        /// When set, every group that is built or added starts expanded, regardless of any saved
        /// state.
        /// </summary>
        public bool AutoExpandAllGroups { get; set; }

        /// <summary>
        /// When nothing is grouped, VisibleItems stays empty and the count falls back to
        /// VisibleSourceIndexes. Example: two leaf groups, the first expanded with 3 rows and the
        /// second collapsed, give 5 visible rows.
        /// </summary>
        public int VisibleRowCount => VisibleItems.Count <= 0 ? VisibleSourceIndexes.Count : VisibleItems.Count;

        public int RowCount => DataSource?.Count ?? 0;

        /// <summary>
        /// Counts every filtered data row, whatever the collapse state of groups, unlike
        /// VisibleRowCount.
        /// </summary>
        public int TotalVisibleRowCount => VisibleSourceIndexes.Count;

        protected IDataControlSelectionController SelectionController => DataControl.SelectionController;

        /// <summary>
        /// Disposing the old controller first keeps events from the previous source out of the base
        /// rebuild. The filter stub is dropped so that the next evaluation builds it against the
        /// new columns.
        /// </summary>
        protected internal override void OnDataSourceChanged()
        {
            notificationController?.Dispose();
            notificationController = null;

            base.OnDataSourceChanged();

            if (DataSource != null)
                notificationController = NotificationController.Create(DataSource, OnCollectionChanged, OnItemChanged);

            ResetFilterRowStub();
        }

        /// <summary>
        /// True when there is neither a filter nor any sort info. In that case VisibleSourceIndexes
        /// is the exact list over the whole source, and add, remove and move notifications only
        /// shift selection and focus.
        /// </summary>
        bool IsPlainSource { get => !DataControl.HasFilter && DataControl.SortInfos.Count == 0; }
        /// <summary>
        /// Full rebuild, and does nothing while the data control's update is locked. The steps must
        /// run in this order: group nodes are carved out of the sorted VisibleSourceIndexes, group
        /// summaries and VisibleItems read those nodes, and RowsState.Restore runs last so that
        /// saved focus and expansion map onto the new rows.
        /// </summary>
        public virtual void UpdateData(bool restoreState = true)
        {
            if (DataControl.IsUpdateLocked)
                return;
            RepopulateColumnsIfNeeded();

            // With false, Restore below still runs, using whatever state was saved last.
            if (restoreState)
                RowsState.Save();

            // The selection is cleared and partly rebuilt inside a batch. Comparing the counts
            // afterwards commits the batch with EndSelection only when the count changed, and
            // cancels it otherwise.
            int sCount = SelectionController.Count;
            try
            {
                SelectionController.BeginSelection();
                // CreateGroupInfo reselects group rows from RowsState, so the selection must be
                // cleared before BuildGroupNodes runs.
                SelectionController.ClearSelection();
                BuildVisibleSourceIndexes();
                totalSummaries.Clear();
                BuildTotalSummaries(DataControl.TotalSummaries);
                BuildGroupNodes();

                BuildVisibleItems();

                RowsState.Restore();
            }
            finally
            {
                if (sCount != SelectionController.Count)
                    SelectionController.EndSelection();
                else
                    SelectionController.CancelSelection();
            }
        }

        /// <summary>
        /// Returns null for an item that was not built, such as one that was not among the total
        /// summaries at the last rebuild.
        /// </summary>
        public object GetTotalSummaryValue(SummaryItem sumItem)
        {
            if (!totalSummaries.TryGetValue(sumItem, out Summary sumValue))
                return null;
            return sumValue.GetValue();
        }

        internal object GetRowKey(int sourceIndex)
        {
            return GetItemBySourceIndex(sourceIndex);
        }

        /// <summary>
        /// Plain or null sources keep the exact index list over the whole source without building a
        /// list. Otherwise the source is filtered, then sorted, and wrapped in a Simple or a Smart
        /// index list.
        /// </summary>
        void BuildVisibleSourceIndexes()
        {
            ExactVisibleSourceIndexes isitemp = new ExactVisibleSourceIndexes(DataSource);

            if (IsPlainSource || DataSource == null)
            {
                VisibleSourceIndexes = isitemp;
                return;
            }

            var list = (DataControl.HasFilter
                    ? isitemp.GetEnumerable().Where(x => IsFitFilterCriteria(x))
                    : isitemp.GetEnumerable()
                ).ToList();

            if (DataControl.SortInfos.Count > 0)
                SortList(list);

            // The choice depends on the size of the whole source, not of the filtered list. For
            // example, a source of 20,000 items filtered down to 50 still gets
            // SmartVisibleSourceIndexes.
            if (DataSource.Count < LargeDataSourceCount)
                VisibleSourceIndexes = new SimpleVisibleSourceIndexes(list);
            else
                VisibleSourceIndexes = new SmartVisibleSourceIndexes(list, DataSource.Count, 1000);
        }

        /// <summary>
        /// Covers all filtered rows, row indexes 0 to TotalVisibleRowCount - 1, including those in
        /// collapsed groups. An empty item sequence returns early and raises no event. Entries for
        /// the given items are overwritten and the others are kept.
        /// </summary>
        void BuildTotalSummaries(IEnumerable<SummaryItem> sumItems)
        {
            if (!sumItems.Any())
                return;
            foreach (var (summary, value) in AccumulateSummaries(sumItems, 0, TotalVisibleRowCount - 1))
                totalSummaries[summary] = value;
            RaiseTotalSummariesChanged();
        }

        /// <summary>
        /// The shared counter numbers the nodes in the order CreateGroupInfo adds them.
        /// </summary>
        void BuildGroupNodes()
        {
            GroupNodes.Clear();
            if (DataControl.GroupCount > 0)
            {
                int gIndex = 0;
                CreateGroupInfo(0, VisibleSourceIndexes.Count - 1, null, 0, ref gIndex);
            }
        }

        /// <summary>
        /// Splits rows startIndex..endIndex into runs of equal values of the level's field and adds
        /// one node per run before recursing into it. GroupNodes therefore ends up in pre-order,
        /// with each node followed by all its descendants, and groupIndex equals the node's
        /// position. Example: values A, A, B at level 0 produce A for rows 0..1 and B for row 2.
        /// </summary>
        void CreateGroupInfo(int startIndex, int endIndex, GroupNode parentNode, int level, ref int groupIndex)
        {
            // Guard against a group level that has no sort info.
            if (level >= SortInfos.Count)
                return;

            int index = startIndex;
            while (index <= endIndex)
            {
                var sortInfo = DataControl.SortInfos[level];
                int sourceIndex = VisibleSourceIndexes[index];
                var item = GetItemBySourceIndex(sourceIndex);
                object value = GetCellValue(item, sortInfo.FieldName);

                GroupNode node = new GroupNode(level, value, sortInfo.FieldName, parentNode, index);
                GroupNodeKey nodeKey = new GroupNodeKey(node);
                // Expansion and selection saved by RowsState are looked up by a key built from the
                // node, so a group keeps them across rebuilds when its key matches.
                // AutoExpandAllGroups overrides a saved collapsed state.
                var nodeState = RowsState.GetGroupNodeState(nodeKey);
                node.IsExpanded = AutoExpandAllGroups || nodeState.IsExpanded;
                if (nodeState.IsSelected)
                    DataControl.SelectionController.SelectItem(-groupIndex - 1);

                // If the saved focused row was this group, its row index is moved to the group's
                // new row index.
                if (RowsState.FocusedRowKey != null)
                {
                    GroupNodeKey focusedRowKey = RowsState.FocusedRowKey.RowKey as GroupNodeKey;
                    if (focusedRowKey != null && focusedRowKey.Equals(nodeKey))
                        RowsState.FocusedRowKey.RowIndex = -groupIndex - 1;
                }

                GroupNodes.Add(node);
                groupIndex++;

                // Relies on sorting having made equal values contiguous. ChildCount is therefore
                // the number of data rows in the group at every level, not the number of
                // subgroups.
                int newEndIndex = FindInsertedGroupLastIndex(index, endIndex, sourceIndex, value, sortInfo);
                node.ChildCount = newEndIndex - index + 1;

                if (level < DataControl.GroupCount - 1)
                    CreateGroupInfo(index, newEndIndex, node, level + 1, ref groupIndex);

                // Each group's summaries cover every data row of its run, including the rows of
                // nested groups.
                BuildGroupSummaries(node, DataControl.GroupSummaries, index, newEndIndex);

                index = index + node.ChildCount;
            }
        }

        void BuildGroupSummaries(GroupNode groupNode, IEnumerable<SummaryItem> sumItems, int firstIndex, int lastIndex)
        {
            if (sumItems.Any())
                foreach (var (summary, value) in AccumulateSummaries(sumItems, firstIndex, lastIndex))
                    groupNode.AddSummary(summary, value);
        }

        /// <summary>
        /// firstIndex and lastIndex are inclusive row indexes. Built-in summaries accumulate each
        /// row's cell value. Custom summaries get a single value from the data control's
        /// CustomSummary for the whole row range and accumulate it once. With lastIndex =
        /// firstIndex - 1, as for an empty total, built-in items accumulate nothing and custom
        /// items receive an empty range.
        /// </summary>
        List<(SummaryItem, Summary)> AccumulateSummaries(IEnumerable<SummaryItem> sumItems, int firstIndex, int lastIndex)
        {
            var sumList = sumItems.Select(x => (x, Summary.CreateInstance(x.SummaryType))).ToList();
            for (int i = firstIndex; i <= lastIndex; i++)
            {
                foreach (var (sumI, sumV) in sumList.Where(x => !x.Item1.IsCustom))
                {
                    object value = GetCellValue(i, sumI.FieldName);
                    sumV.Accumulate(value);
                }
            }
            foreach (var (sumI, sumV) in sumList.Where(x => x.Item1.IsCustom))
            {
                object value = DataControl.CustomSummary(sumI, Enumerable.Range(firstIndex, lastIndex - firstIndex + 1));
                sumV.Accumulate(value);
            }
            return sumList;
        }

        /// <summary>
        /// Decides whether the row at sourceIndex2 falls in the same group as value1, which was
        /// read from sourceIndex1. In Custom sort mode the data control's CustomColumnGroup can
        /// decide. A null answer falls back to object.Equals, so a boxed 1 and 1L form different
        /// groups.
        /// </summary>
        bool CompareGroupValues(IDataFieldInfo dataFieldInfo, int sourceIndex1, int sourceIndex2, object value1)
        {
            if (sourceIndex1 == sourceIndex2)
                return true;

            object item = GetItemBySourceIndex(sourceIndex2);
            object value2 = GetCellValue(item, dataFieldInfo.FieldName);

            if (dataFieldInfo.ActualSortMode == SortMode.Custom)
            {
                var result = DataControl.CustomColumnGroup(dataFieldInfo, sourceIndex1, sourceIndex2, value1, value2);
                if (result.HasValue)
                    return result.Value;
            }

            return object.Equals(value1, value2);
        }

        public bool IsGroupRowExpanded(int rowIndex)
        {
            return IsGroupRow(rowIndex) && GetGroupNode(rowIndex).IsExpanded;
        }

        /// <summary>
        /// Only a collapsed group row changes. VisibleItems is rebuilt so that the rows now shown
        /// get visible indexes.
        /// </summary>
        public void ExpandGroupRow(int rowIndex)
        {
            if (!(GetRowObject(rowIndex) is GroupNode groupNode) || groupNode.IsExpanded)
                return;
            groupNode.IsExpanded = true;
            BuildVisibleItems();
        }

        public void CollapseGroupRow(int rowIndex)
        {
            if (!(GetRowObject(rowIndex) is GroupNode groupNode) || !groupNode.IsExpanded)
                return;
            groupNode.IsExpanded = false;
            BuildVisibleItems();
        }

        public void ExpandAllGroups()
        {
            ChangeAllGroupsExpanded(true);
        }

        public void CollapseAllGroups()
        {
            ChangeAllGroupsExpanded(false);
        }

        /// <summary>
        /// Touches every node, nested ones included, then rebuilds VisibleItems once.
        /// </summary>
        void ChangeAllGroupsExpanded(bool isExpanded)
        {
            foreach (GroupNode groupNode in GroupNodes)
                groupNode.IsExpanded = isExpanded;
            BuildVisibleItems();
        }

        /// <summary>
        /// For a group row, the value comes from the group's first data row.
        /// </summary>
        public object GetCellValue(int rowIndex, string fieldName)
        {
            object item = GetItemByRowIndex(rowIndex);
            return GetCellValue(item, fieldName);
        }

        /// <summary>
        /// Editing the focused data row marks it as modified first. The change notification caused
        /// by the write then only repaints cells instead of moving the row under the editor, and
        /// EndFocusedRowEditing repositions the row later. Only the total summaries on the edited
        /// field are rebuilt.
        /// </summary>
        public void SetCellValue(int rowIndex, string fieldName, object value)
        {
            if (rowIndex > -1 && rowIndex == DataControl.FocusedRowIndex)
                StartFocusedRowEditing();

            object item = GetItemByRowIndex(rowIndex);
            if (item != null)
            {
                SetCellValueCore(item, fieldName, value);
                BuildTotalSummaries(DataControl.TotalSummaries.Where(x => x.FieldName == fieldName));
            }
        }

        public void SetCellValue(object item, string fieldName, object value)
        {
            SetCellValueCore(item, fieldName, value);
            BuildTotalSummaries(DataControl.TotalSummaries.Where(x => x.FieldName == fieldName));
        }

        /// <summary>
        /// Group rows run from -1 to -GroupNodes.Count. int.MinValue is excluded first because
        /// Math.Abs(int.MinValue) throws OverflowException. Example: with 3 nodes, -3 is a group
        /// row and -4 is not.
        /// </summary>
        public bool IsGroupRow(int rowIndex)
        {
            return rowIndex < 0 && rowIndex != int.MinValue && Math.Abs(rowIndex) <= GroupNodes.Count;
        }

        /// <summary>
        /// Identity when nothing is grouped; otherwise the entry in VisibleItems, which is negative
        /// for a group row. Out-of-range input gives int.MinValue.
        /// </summary>
        public int GetRowIndex(int visibleIndex)
        {
            if (visibleIndex == AutoFilterRowIndex) return AutoFilterRowIndex;
            else if (0 <= visibleIndex && visibleIndex < VisibleRowCount)
            {
                if (VisibleItems.Count <= 0) return visibleIndex;
                else return VisibleItems[visibleIndex];
            }
            return int.MinValue;
        }

        internal GroupNode GetGroupNode(int rowIndex)
        {
            return GroupNodes[GetGroupNodeIndex(rowIndex)];
        }

        /// <summary>
        /// Inverse of the -i-1 encoding: -1 maps to node 0 and -3 to node 2.
        /// </summary>
        int GetGroupNodeIndex(int rowIndex)
        {
            return Math.Abs(rowIndex) - 1;
        }

        /// <summary>
        /// Linear scan that returns the first node with this field and value, so when the same
        /// value appears under several parents the earliest in pre-order wins.
        /// </summary>
        public int GetGroupRowIndex(string fieldName, object groupValue)
        {
            for (int i = 0; i < GroupNodes.Count; i++)
            {
                GroupNode group = GroupNodes[i];
                if (fieldName == group.FieldName && Object.Equals(group.GroupValue, groupValue))
                    return -i - 1;
            }
            return int.MinValue;
        }

        public int GetParentRowIndex(int rowIndex)
        {
            int index = GetParentGroupNodeIndex(rowIndex);
            return index < 0 ? int.MinValue : -index - 1;
        }

        /// <summary>
        /// For a group row, the closest earlier node with a lower level is its parent, as pre-order
        /// guarantees. For a data row, the result is the leaf group that FindGroupIndex finds for
        /// it. -1 means there is no parent.
        /// </summary>
        int GetParentGroupNodeIndex(int rowIndex)
        {
            if (IsGroupRow(rowIndex))
            {
                int groupNodeIndex = -rowIndex - 1;
                GroupNode currentGroup = GroupNodes[groupNodeIndex];
                for (int i = groupNodeIndex - 1; i >= 0; i--)
                    if (GroupNodes[i].Level < currentGroup.Level)
                        return i;
            }
            else
            {
                int pGIndex = FindGroupIndex(rowIndex);
                if (pGIndex >= 0 && pGIndex < GroupNodes.Count)
                    return pGIndex;
            }
            return -1;
        }

        /// <summary>
        /// Rows outside any group and top-level groups are level 0, and each enclosing group adds
        /// one. Example: with two group levels, a data row sits in a level 1 node and gets level 2.
        /// Invalid indexes give -1.
        /// </summary>
        public int GetRowLevel(int rowIndex)
        {
            if (!IsValidRowIndex(rowIndex))
                return -1;
            GroupNode group = GetParentGroupNode(rowIndex);
            if (group == null)
                return 0;
            return group.Level + 1;
        }

        /// <summary>
        /// Checks the row index space only, so rows inside collapsed groups still count as valid.
        /// </summary>
        public bool IsValidRowIndex(int rowIndex)
        {
            return IsGroupRow(rowIndex) || (rowIndex >= 0 && rowIndex < VisibleSourceIndexes.Count);
        }

        /// <summary>
        /// Out-of-range source indexes give null instead of throwing, and so does every index when
        /// DataSource is null, because RowCount is then 0.
        /// </summary>
        public override object GetItemBySourceIndex(int sourceIndex)
        {
            if (sourceIndex < 0 || sourceIndex >= RowCount)
                return null;
            return DataSource[sourceIndex];
        }

        public object GetGroupRowValue(int rowIndex)
        {
            if (!IsGroupRow(rowIndex))
                return null;
            return GetGroupNode(rowIndex)?.GroupValue;
        }

        /// <summary>
        /// A group row resolves to the first data row of its group.
        /// </summary>
        public object GetItemByRowIndex(int rowIndex)
        {
            if (rowIndex == Int32.MinValue || rowIndex == AutoFilterRowIndex)
                return null;

            if (IsGroupRow(rowIndex))
                rowIndex = GetGroupNode(rowIndex).FirstVisibleIndex;
            return GetItemBySourceIndex(VisibleSourceIndexes[rowIndex]);
        }
        public bool IsValidVisibleIndex(int visibleIndex)
        {
            return 0 <= visibleIndex && visibleIndex < VisibleRowCount;
        }

        public override object GetItemByVisibleIndex(int visibleIndex)
        {
            if (DataSource == null || DataSource.Count == 0 || !IsValidVisibleIndex(visibleIndex))
                return null;
            int rowIndex = GetRowIndex(visibleIndex);
            return GetItemByRowIndex(rowIndex);
        }

        /// <summary>
        /// Linear search using object.Equals. Gives int.MinValue when the item is null, filtered
        /// out or absent.
        /// </summary>
        public int GetRowIndexByItem(object item)
        {
            if (item != null)
                for (int i = 0; i < VisibleSourceIndexes.Count; i++)
                    if (Object.Equals(GetItemBySourceIndex(VisibleSourceIndexes[i]), item))
                        return i;
            return Int32.MinValue;
        }

        /// <summary>
        /// Linear search that gives int.MinValue for a filtered-out source index.
        /// </summary>
        public int GetRowIndexBySourceIndex(int sourceIndex)
        {
            for (int i = 0; i < VisibleSourceIndexes.Count; i++)
                if (VisibleSourceIndexes[i] == sourceIndex)
                    return i;
            return Int32.MinValue;
        }

        public int GetSourceIndexByRowIndex(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= VisibleSourceIndexes.Count)
                return -1;
            return VisibleSourceIndexes[rowIndex];
        }

        /// <summary>
        /// Gives -1 for a row hidden in a collapsed group, because it has no entry in VisibleItems.
        /// </summary>
        public int GetVisibleIndexByRowIndex(int rowIndex)
        {
            if (rowIndex == Int32.MinValue)
                return -1;
            return VisibleItems.Count > 0 ? VisibleItems.IndexOf(rowIndex) : rowIndex;
        }

        /// <summary>
        /// Group rows and unknown visible indexes have no source index and give -1.
        /// </summary>
        public int GetSourceIndexByVisibleIndex(int visibleIndex)
        {
            int rowIndex = GetRowIndex(visibleIndex);
            if (IsGroupRow(rowIndex) || rowIndex == Int32.MinValue)
                return -1;
            return VisibleSourceIndexes[rowIndex];
        }

        /// <summary>
        /// When grouped, only data rows listed in VisibleItems match, so a row in a collapsed group
        /// gives -1.
        /// </summary>
        public int GetVisibleIndexBySourceIndex(int sourceIndex)
        {
            if (VisibleItems.Count == 0)
                return VisibleSourceIndexes.IndexOf(sourceIndex);
            for (int i = 0; i < VisibleItems.Count; i++)
            {
                int rowIndex = VisibleItems[i];
                if (rowIndex >= 0 && rowIndex < VisibleSourceIndexes.Count && VisibleSourceIndexes[rowIndex] == sourceIndex)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Expands every collapsed ancestor of the row and rebuilds VisibleItems. Returns false
        /// when nothing is grouped or when every ancestor was already expanded.
        /// </summary>
        public bool MakeRowVisible(int rowIndex)
        {
            if (GroupNodes.Count == 0)
                return false;
            GroupNode groupNode = GetParentGroupNode(rowIndex);
            if (ExpandTopLevelGroup(groupNode))
            {
                BuildVisibleItems();
                return true;
            }
            return false;
        }

        /// <summary>
        /// For a data row this is the innermost group. A negative result from FindGroupIndex,
        /// meaning no group contains the row, maps to null.
        /// </summary>
        GroupNode GetParentGroupNode(int rowIndex)
        {
            if (IsGroupRow(rowIndex))
                return GetGroupNode(rowIndex).ParentNode;
            int index = FindGroupIndex(rowIndex);
            return index < 0 ? null : GroupNodes[index];
        }

        /// <summary>
        /// Walks from the node up to the root, expanding each collapsed node. The result tells
        /// callers whether VisibleItems needs rebuilding.
        /// </summary>
        internal static bool ExpandTopLevelGroup(GroupNode groupNode)
        {
            bool result = false;
            while (groupNode != null)
            {
                if (!groupNode.IsExpanded)
                {
                    groupNode.IsExpanded = true;
                    result = true;
                }
                groupNode = groupNode.ParentNode;
            }
            return result;
        }

        /// <summary>
        /// Returns either a GroupNode or a source item, so callers test the type; other indexes
        /// give null.
        /// </summary>
        public object GetRowObject(int rowIndex)
        {
            if (IsGroupRow(rowIndex))
                return GetGroupNode(rowIndex);
            if (0 <= rowIndex && rowIndex < VisibleSourceIndexes.Count)
            {
                int dataIndex = VisibleSourceIndexes[rowIndex];
                return GetItemBySourceIndex(dataIndex);
            }
            return null;
        }

        /// <summary>
        /// index is counted from the group's first row.
        /// </summary>
        public object GetGroupChild(GroupNode groupNode, int index)
        {
            int dSIndex = VisibleSourceIndexes[groupNode.FirstVisibleIndex + index];
            return GetItemBySourceIndex(dSIndex);
        }

        /// <summary>
        /// -1 means not grouped, 0 means grouped but with no groups, and any other value is the
        /// number of top-level groups.
        /// </summary>
        public int GetGroupChildCount()
        {
            if (GroupNodes.Count == 0)
                return DataControl.GroupCount == 0 ? -1 : 0;
            return GroupNodes.Count(x => x.Level == 0);
        }

        /// <summary>
        /// A leaf group's children are its data rows, so ChildCount is returned. For an outer
        /// group, the following nodes in pre-order are counted when they are exactly one level
        /// deeper, until a node at the same or a shallower level ends the subtree. Rows that are
        /// not group rows give -1.
        /// </summary>
        public int GetGroupChildCount(int rowIndex)
        {
            if (!IsGroupRow(rowIndex))
                return -1;
            int gIndex = GetGroupNodeIndex(rowIndex);
            GroupNode gNode = GroupNodes[gIndex];
            if (gNode.Level == DataControl.GroupCount - 1)
                return gNode.ChildCount;
            int cIndex = 0;
            int loopLevel = gNode.Level;
            int loopIndex = gIndex + 1;
            while (loopIndex < GroupNodes.Count)
            {
                int level = GroupNodes[loopIndex].Level;
                if (level == loopLevel + 1)
                    cIndex++;
                else if (level <= loopLevel)
                    break;
                loopIndex++;
            }
            return cIndex;
        }

        public int GetGroupChildRowIndex(int childIndex)
        {
            if (childIndex < 0)
                return int.MinValue;
            return GetGroupChildRowIndexCore(null, childIndex);
        }

        /// <summary>
        /// A leaf group answers with a data row index; any other group answers with the group row
        /// index of its childIndex-th subgroup. Children out of range give int.MinValue.
        /// </summary>
        public int GetGroupChildRowIndex(int rowIndex, int childIndex)
        {
            if (childIndex < 0 || !IsGroupRow(rowIndex))
                return int.MinValue;
            GroupNode groupNode = GetGroupNode(rowIndex);
            if (groupNode.Level == DataControl.GroupCount - 1)
            {
                if (childIndex < groupNode.ChildCount)
                    return groupNode.FirstVisibleIndex + childIndex;
            }
            else
                return GetGroupChildRowIndexCore(groupNode, childIndex);
            return int.MinValue;
        }

        /// <summary>
        /// Tries row indexes in order and returns the first match, or int.MinValue.
        /// </summary>
        internal int FindDataRow(Func<int, bool> match)
        {
            for (int i = 0; i < VisibleSourceIndexes.Count; i++)
                if (match(i))
                    return i;
            return int.MinValue;
        }

        /// <summary>
        /// Scans the subtree after groupNode, or all nodes when it is null, and counts the nodes at
        /// the child level. The post-increment compares before counting, so childIndex 0 picks the
        /// first such node.
        /// </summary>
        int GetGroupChildRowIndexCore(GroupNode groupNode, int childIndex)
        {
            int index = 0;
            int level = groupNode == null ? 0 : groupNode.Level + 1;
            for (int i = groupNode == null ? 0 : GroupNodes.IndexOf(groupNode) + 1; i < GroupNodes.Count && (groupNode == null || GroupNodes[i].Level > groupNode.Level); i++)
                if (GroupNodes[i].Level == level)
                    if (index++ == childIndex)
                        return -1 - i;
            return int.MinValue;
        }

        /// <summary>
        /// Lists the group row of every node that reports IsVisible, followed by its data rows when
        /// it is an expanded leaf group; outer groups add only their own row. Example: visible leaf
        /// groups A (rows 0..1, expanded) and B (rows 2..4, collapsed) give -1, 0, 1, -2. The list
        /// stays empty when nothing is grouped, which the lookups treat as the identity mapping.
        /// </summary>
        void BuildVisibleItems()
        {
            VisibleItems.Clear();
            if (DataControl.GroupCount == 0)
                return;
            var arr = GroupNodes.ToArray();
            for (int i = 0; i < GroupNodes.Count; i++)
            {
                GroupNode groupNode = arr[i];
                if (groupNode.IsVisible)
                {
                    VisibleItems.Add(-i - 1);
                    if (groupNode.Level == DataControl.GroupCount - 1 && groupNode.IsExpanded)
                        for (int j = 0; j < groupNode.ChildCount; j++)
                            VisibleItems.Add(groupNode.FirstVisibleIndex + j);
                }
            }
        }

        /// <summary>
        /// Notifications are ignored while updates are locked. A reset rebuilds everything and
        /// reinitializes focus, and the other actions are patched in place. The scroll panel update
        /// is queued after every notification that gets past the lock.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (DataControl.IsUpdateLocked)
                return;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    UpdateData();
                    DataControl.InitializeFocusedItemIndex();
                    break;
                case NotifyCollectionChangedAction.Add:
                    OnItemAdded(e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnItemRemoved(e.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    OnItemReplaced(e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Move:
                    OnItemsMoved(e.OldStartingIndex, e.NewStartingIndex);
                    break;
            }
            DataControl.EnqueueUpdateScrollPanel();
        }

        /// <summary>
        /// VisibleSourceIndexes.OnItemAdded runs before the filter check, so it happens even for
        /// items that end up hidden. Otherwise the row is placed by binary search, groups and
        /// VisibleItems are patched, totals are rebuilt, and selection and focus are shifted. Focus
        /// uses the new row's visible index, which is -1 when the row lands in a collapsed group.
        /// </summary>
        protected void OnItemAdded(int newIndex)
        {
            RepopulateColumnsIfNeeded();
            if (IsPlainSource)
            {
                SelectionController.OnItemAdded(newIndex);
                UpdateFocusedItemOnItemAdded(newIndex);
                return;
            }
            VisibleSourceIndexes.OnItemAdded(newIndex);
            if (!IsFitFilterCriteria(newIndex))
                return;
            int index = FindVisibleIndexOnInsertItem(newIndex);
            VisibleSourceIndexes.Insert(index, newIndex);
            UpdateGroupsOnItemAdded(index);
            BuildVisibleItems();
            totalSummaries.Clear();
            BuildTotalSummaries(DataControl.TotalSummaries);
            SelectionController.OnItemAdded(index);
            UpdateFocusedItemOnItemAdded(GetVisibleIndexByRowIndex(index));
        }

        /// <summary>
        /// Moves focus down when the new row lands at or before it. Example: with focus 5, a row
        /// added at 3 gives 6, and a row added at 6 leaves focus at 5.
        /// </summary>
        void UpdateFocusedItemOnItemAdded(int newVisibleIndex)
        {
            if (newVisibleIndex < 0 || newVisibleIndex > DataControl.FocusedVisibleIndex)
                return;
            DataControl.FocusedVisibleIndex++;
        }

        /// <summary>
        /// Lower-bound binary search with ItemsComparer: returns the first position whose item is
        /// not less than the new one, so the new row goes before equal rows. Example: sorted values
        /// 1, 3, 3, 7 and a new 3 give position 1.
        /// </summary>
        int FindVisibleIndexOnInsertItem(int sourceIndex)
        {
            int l = 0;
            int r = VisibleSourceIndexes.Count - 1;
            while (l <= r)
            {
                int m = (l + r) / 2;
                int ind = VisibleSourceIndexes[m];
                if (ItemsComparer.Compare(sourceIndex, ind) > 0)
                    l = m + 1;
                else
                    r = m - 1;
            }
            return l;
        }

        /// <summary>
        /// Must run after the row is inserted into VisibleSourceIndexes and before any
        /// FirstVisibleIndex is shifted. Level by level, a hit increments that group's ChildCount
        /// and narrows the search to its descendants. A miss creates the missing groups from that
        /// level down and stops the loop.
        /// </summary>
        void UpdateGroupsOnItemAdded(int rowIndex)
        {
            GroupNode parent = null;
            int sourceIndex = VisibleSourceIndexes[rowIndex];
            var item = GetItemBySourceIndex(sourceIndex);
            int l = 0;
            int r = GroupNodes.Count - 1;
            int index = 0;
            for (int i = 0; i < DataControl.GroupCount; i++)
            {
                var sortInfo = DataControl.SortInfos[i];
                var val = GetCellValue(item, sortInfo.FieldName);
                index = FindNewGroupIndex(l, r, val, sourceIndex, i, sortInfo, rowIndex);
                if (index >= 0)
                {
                    parent = GroupNodes[index];
                    parent.ChildCount++;
                    l = index + 1;
                    r = l + GetChildrenGroupNodeCount(index) - 1;
                }
                else
                {
                    index = AddNewGroup(~index, i, rowIndex, item, parent);
                    break;
                }
            }
            // Ancestors come before the deepest touched node in pre-order and keep their start.
            // Later nodes hold rows that come after the insertion point, so they move one row
            // down.
            for (int i = index + 1; i < GroupNodes.Count; i++)
                GroupNodes[i].FirstVisibleIndex++;

            // Counts the nodes after groupIndex until one at the same or a shallower level ends
            // the subtree.
            int GetChildrenGroupNodeCount(int groupIndex)
            {
                var count = 0;
                var group = GroupNodes[groupIndex];
                for (int i = groupIndex + 1; i < GroupNodes.Count; i++)
                {
                    if (GroupNodes[i].Level <= group.Level)
                        break;
                    else
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Inserts one node per remaining level, each holding only the new row and chaining as the
        /// parent of the next. Example: two group levels and a miss at level 0 with index 4 insert
        /// nodes at 4 and 5 and return 5. Selection is notified of each new group row index.
        /// </summary>
        int AddNewGroup(int index, int level, int rowIndex, object item, GroupNode parentNode)
        {
            for (int i = level; i < DataControl.GroupCount; i++)
            {
                var sortInfo = DataControl.SortInfos[i];
                var val = GetCellValue(item, sortInfo.FieldName);
                GroupNode node = new GroupNode(i, val, sortInfo.FieldName, parentNode, rowIndex);
                node.IsExpanded = AutoExpandAllGroups;
                node.ChildCount = 1;
                GroupNodes.Insert(index, node);
                SelectionController.OnItemAdded(-index - 1);
                parentNode = node;
                index++;
            }
            return index - 1;
        }

        /// <summary>
        /// The value returned by VisibleSourceIndexes.OnItemRemoved is used as the removed row's
        /// row index, and -1 means the row was not shown. Its visible index is taken before
        /// VisibleItems is rebuilt, so focus is adjusted against the old layout.
        /// </summary>
        protected void OnItemRemoved(int oldIndex)
        {
            if (IsPlainSource)
            {
                SelectionController.OnItemRemoved(oldIndex);
                UpdateFocusedItemOnItemRemoved(oldIndex);
                return;
            }
            int sourceIndex = VisibleSourceIndexes.OnItemRemoved(oldIndex);
            if (sourceIndex == -1)
                return;

            int rowIndex = GetVisibleIndexByRowIndex(sourceIndex);
            SelectionController.OnItemRemoved(sourceIndex);
            UpdateGroupsOnItemRemoved(sourceIndex);
            ShiftGroupIndexesOnItemRemoved(sourceIndex);
            BuildVisibleItems();
            totalSummaries.Clear();
            BuildTotalSummaries(DataControl.TotalSummaries);
            UpdateFocusedItemOnItemRemoved(rowIndex);
        }

        /// <summary>
        /// When the focused row is removed, focus keeps its visible index, clamped to the last row,
        /// or the focused item is refreshed. A removal above the focus moves it up by one. Example:
        /// focus 5 with five rows left clamps to 4.
        /// </summary>
        void UpdateFocusedItemOnItemRemoved(int removedVisibleIndex)
        {
            if (removedVisibleIndex < 0)
                return;
            if (DataControl.FocusedVisibleIndex == removedVisibleIndex)
            {
                int lastVisibleRowIndex = VisibleRowCount - 1;
                if (DataControl.FocusedVisibleIndex > lastVisibleRowIndex)
                    DataControl.FocusedVisibleIndex = lastVisibleRowIndex;
                else
                    DataControl.UpdateFocusedItem();
            }
            else if (removedVisibleIndex < DataControl.FocusedVisibleIndex)
            {
                DataControl.FocusedVisibleIndex--;
            }
        }

        /// <summary>
        /// A group that starts exactly at the removed row keeps its start, because its next row
        /// moves into that place.
        /// </summary>
        void ShiftGroupIndexesOnItemRemoved(int currentIndex)
        {
            foreach (GroupNode groupNode in GroupNodes)
                if (groupNode.FirstVisibleIndex > currentIndex)
                    groupNode.FirstVisibleIndex -= 1;
        }

        /// <summary>
        /// Starts at the leaf group holding the row and walks up through the parents. A group with
        /// other rows loses one, and a group holding only this row is removed. After a removal,
        /// index steps back by one. That is where the parent sits whenever it is removed too,
        /// because a parent with a single row has this leaf as its only child, directly after it.
        /// </summary>
        void UpdateGroupsOnItemRemoved(int oldRowIndex)
        {
            if (GroupNodes.Count == 0)
                return;
            int index = FindGroupIndex(oldRowIndex);

            GroupNode node = GroupNodes[index];
            while (node != null)
            {
                if (node.ChildCount > 1)
                {
                    node.ChildCount--;
                }
                else
                {
                    SelectionController.OnItemRemoved(-index - 1);
                    GroupNodes.RemoveAt(index);
                    index--;
                }
                node = node.ParentNode;
            }
        }

        /// <summary>
        /// Binary search for the leaf group containing the row, relying on nodes being ordered by
        /// their first row. An outer group that contains the row compares as greater, which moves
        /// the search right toward its leaf descendants. Returns the complement of the insertion
        /// point when no leaf matches.
        /// </summary>
        int FindGroupIndex(int rowIndex)
        {
            int l = 0;
            int r = GroupNodes.Count - 1;
            while (l <= r)
            {
                int m = (l + r) / 2;
                GroupNode groupNode = GroupNodes[m];

                int result = CompareGroupNodeAndRowIndex(rowIndex, groupNode);

                if (result > 0)
                    l = m + 1;
                else if (result < 0)
                    r = m - 1;
                else
                    return m;
            }
            return ~l;
        }
        /// <summary>
        /// -1: the group starts after the row; 1: the group ends before the row, or contains it but
        /// is not a leaf; 0: a leaf group containing the row.
        /// </summary>
        int CompareGroupNodeAndRowIndex(int rowIndex, GroupNode groupNode)
        {
            int startIndex = groupNode.FirstVisibleIndex;
            if (rowIndex < startIndex)
                return -1;
            if (groupNode.FirstVisibleIndex + groupNode.ChildCount - 1 < rowIndex)
                return 1;

            return groupNode.Level < DataControl.GroupCount - 1 ? 1 : 0;
        }

        /// <summary>
        /// A replaced item is handled like an item whose values all changed.
        /// </summary>
        protected void OnItemReplaced(int index)
        {
            OnItemChangedCore(index);
        }
        /// <summary>
        /// The row keeps its place when the focused row is being edited, or when the property is
        /// not sorted and no filter expression is set. In that case only the cell is repainted and
        /// the totals on that field refreshed; otherwise OnItemChangedCore repositions the row. An
        /// empty property name yields no field info.
        /// </summary>
        void OnItemChanged(object sender, CollectionItemPropertyChangedEventArgs e)
        {
            if (DataControl.IsUpdateLocked)
                return;

            var sortInfo = !string.IsNullOrEmpty(e.PropertyName) ? DataControl.GetFieldInfo(e.PropertyName) : null;
            if (IsFocusedRowValueModified || ((sortInfo == null || !sortInfo.SortDirection.HasValue) && FilterExpression == null))
            {
                // Repaints are skipped while the data control has postponed update actions, and
                // for the cell being edited.
                if (!DataControl.HasPostponedUpdateActions)
                {
                    int index = VisibleSourceIndexes.IndexOf(e.Index);
                    if (!(IsFocusedRowValueModified && DataControl.FocusedRowIndex == index && DataControl.FocusedFieldInfo == sortInfo))
                        DataControl.RequestUpdateVisibleRowCell(index, sortInfo);
                }
                BuildTotalSummaries(DataControl.TotalSummaries.Where(x => x.FieldName == e.PropertyName));
            }
            else
            {
                OnItemChangedCore(e.Index);
            }
        }

        /// <summary>
        /// Repositions one source item. Its old row is removed, and it is reinserted at its sorted
        /// place if it still passes the filter. Focus then follows one of three cases: a row that
        /// was not shown counts as added, one that stays shown as moved, and one that disappears as
        /// removed. With a plain source, only the focus is refreshed, and only when this index is
        /// focused.
        /// </summary>
        void OnItemChangedCore(int index)
        {
            if (IsPlainSource)
            {
                UpdateFocusedItemOnItemReplaced(index, index);
                return;
            }

            int currentIndex = VisibleSourceIndexes.IndexOf(index);
            int oldVisibleIndex = currentIndex >= 0 ? GetVisibleIndexByRowIndex(currentIndex) : -1;
            if (currentIndex >= 0)
            {
                // Groups are patched for the removed row before any reinsertion, so ChildCount and
                // FirstVisibleIndex stay in step with VisibleSourceIndexes.
                VisibleSourceIndexes.RemoveAt(currentIndex);
                UpdateGroupsOnItemRemoved(currentIndex);
                ShiftGroupIndexesOnItemRemoved(currentIndex);
            }

            int newIndex = -1;
            if (IsFitFilterCriteria(index))
            {
                newIndex = FindVisibleIndexOnInsertItem(index);
                VisibleSourceIndexes.Insert(newIndex, index);
                UpdateGroupsOnItemAdded(newIndex);
            }

            BuildVisibleItems();
            totalSummaries.Clear();
            BuildTotalSummaries(DataControl.TotalSummaries);

            int newVisibleIndex = newIndex > -1 ? GetVisibleIndexByRowIndex(newIndex) : -1;
            if (oldVisibleIndex < 0)
                UpdateFocusedItemOnItemAdded(newVisibleIndex);
            else if (newVisibleIndex > -1)
                UpdateFocusedItemOnItemReplaced(oldVisibleIndex, newVisibleIndex);
            else
                UpdateFocusedItemOnItemRemoved(oldVisibleIndex);

            DataControl.EnqueueUpdateScrollPanel();
        }

        /// <summary>
        /// Example: with focus 4, a row moving from 2 to 6 shifts focus to 3. When the focused row
        /// itself moves, focus follows it and the focused item is refreshed.
        /// </summary>
        void UpdateFocusedItemOnItemReplaced(int oldVisibleIndex, int newVisibleIndex)
        {
            if (oldVisibleIndex == DataControl.FocusedVisibleIndex)
            {
                if (oldVisibleIndex != newVisibleIndex)
                    DataControl.FocusedVisibleIndex = newVisibleIndex;
                DataControl.UpdateFocusedItem();
            }
            else if (oldVisibleIndex < DataControl.FocusedVisibleIndex && newVisibleIndex >= DataControl.FocusedVisibleIndex)
            {
                DataControl.FocusedVisibleIndex--;
            }
            else if (oldVisibleIndex > DataControl.FocusedVisibleIndex && newVisibleIndex <= DataControl.FocusedVisibleIndex)
            {
                DataControl.FocusedVisibleIndex++;
            }
        }

        /// <summary>
        /// The old row is removed and the new source position is registered. If the item was shown,
        /// it is reinserted at its sorted place and focus is adjusted.
        /// </summary>
        protected void OnItemsMoved(int oldIndex, int newIndex)
        {
            if (IsPlainSource)
            {
                UpdateFocusedItemOnItemMoved(oldIndex, newIndex);
                return;
            }


            int index = VisibleSourceIndexes.OnItemRemoved(oldIndex);
            VisibleSourceIndexes.OnItemAdded(newIndex);

            if (index >= 0)
            {
                int newVisibleSourceIndex = FindVisibleIndexOnInsertItem(newIndex);

                VisibleSourceIndexes.Insert(newVisibleSourceIndex, newIndex);
                UpdateFocusedItemOnItemMoved(GetVisibleIndexByRowIndex(index), GetVisibleIndexByRowIndex(newVisibleSourceIndex));
            }
        }

        /// <summary>
        /// Same shifting rules as UpdateFocusedItemOnItemReplaced, without refreshing the focused
        /// item.
        /// </summary>
        void UpdateFocusedItemOnItemMoved(int oldVisibleIndex, int newVisibleIndex)
        {
            if (DataControl.FocusedVisibleIndex == oldVisibleIndex)
            {
                DataControl.FocusedVisibleIndex = newVisibleIndex;
            }
            else if (oldVisibleIndex < DataControl.FocusedVisibleIndex && newVisibleIndex >= DataControl.FocusedVisibleIndex)
            {
                DataControl.FocusedVisibleIndex--;
            }
            else if (oldVisibleIndex > DataControl.FocusedVisibleIndex && newVisibleIndex <= DataControl.FocusedVisibleIndex)
            {
                DataControl.FocusedVisibleIndex++;
            }
        }

        /// <summary>
        /// Small lists, and any list when a custom sorting handler exists, use List.Sort with
        /// ItemsComparer. Large lists take the parallel path with a comparer built from the data
        /// control, the source size and the list.
        /// </summary>
        void SortList(List<int> list)
        {
            if (!GetAllowParallelSorting(list))
                list.Sort(ItemsComparer);
            else
            {
                GridCachedValuesComparer cachedComparer = new GridCachedValuesComparer(DataControl, DataSource.Count, list);
                SortList(list, cachedComparer);
            }
        }

        /// <summary>
        /// Sorts chunks in parallel, then merges neighbouring chunks pairwise in rounds, doubling
        /// chunkSize each round; each task works on its own range of the list. Example: 10,001
        /// items on 4 processors give chunkSize 2,501 and 4 chunks. Round one merges chunks 0+1 and
        /// 2+3, and round two merges the halves of 5,002 and 4,999.
        /// </summary>
        void SortList(List<int> list, GridCachedValuesComparer valuesComparer)
        {
            if (list.Count == 0)
                return;

            // chunkSize gives one chunk per processor; chunkCount then leaves out chunks that
            // would be empty.
            int chunkSize = (int)Math.Ceiling(list.Count / (double)ProcessorsCount);
            int chunkCount = (int)Math.Ceiling((double)list.Count / chunkSize);

            Task[] tasks = new Task[chunkCount];
            for (int i = 0; i < chunkCount; i++)
            {
                int startIndex = i * chunkSize;
                int count = Math.Min(chunkSize, list.Count - startIndex);
                Task task = Task.Factory.StartNew(() => list.Sort(startIndex, count, valuesComparer));
                tasks[i] = task;
            }

            // Every chunk must be sorted before any merge reads it.
            TaskHelper.WaitAll(tasks);

            while (chunkCount > 1)
            {
                int i = 0;
                Task[] innerTasks = new Task[chunkCount / 2];
                for (; i < chunkCount; i = i + 2)
                {
                    // With an odd chunk count, the last chunk has no partner and is carried
                    // unchanged into the next round. Example: 3 chunks give one merge, then
                    // ceil(3/2) = 2 chunks.
                    if (i == chunkCount - 1)
                        break;
                    int startIndex = i * chunkSize;
                    int firstCount = chunkSize;
                    // Only the second part can be short, because it may hold the list's tail.
                    int secondCount = Math.Min(chunkSize, list.Count - startIndex - chunkSize);
                    Task task = Task.Factory.StartNew(() => MergeSortedList(list, startIndex, firstCount, secondCount, valuesComparer));
                    innerTasks[i / 2] = task;
                }
                TaskHelper.WaitAll(innerTasks);
                chunkCount = (int)Math.Ceiling(chunkCount / 2.0);
                chunkSize *= 2;
            }
        }

        bool GetAllowParallelSorting(IList list)
        {
            return !DataControl.HasCustomSortingHandler
                && !(list.Count < LargeDataSourceCount);
        }

        int ProcessorsCount => Environment.ProcessorCount;

        /// <summary>
        /// Merges the sorted range of firstCount items at startIndex with the secondCount items
        /// after it into a buffer, then copies the buffer back. A left item is taken only when it
        /// is strictly smaller, so on ties the right-hand item comes first.
        /// </summary>
        void MergeSortedList(List<int> list, int startIndex, int firstCount, int secondCount, GridCachedValuesComparer valuesComparer)
        {
            var merged = new List<int>(firstCount + secondCount);
            int first = startIndex;
            int leftBound = startIndex + firstCount;
            int second = leftBound;
            do
            {
                if (first < leftBound && (second == leftBound + secondCount || valuesComparer.Compare(list[first], list[second]) < 0))
                {
                    merged.Add(list[first]);
                    first++;
                }
                else
                {
                    merged.Add(list[second]);
                    second++;
                }
            } while (first < leftBound || second < leftBound + secondCount);

            for (int i = 0; i < merged.Count; i++)
                list[i + startIndex] = merged[i];
        }

        /// <summary>
        /// Any sort change triggers a full rebuild.
        /// </summary>
        protected override void SortDataCore()
        {
            UpdateData();
        }

        /// <summary>
        /// Filter predicate over source indexes. It is created on first use and dropped whenever
        /// the filter or the data source changes.
        /// </summary>
        IEvalRowStub<int, bool> _filterRowStub;
        internal IEvalRowStub<int, bool> FilterRowStub
        {
            get
            {
                if (_filterRowStub == null)
                    _filterRowStub = CreateFilterRowStub();
                return _filterRowStub;
            }
        }
        /// <summary>
        /// Without a filter expression every row passes. If building the predicate throws, every
        /// row fails. Property access inside the expression goes through FilterPropertyOverride,
        /// and comparisons ignore case.
        /// </summary>
        internal virtual IEvalRowStub<int, bool> CreateFilterRowStub()
        {
            if (FilterExpression == null)
                return EvalRowStub.CreateConstEvaluator<int, bool>(true);

            try
            {
                return EvalRowStub.CreatePredicateEvaluator<int>(FilterExpression, (expr, propertyName) => FilterPropertyOverride(expr, propertyName), new ExpressionNodeToLinqExpressionSettings() { IgnoreCase = true });
            }
            catch
            {
                return EvalRowStub.CreateConstEvaluator<int, bool>(false);
            }
        }
        ExpressionNode filterExpression;
        /// <summary>
        /// Setting an equal expression does nothing; a different one drops the stub and rebuilds
        /// all data.
        /// </summary>
        internal ExpressionNode FilterExpression
        {
            get => filterExpression;
            set
            {
                if (object.Equals(FilterExpression, value))
                    return;
                filterExpression = value;
                UpdateFilter();
            }
        }
        void ResetFilterRowStub()
        {
            _filterRowStub = null;
        }
        public void UpdateFilter()
        {
            ResetFilterRowStub();
            UpdateData();
        }

        /// <summary>
        /// The data control's CustomRowFilter receives the predicate's result and has the final say
        /// for the source index.
        /// </summary>
        bool IsFitFilterCriteria(int index)
        {
            bool result = FilterRowStub.Eval(index);
            return DataControl.CustomRowFilter(index, result);
        }

        /// <summary>
        /// Names starting with the _SrcPrf marker, and fields whose filter mode is DisplayText, are
        /// compared by display text with the marker removed. All others are compared by cell value.
        /// </summary>
        Expression FilterPropertyOverride(Expression expr, string propertyName)
        {
            IDataFieldInfo fInfo = DataControl.GetFieldInfo(propertyName);
            if (propertyName.StartsWith("_SrcPrf") || fInfo != null && fInfo.ColumnFilterMode == ColumnFilterMode.DisplayText)
                return GetFieldTextExpression(expr, propertyName.Replace("_SrcPrf", ""));
            return GetFieldValueExpression(expr, propertyName);
        }

        /// <summary>
        /// The expression fetches the item by source index and reads its cell value, with DBNull
        /// turned into null. For value-type columns the object result is converted to the nullable
        /// form, such as int to int?, so null can take part in comparisons. A type that is already
        /// nullable is kept, to avoid nesting.
        /// </summary>
        Expression GetFieldValueExpression(Expression expr, string propertyName)
        {
            Func<object, string, object> getFieldValue = (object item, string fieldName) =>
            {
                var value = GetCellValue(item, fieldName);
                return value is DBNull ? null : value;
            };
            var thisExpr = Expression.Constant(this);
            var fieldValueExpr = Expression.Call(Expression.Constant(getFieldValue.Target), getFieldValue.Method,
                Expression.Call(thisExpr, "GetItemBySourceIndex", null, expr), Expression.Constant(propertyName));
            var dataColumnInfo = DataColumns[propertyName];
            if (dataColumnInfo != null && dataColumnInfo.Type.IsValueType)
            {
                Type type = dataColumnInfo.Type;
                Type nullableType = Nullable.GetUnderlyingType(type) == null ? typeof(Nullable<>).MakeGenericType(type) : type;
                return Expression.Convert(fieldValueExpr, nullableType);
            }
            return fieldValueExpr;
        }

        /// <summary>
        /// The expression invokes a delegate that returns the cell's display text for the source
        /// index in expr.
        /// </summary>
        Expression GetFieldTextExpression(Expression expr, string propertyName)
        {
            IDataFieldInfo fieldInfo = DataControl.GetFieldInfo(propertyName);
            return Expression.Invoke(Expression.Constant(new Func<int, string>((int index) =>
            {
                return DataControl.GetCellDisplayText(index, GetItemBySourceIndex(index), fieldInfo);
            })), expr);
        }


        /// <summary>
        /// Builds the values for a column filter list, from all source rows or only the filtered
        /// ones. DateTime values can be cut to the day, and display text can replace the value.
        /// Blank values are replaced by a single leading Blanks entry. Duplicates by FilterValue
        /// keep the first display text seen, and the rest are ordered by display text or value,
        /// alphanumerically for string columns in alphanumeric text sort mode.
        /// </summary>
        public IEnumerable<ColumnFilterItem> GetColumnFilterItems(string fieldName, bool getAllSourceValues, bool roundDateTime, bool filterByDisplayText)
        {
            var column = DataColumns[fieldName];
            if (column == null)
                return Enumerable.Empty<ColumnFilterItem>();
            IVisibleSourceIndexes dataIndexes = getAllSourceValues ? new ExactVisibleSourceIndexes(DataSource) : VisibleSourceIndexes;
            bool blanks = false;
            List<ColumnFilterItem> values = new List<ColumnFilterItem>(dataIndexes.Count);
            var fieldInfo = DataControl.GetFieldInfo(column.Name);
            for (int i = 0; i < dataIndexes.Count; i++)
            {
                int dataIndex = dataIndexes[i];
                var item = GetItemBySourceIndex(dataIndex);
                var value = GetCellValue(item, column);
                if (roundDateTime && value is DateTime)
                {
                    DateTime time = (DateTime)value;
                    value = new DateTime(time.Year, time.Month, time.Day);
                }
                string displayText = DataControl.GetCellDisplayText(dataIndex, item, fieldInfo);
                if (filterByDisplayText)
                    value = displayText;
                if (value == null || value == string.Empty || value is DBNull)
                {
                    blanks = true;
                    continue;
                }
                values.Add(new ColumnFilterItem() { FilterValue = value, DisplayValue = displayText });
            }
            bool displayTextMode = filterByDisplayText || fieldInfo.ActualSortMode == SortMode.DisplayText;
            if (column.Type == typeof(string) && DataControl.TextSortMode == TextSortMode.Alphanumeric)
            {
                var getSortValue = displayTextMode ? new Func<ColumnFilterItem, string>((x) => x.DisplayValue) :
                    new Func<ColumnFilterItem, string>((x) => (string)x.FilterValue);
                values = values.DistinctBy(x => x.FilterValue).OrderBy(getSortValue, AlphanumericComparer.Default).ToList();
            }
            else
            {
                var getSortValue = displayTextMode ? new Func<ColumnFilterItem, object>((x) => x.DisplayValue) :
                    new Func<ColumnFilterItem, object>((x) => x.FilterValue);
                values = values.DistinctBy(x => x.FilterValue).OrderBy(getSortValue).ToList();
            }
            if (blanks)
                values.Insert(0, new ColumnFilterItem() { DisplayValue = ControlsResources.DataControl_ColumnFilter_Blanks });
            return values;
        }

        /// <summary>
        /// Distinct cell values of the filtered rows, evaluated lazily. An unknown field gives an
        /// empty sequence.
        /// </summary>
        public IEnumerable GetColumnUniqueValues(string fieldName)
        {
            var column = DataColumns[fieldName];
            if (column == null)
                return Enumerable.Empty<object>();
            return GetColumnValues(column).Distinct();
        }

        /// <summary>
        /// While set, item property changes only repaint cells instead of re-sorting or
        /// re-filtering.
        /// </summary>
        public bool IsFocusedRowValueModified { get; private set; }

        public void StartFocusedRowEditing()
        {
            IsFocusedRowValueModified = true;
        }

        /// <summary>
        /// Clearing the flag, then repositioning the focused row, applies the sort, filter and
        /// group changes held back during editing.
        /// </summary>
        public void EndFocusedRowEditing()
        {
            if (!IsFocusedRowValueModified)
                return;

            IsFocusedRowValueModified = false;
            int sourceIndex = GetSourceIndexByRowIndex(DataControl.FocusedRowIndex);
            if (sourceIndex > -1)
                OnItemChangedCore(sourceIndex);
        }

        /// <summary>
        /// Returns a row index, the group's first data row, not a position in VisibleItems.
        /// </summary>
        public int GetGroupFirstChildVisibleIndex(int rowIndex)
        {
            return GetGroupNode(rowIndex).FirstVisibleIndex;
        }

        /// <summary>
        /// Binary search in firstIndex..lastIndex for the last row still in value's group, assuming
        /// the group's rows come first. Example: values A, A, A, B, B over 0..4 with value A return
        /// 2.
        /// </summary>
        int FindInsertedGroupLastIndex(int firstIndex, int lastIndex, int sourceIndex, object value, IDataFieldInfo sortInfo)
        {
            while (firstIndex <= lastIndex)
            {
                int middleIndex = (firstIndex + lastIndex) / 2;
                if (CompareGroupValues(sortInfo, sourceIndex, VisibleSourceIndexes[middleIndex], value))
                    firstIndex = middleIndex + 1;
                else
                    lastIndex = middleIndex - 1;
            }
            return firstIndex - 1;
        }

        /// <summary>
        /// Searches group nodes for the node at the given level whose first row has an equal value,
        /// returning its position or the complement of the insertion point. The order is flipped
        /// for descending fields. On equal values, deeper nodes send the search left and shallower
        /// ones right, so it settles on the requested level.
        /// </summary>
        int FindNewGroupIndex(int firstIndex, int lastIndex, object value, int sourceIndex, int level, IDataFieldInfo sortInfo, int rowIndex)
        {
            while (firstIndex <= lastIndex)
            {
                int middleIndex = (firstIndex + lastIndex) / 2;
                GroupNode groupNode = GroupNodes[middleIndex];
                int reservedFirstVisibleIndex = GetReservedDataIndex(rowIndex, groupNode);
                var item = GetItemBySourceIndex(reservedFirstVisibleIndex);
                object itemValue = GetCellValue(item, sortInfo.FieldName);

                int result = GetCompareResult(sortInfo, sourceIndex, reservedFirstVisibleIndex, value, itemValue);

                if (sortInfo.SortDirection == ListSortDirection.Descending)
                    result = -result;

                if (result > 0)
                    firstIndex = middleIndex + 1;
                else if (result < 0 || groupNode.Level > level)
                    lastIndex = middleIndex - 1;
                else if (groupNode.Level < level)
                    firstIndex = middleIndex + 1;
                else
                    return middleIndex;
            }
            return ~firstIndex;
        }
        /// <summary>
        /// A Custom sort mode handler can only declare the values equal; a false or null answer
        /// falls back to Comparer.Default.
        /// </summary>
        int GetCompareResult(IDataFieldInfo sortInfo, int sourceIndex1, int sourceIndex2, object value1, object value2)
        {
            if (sortInfo.ActualSortMode == SortMode.Custom)
            {
                var result = DataControl.CustomColumnGroup(sortInfo, sourceIndex1, sourceIndex2, value1, value2);
                if (result.HasValue && result.Value)
                    return 0;
            }
            return Comparer.Default.Compare(value1, value2);
        }
        /// <summary>
        /// The new row is already in VisibleSourceIndexes but no FirstVisibleIndex has been shifted
        /// yet, so a group recorded at or after the insertion row really starts one row later.
        /// Example: a new row at 5 and a group recorded at 5 read row 6.
        /// </summary>
        int GetReservedDataIndex(int rowIndex, GroupNode groupNode)
        {
            int reservedIndex = groupNode.FirstVisibleIndex;
            if (reservedIndex >= rowIndex)
                reservedIndex++;
            return VisibleSourceIndexes[reservedIndex];
        }

        /// <summary>
        /// Lazy iterator that reads VisibleSourceIndexes as it goes, so changes made during
        /// enumeration are seen.
        /// </summary>
        IEnumerable<object> GetColumnValues(DataColumnInfo info)
        {
            int i = 0;
            while (i < VisibleSourceIndexes.Count)
            {
                int sourceIndex = VisibleSourceIndexes[i];
                object item = GetItemBySourceIndex(sourceIndex);
                yield return GetCellValue(item, info);
                i++;
            }
        }
    }
}
