/*
 * Reads and writes cell values through the data's column descriptors and supplies empty hooks that
 * a concrete helper overrides to follow list notifications, node adds, removals and clears, and
 * child refreshes. An unbound column's descriptor is given the node itself, and a bound column's
 * descriptor is given the node's Content. For drag and drop, it turns a drop position and the last
 * sort direction into an index in a list source, and copies the drop target's sort-field values
 * onto dropped items. Populating columns clears the column set and lets the subclass fill it. It
 * then auto-generates tree-list columns when that is enabled and a data source exists, and finally
 * notifies the tree list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    public abstract class TreeListDataHelperBase : ITreeListDropDataHelper, IDisposable
    {
        public abstract bool IsUnboundMode { get; }
        public TreeListDataHelperBase(TreeListData data)
        {
            Data = data;
        }
        protected TreeListData Data { get; }
        protected internal TreeListNodeCollection Nodes { get { return Data.Nodes; } }
        protected DataColumnInfoCollection DataColumns { get { return Data.DataColumns; } }
        protected TreeListControlBase TreeList { get { return Data.TreeList; } }

        protected internal virtual bool ListensToNotifications { get { return false; } }

        public virtual object GetValue(TreeListNode node, string fieldName)
        {
            DataColumnInfo column = DataColumns[fieldName];
            if (column == null) return null;
            return GetValueCore(node, column);
        }
        /// <summary>
        /// An unbound descriptor reads from the node; a bound one reads from node.Content, and a
        /// node with null Content yields null rather than calling the descriptor.
        /// </summary>
        internal object GetValueCore(TreeListNode node, DataColumnInfo columnInfo)
        {
            if (columnInfo.PropertyDescriptor is TreeListUnboundColumnDataPropertyDescriptor)
                return columnInfo.PropertyDescriptor.GetValue(node);
            if (node.Content != null)
                return columnInfo.PropertyDescriptor.GetValue(node.Content);
            return null;
        }
        /// <summary>
        /// Works on a raw item with no node, so the descriptor is applied to the item directly and
        /// no unbound check is made. A null item or an unknown field gives null.
        /// </summary>
        public object GetValue(object item, string fieldName)
        {
            if (item == null) return null;
            DataColumnInfo columnInfo = DataColumns[fieldName];
            if (columnInfo == null) return null;
            return columnInfo.PropertyDescriptor.GetValue(item);
        }
        /// <summary>
        /// The value passes through the column's ConvertValue before it is stored. An unknown
        /// field, or a bound column on a node with null Content, is silently ignored.
        /// </summary>
        public virtual void SetValue(TreeListNode node, string fieldName, object value)
        {
            DataColumnInfo columnInfo = DataColumns[fieldName];
            if (columnInfo == null) return;
            if (columnInfo.PropertyDescriptor is TreeListUnboundColumnDataPropertyDescriptor)
                columnInfo.PropertyDescriptor.SetValue(node, columnInfo.ConvertValue(value));
            else if (node.Content != null)
                columnInfo.PropertyDescriptor.SetValue(node.Content, columnInfo.ConvertValue(value));
        }
        public void SetValue(object item, string fieldName, object value)
        {
            if (item == null) return;
            DataColumnInfo columnInfo = DataColumns[fieldName];
            if (columnInfo == null) return;
            columnInfo.PropertyDescriptor.SetValue(item, columnInfo.ConvertValue(value));
        }
        public virtual void Dispose()
        {
            Nodes.Clear();
        }
        protected internal virtual void OnListChanged(TreeListNode parentNode, ListChangedEventArgs e) { }
        protected internal virtual bool OnNodeExpanding(TreeListNode node) { return true; }
        protected internal virtual void RefreshData() { }
        protected internal virtual void RefreshChildren(TreeListNode parentNode) { }
        protected internal virtual void OnCollectionChanged(TreeListNode parentNode, NotifyCollectionChangedEventArgs e) { }
        protected internal virtual void OnCollectionItemChanged(TreeListNode parentNode, PropertyChangedEventArgs e) { }
        protected internal virtual void OnBeforeAddingNode(TreeListNode node) { }
        protected internal virtual void OnAfterAddingNode(TreeListNode node) { }
        protected internal virtual void OnBeforeRemovingNode(TreeListNode node) { }
        protected internal virtual void OnBeforeClearingNodes(TreeListNode parentNode) { }

        /// <summary>
        /// Walks the nodes produced by TreeListNodeIterator and reapplies each node's expand state
        /// from its expand-state field, skipping null entries.
        /// </summary>
        protected internal virtual void ChangeAllNodesExpandStateByExpandStatePath()
        {
            foreach (var node in new TreeListNodeIterator(Nodes, false))
            {
                if (node != null)
                    Data.UpdateNodeExpandStateByExpandStateFieldNameCore(node, false);
            }
        }
        protected internal virtual void SetNodeId(TreeListNode node) { }
        /// <summary>
        /// Inside drops return at once. For Before/After drops, each dragged item takes the drop
        /// node's value for every sort field. For example, with sorting on a Priority column and a
        /// drop node whose Priority is 3, every dropped item gets Priority 3.
        /// </summary>
        protected void UpdateSortPropertiesOnDrop(TreeListNode dropNode, IEnumerable<object> items, DropPosition position)
        {
            if (position == DropPosition.Inside)
                return;
            foreach (var sortInfo in Data.SortInfos)
            {
                if (sortInfo?.FieldName != null)
                {
                    var dropValue = Data.GetCellValue(dropNode, sortInfo.FieldName);
                    foreach (var item in items)
                    {
                        SetValue(item, sortInfo.FieldName, dropValue);
                    }
                }
            }
        }
        /// <summary>
        /// A null drop node means appending to the root list, which gives its Count, or 0 with no
        /// list. Otherwise the result is one past the drop node when exactly one of "After" and
        /// "last sort descending" holds. With the drop node at index 4: After and ascending gives
        /// 5, After and descending gives 4, Before and descending gives 5, and Before or Inside
        /// with ascending gives 4.
        /// </summary>
        public virtual int CalculateInsertIndex(TreeListNode dropNode, IEnumerable<TreeListNode> dragNodes, DropPosition position)
        {
            if (dropNode == null)
                return GetDropItemsSourceFromNode(null)?.Count ?? 0;
            int listIndex = GetListSourceIndexByNode(dropNode);
            bool descending = Data.SortInfos.LastOrDefault()?.SortDirection == ListSortDirection.Descending;
            return (position == DropPosition.After) ^ descending ? listIndex + 1 : listIndex;
        }
        public virtual bool CanMoveNode(TreeListNode dropNode, TreeListNode dragNode, DropPosition position)
        {
            return true;
        }

        public virtual void UpdateNodesBeforeMove(TreeListNode dropNode, IEnumerable<object> items, DropPosition position) { }
        public virtual void UpdateNodesAfterMove(TreeListNode dropNode, IEnumerable<object> items, DropPosition position) { }
        public virtual bool CanDropItems(TreeListNode dropNode, DropPosition position, object[] dragItems) { return true; }
        public abstract IList GetDropItemsSourceFromNode(TreeListNode node);
        public abstract object GetItemFromNode(TreeListNode node);
        public abstract int GetListSourceIndexByNode(TreeListNode node);
        public virtual object GetItemToInsert(object item) { return item; }

        /// <summary>
        /// Data columns must exist before tree-list columns are generated from them.
        /// OnDataColumnsPopulated is raised even when no columns are generated.
        /// </summary>
        public void PopulateDataColumnsAndFieldInfos()
        {
            PopulateDataColumns();
            if (TreeList.AutoGenerateColumnsCore && Data.DataSource != null)
                TreeList.PopulateColumnsCore(false, false);
            TreeList.OnDataColumnsPopulated();
        }

        /// <summary>
        /// Clearing first means PopulateDataColumnsCore always adds into an empty collection.
        /// </summary>
        public void PopulateDataColumns()
        {
            DataColumns.Clear();
            PopulateDataColumnsCore();
        }
        public abstract void PopulateDataColumnsCore();
        public abstract void CreateData();
    }      
}
