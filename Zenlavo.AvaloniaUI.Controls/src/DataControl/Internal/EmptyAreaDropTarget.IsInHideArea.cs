/*
 * Handles a column header dragged away from the header panel. When the pointer is more than 60
 * units outside the panel on any side, this code shows a "no" cursor, and a drop there moves the
 * column to index -1 with no target placement. While dragging, unfixed columns scroll the data
 * control horizontally. Leaving or dropping stops the scrolling and restores the cursor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using System;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal;

public class EmptyAreaDropTarget : DropTargetBase 
{
	/// <summary>
	/// This single shared instance is compared by reference, which lets the code recognise the
	/// cursor it set itself.
	/// </summary>
	internal static Cursor HideAreaCursor = new Cursor(StandardCursorType.No);
	private Cursor? oldCursor;
	readonly Thickness HideAreaOffset = new Thickness(60);

	public EmptyAreaDropTarget(DataControlBase dataControl)
	{
		DataControl = dataControl;
	}
	public override Visual? VisualRoot => DataControl;
	protected DataControlBase DataControl { get; }
	public override void Drop(Control dragSource, Point position) 
	{
		if (dragSource is ColumnHeaderControl header && IsInHideArea(position)) {
			DataControl.MoveColumnTo(header.Column!, -1, 
				ColumnHeaderControl.GetColumnHeaderPlacement(header), null);
		}
		DataControl.StopScrolling();
		UpdateHideAreaCursor(dragSource, false);
	}
	public override void OnDragOver(Control dragSource, Point position)
	{
		UpdateHideAreaCursor(dragSource, IsInHideArea(position));
		if (DataControl.DragColumn.FixedMode == FixedMode.None)
			DataControl.ScrollHorizontally(position.X);
	}
	public override void OnDragLeave(Control dragSource)
	{
		DataControl.StopScrolling();
		UpdateHideAreaCursor(dragSource, false);
	}
	void UpdateHideAreaCursor(Control dragSource, bool show) 
	{
		if (show) {
			if (dragSource.Cursor != HideAreaCursor) {
				// The previous cursor is saved only when switching, so repeated drag-over calls do
				// not overwrite it with the hide cursor.
				oldCursor = dragSource.Cursor;
				dragSource.Cursor = HideAreaCursor;
			}
		}
		else if (dragSource.Cursor == HideAreaCursor) {
			dragSource.Cursor = oldCursor;
		}
	}
	bool IsInHideArea(Point position)
	{
		var headerRect = DataControl.ColumnHeadersPanel.GetRelativeElementRect(VisualRoot);
		// If the panel's rectangle relative to the root cannot be found, no point counts as the
		// hide area.
		if (headerRect == null) return false;
		// The position is converted to panel-local coordinates. For a panel at (20,10) sized
		// 300x30, the point (400,15) becomes (380,5). That lies outside the inflated X range of
		// -60 to 360, so it is in the hide area.
		var relativePosition = new Point(position.X - headerRect.Value.X, position.Y - headerRect.Value.Y);
		var controlRect = new Rect(new Point(0, 0), DataControl.ColumnHeadersPanel.Bounds.Size)
					.Inflate(HideAreaOffset);
		return !controlRect.Contains(relativePosition);		
	}
}
