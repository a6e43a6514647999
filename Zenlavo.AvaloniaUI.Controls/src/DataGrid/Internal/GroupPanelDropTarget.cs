/*
 * Acts as the drop target for column headers dragged onto the grid's group panel, so the drop
 * position is a grouping level. It uses the column's group index for positioning, rejects columns
 * that cannot be grouped, and draws the drop indicator through the group panel's HeaderDropIndex.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;

public class GroupPanelDropTarget : ColumnHeaderDropTargetBase {
	public GroupPanelDropTarget(DataGridControl dataGrid, Lazy<Panel> panel)
		: base(dataGrid, panel) {
	}
	protected new DataGridControl DataControl => (DataGridControl)base.DataControl;
	protected DataGridGroupPanelItemsControl GroupPanelControl => DataControl.GroupPanelItemsControl;

	/// <summary>
	/// With no header to position against, the drop goes after all current groups.
	/// </summary>
	protected override int DefaultDropIndex => DataControl.GroupCount;

	protected override int DropIndexFromHeader(ColumnHeaderControl header) {
		if (header.Column == null)
			return -1;
		return header.Column.GroupIndex;
	}

	/// <summary>
	/// The grouping check runs before the base checks, so a column that cannot be grouped is
	/// refused no matter where it is dropped.
	/// </summary>
	protected override bool CanDropCore(ColumnHeaderControl header, int currentIndex, int dropIndex) {
		if (!DataControl.CanGroupColumn(header.Column!))
			return false;
		return base.CanDropCore(header, currentIndex, dropIndex);
	}

	/// <summary>
	/// -1 clears the panel's indicator.
	/// </summary>
	protected override void HideDropIndicator() {
		GroupPanelControl.HeaderDropIndex = -1;
	}

	protected override void UpdateDropIndicator(int dropIndex) {
		GroupPanelControl.HeaderDropIndex = dropIndex;
	}
}
