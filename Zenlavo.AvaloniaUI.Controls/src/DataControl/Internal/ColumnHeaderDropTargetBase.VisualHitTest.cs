/*
 * Turns the pointer position of a dragged column header into a target column index. While the drag
 * is over this target, it shows or hides a drop indicator, and on drop it asks the data control to
 * move the column. Hit testing finds the hit-testable element under the point and then looks for
 * the header that encloses it. The left or right half of that header decides whether the index
 * falls before or after it. Subclasses supply the header-to-index mapping, the index used when no
 * header is hit, and the indicator itself.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using System;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal;

public abstract class ColumnHeaderDropTargetBase : DropTargetBase 
{
	protected abstract void UpdateDropIndicator(int dropIndex);
	protected abstract void HideDropIndicator();
	protected DataControlBase DataControl { get; }
	protected Lazy<Panel> Panel { get; }
	public override Visual? VisualRoot => DataControl;

	protected abstract int DropIndexFromHeader(ColumnHeaderControl header);
	protected abstract int DefaultDropIndex { get; }

	public ColumnHeaderDropTargetBase(DataControlBase dataControl, Lazy<Panel> panel)
	{
		DataControl = dataControl;
		Panel = panel;
	}
	public override void Drop(Control dragSource, Point position) 
	{
		HideDropIndicator();
		// The indicator is hidden whether or not a move happens. The check and the move both use
		// DropIndexFromHeader, so they agree on the index scheme even when drag-over uses a
		// different mapping.
		if (dragSource is ColumnHeaderControl header && CanDrop(header, position, DropIndexFromHeader) && header.Column != null)
			DataControl.MoveColumnTo(header.Column, GetDropIndex(header, position, DropIndexFromHeader), 
				ColumnHeaderControl.GetColumnHeaderPlacement(header), ColumnHeaderControl.GetColumnHeaderPlacement(Panel.Value));
	}
	bool CanDrop(ColumnHeaderControl header, Point position, Func<ColumnHeaderControl, int> getIndex) 
	{
		int currentIndex = getIndex(header);
		int dropIndex = GetDropIndex(header, position, getIndex);
		return CanDropCore(header, currentIndex, dropIndex);
	}
	protected virtual bool CanDropCore(ColumnHeaderControl header, int currentIndex, int dropIndex)
	{
		// A header with no index in this panel, such as one dragged in from elsewhere, may always
		// be dropped.
		if (currentIndex < 0)
			return true;
		// Dropping at the header's own index or directly after it leaves the column where it is.
		// For example, with a current index of 3, drops at 3 or 4 are refused and drops at 2 or 5
		// are allowed.
		int newDeltaIndex = dropIndex - currentIndex;
		return newDeltaIndex < 0 || newDeltaIndex > 1;
	}
	public override void OnDragLeave(Control dragSource)
	{
		HideDropIndicator();
	}
	public override void OnDragOver(Control dragSource, Point position) 
	{
		if (dragSource is ColumnHeaderControl header && CanDrop(header, position, DragOverIndexFromHeader))
			UpdateDropIndicator(GetDropIndex(header, position, DragOverIndexFromHeader));
		else HideDropIndicator();
	}
	/// <summary>
	/// Drag-over feedback can use a different mapping than the drop itself, but by default they are
	/// the same.
	/// </summary>
	protected virtual int DragOverIndexFromHeader(ColumnHeaderControl dragSource)
	{
		return DropIndexFromHeader(dragSource);
	}
	protected int GetDropIndex(ColumnHeaderControl dragHeader, Point position, Func<ColumnHeaderControl, int> indexFromHeader)
	{
		var targetHeader = GetTargetContainer(position);
		// If no header is under the pointer, the subclass's default index is used.
		if (targetHeader == null)
			return DefaultDropIndex;
		// A header cannot land among columns of a different fixed mode, so that case yields -1.
		if (dragHeader.Column.FixedMode != targetHeader.Column.FixedMode)
			return -1;
		var dropIndex = indexFromHeader(targetHeader);
		if (CanDropAfter(position, targetHeader))
			return dropIndex + 1;
		return dropIndex;
	}
	protected virtual bool CanDropAfter(Point position, ColumnHeaderControl nearestHeader) 
	{	
		// The split is the header's horizontal midpoint. A header at X 100 with width 80 gives
		// drop-after only for X above 140.
		return position.X > nearestHeader.GetRelativeElementRect(VisualRoot)!.Value.X + nearestHeader.Bounds.Width / 2;
	}
	protected virtual ColumnHeaderControl? GetTargetContainer(Point position)
	{
		if (VisualRoot == null)
			return null;
		return GetColumnHeaderControlAt(VisualRoot, position);
	}
	protected ColumnHeaderControl? GetColumnHeaderControlAt(Visual root, Point position)
	{
		// Only hit-testable input elements are considered, and the enclosing ColumnHeaderControl
		// is then looked up with DataControl passed as the search limit.
		return root.GetVisualAt(position, element => element is InputElement { IsHitTestVisible: true }).FindVisualParent<ColumnHeaderControl>(DataControl);
	}
}
