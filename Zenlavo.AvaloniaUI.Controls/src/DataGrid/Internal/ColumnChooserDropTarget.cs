/*
 * Acts as the drop target for column headers dragged into the column chooser panel, supplying the
 * chooser-specific pieces to the shared header drop logic. Drop indices come from a column's
 * visible index, the indicator is drawn by setting HeaderDropIndex on the chooser control, and the
 * chooser scrolls while a header is dragged over it. Scrolling is stopped on leave and after a
 * drop.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;

public class ColumnChooserDropTarget : Zenlavo.AvaloniaUI.Controls.DataControl.Internal.ColumnHeaderDropTargetBase {
	public ColumnChooserDropTarget(Zenlavo.AvaloniaUI.Controls.DataControl.DataControlBase dataControl, Lazy<Panel> panel)
		: base(dataControl, panel) {
	}

	protected Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.ColumnChooserControl ColumnChooserControl => DataControl.ColumnChooser.ColumnChooserControl;

	/// <summary>
	/// -1 is used when there is no header to position against.
	/// </summary>
	protected override int DefaultDropIndex => -1;

	public override Visual? VisualRoot => DataControl.ColumnChooser?.ColumnChooserControl;

	protected override int DropIndexFromHeader(Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.ColumnHeaderControl header) {
		if (header.Column == null)
			return -1;
		return header.Column.VisibleIndex;
	}

	/// <summary>
	/// Looks for the header's column by its position in the chooser's own item list, not by its
	/// grid index. Returns -1 when the items control does not exist yet.
	/// </summary>
	protected override int DragOverIndexFromHeader(Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.ColumnHeaderControl header) {
		var itemsControl = ColumnChooserControl.ColumnItemsControl;
		if (itemsControl == null)
			return -1;
		return itemsControl.Items.Cast<ColumnChooserColumnData>().IndexOf(x => x.Column == header.Column);
	}

	/// <summary>
	/// Setting HeaderDropIndex to -1 is what hides the indicator.
	/// </summary>
	protected override void HideDropIndicator() {
		ColumnChooserControl.HeaderDropIndex = -1;
	}

	protected override void UpdateDropIndicator(int dropIndex) {
		ColumnChooserControl.HeaderDropIndex = dropIndex;
	}

	public override void OnDragOver(Control dragSource, Point position) {
		base.OnDragOver(dragSource, position);
		// Scrolling follows the pointer position so that entries beyond the visible area can be
		// reached while dragging.
		ColumnChooserControl.ScrollVertically(position);
	}
	public override void OnDragLeave(Control dragSource) {
		base.OnDragLeave(dragSource);
		ColumnChooserControl.StopScrolling();
	}

	public override void Drop(Control dragSource, Point position) {
		base.Drop(dragSource, position);
		ColumnChooserControl.StopScrolling();
	}

	/// <summary>
	/// Compares the pointer with the vertical midpoint of the nearest header in chooser
	/// coordinates. For a header at Y 40 with height 20 the midpoint is 50, so a pointer at Y 55
	/// drops after it and a pointer at Y 45 drops before it.
	/// </summary>
	protected override bool CanDropAfter(Point position, Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.ColumnHeaderControl nearestHeader) {
		return position.Y > nearestHeader.GetRelativeElementRect(VisualRoot)!.Value.Y + nearestHeader.Bounds.Height / 2;
	}
}
