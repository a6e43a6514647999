/*
 * Serves a tree whose nodes are the data themselves, with no backing list, so building data does
 * nothing and refreshing only reapplies expand and check states. Columns come from field names,
 * unbound descriptors and the expand and check-box state fields. Drag and drop works on node
 * collections: items are wrapped in new nodes, indexes are positions within an owner collection,
 * and Ids are recalculated after a move.
 */
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
	public class TreeListUnboundDataHelper : TreeListDataHelperBase {
		public TreeListUnboundDataHelper(TreeListData dataProvider) : base(dataProvider) {
		}
		public override void PopulateDataColumnsCore() {
			// Only columns with no unbound data type and a non-empty field name get a property
			// descriptor here.
			foreach(var propName in TreeList.ColumnsCore.Cast<DataControl.ColumnBase>().Where(column => column.UnboundDataType == null).Select(column => column.FieldName)) {
				if(!String.IsNullOrEmpty(propName))
					DataColumns.Add(TreeList.CreateDataColumn(CreatePropertyDescriptor(propName)));
			}
			foreach(var descriptor in TreeList.GetUnboundColumnDescriptors()) {
				DataColumns.Add(TreeList.CreateDataColumn(descriptor));
			}
			if(!String.IsNullOrEmpty(TreeList.ExpandStateFieldName))
				DataColumns.Add(TreeList.CreateDataColumn(CreatePropertyDescriptor(TreeList.ExpandStateFieldName)));
			if(!String.IsNullOrEmpty(TreeList.CheckBoxFieldName))
				DataColumns.Add(TreeList.CreateDataColumn(CreatePropertyDescriptor(TreeList.CheckBoxFieldName)));
		}
		public override void CreateData() { }
		protected virtual PropertyDescriptor CreatePropertyDescriptor(string propertyName) {
			return new TreeListDataPropertyDescriptor(propertyName, false);
		}
		public override bool IsUnboundMode { get { return true; } }
		protected internal override void RefreshData() {
			Data.UpdateAllNodesExpandStateByExpandStateFieldName();
			Data.UpdateAllNodesCheckStateByCheckBoxStateFieldName();
		}
		protected internal override void SetNodeId(TreeListNode node) {
			Data.CalculateNodeId(node);
		}
		public override IList GetDropItemsSourceFromNode(TreeListNode node) {
			if(node == null) {
				return Nodes;
			}
			return node.Nodes;
		}
		/// <summary>
		/// The node itself is the item, so drag and drop moves whole nodes.
		/// </summary>
		public override object GetItemFromNode(TreeListNode node) {
			return node;
		}
		public override object GetItemToInsert(object item) {
			return new TreeListNode() { Content = item };
		}
		public override int GetListSourceIndexByNode(TreeListNode node) {
			// Position within the owning collection, or -1 for a node with no owner.
			return node.Owner?.IndexOf(node) ?? -1;
		}
		public override int CalculateInsertIndex(TreeListNode dropNode, IEnumerable<TreeListNode> dragNodes, DataControl.DropPosition position) {
			// Inside appends after the drop node's last child.
			if(position == DataControl.DropPosition.Inside && dropNode != null)
				return dropNode.Nodes.Count;
			var index = base.CalculateInsertIndex(dropNode, dragNodes, position);
			// Only dragged nodes in the target's collection (the tree's root nodes when dropNode
			// is null) and before the index lower it, since they leave that collection first.
			return index - (dragNodes?.Where(node => node.Owner == (dropNode != null ? dropNode.Owner : TreeList.Nodes) && GetListSourceIndexByNode(node) < index).Count() ?? 0);
		}
		public override void UpdateNodesBeforeMove(TreeListNode dropNode, IEnumerable<object> items, DataControl.DropPosition position) {
			UpdateSortPropertiesOnDrop(dropNode, items, position);
		}
		public override void UpdateNodesAfterMove(TreeListNode dropNode, IEnumerable<object> items, DataControl.DropPosition position) {
			// Ids in the drop node's collection are recalculated only for Before or After drops.
			if(position != DataControl.DropPosition.Inside && dropNode.Owner != null)
				Data.RecalcNodeIds(dropNode.Owner);
		}
	}
}
