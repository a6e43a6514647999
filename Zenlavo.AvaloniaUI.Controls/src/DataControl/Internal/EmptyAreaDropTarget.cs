/*
 * Handles a column header dragged outside the header panel. While the pointer is more than 60
 * units beyond the panel's bounds, the source shows a 'no' cursor, and a drop there passes -1 as
 * the column's new index with no target placement. Anywhere else, drag-over only scrolls the
 * control horizontally, and only when the dragged column is not fixed.
 */
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal
{
	public class EmptyAreaDropTarget : DropTargetBase
	{
		/// <summary>
		/// A single shared instance, compared by reference to tell whether the hide cursor is
		/// currently applied.
		/// </summary>
		internal static Cursor HideAreaCursor = new Cursor(StandardCursorType.No);

		readonly Avalonia.Thickness HideAreaOffset = new Avalonia.Thickness(60d);
		Cursor oldCursor;

		public EmptyAreaDropTarget(DataControlBase dataControl)
		{
			this.DataControl = dataControl;
		}
		public override Avalonia.Visual VisualRoot => DataControl;
		protected DataControlBase DataControl { get; }
		public override void Drop(Avalonia.Controls.Control dragSource, Avalonia.Point position)
		{
			if (dragSource is ColumnHeaderControl header && IsHidePosition(position))
				DataControl.MoveColumnTo(header.Column, -1, ColumnHeaderControl.GetColumnHeaderPlacement(header), null);

			// Scrolling started during drag-over is stopped, and the saved cursor is restored, on
			// both drop and leave.
			DataControl.StopScrolling();
			UpdateHideAreaCursor(dragSource, false);
		}
		public override void OnDragOver(Avalonia.Controls.Control dragSource, Avalonia.Point position)
		{
			UpdateHideAreaCursor(dragSource, IsHidePosition(position));
			if(DataControl.DragColumn.FixedMode == FixedMode.None)
				DataControl.ScrollHorizontally(position.X);
		}
		public override void OnDragLeave(Avalonia.Controls.Control dragSource)
		{
			DataControl.StopScrolling();
			UpdateHideAreaCursor(dragSource, false);
		}
		public override bool IsHidePosition(Avalonia.Point position)
		{
			var rect = VisualTreeHelper.GetRelativeElementRect(DataControl.ColumnHeadersPanel, VisualRoot);
			if (rect == null)
				return false;
			// Example: a panel at (20,40) sized 500x30 maps the point (300,200) to (280,160); the
			// inflated area spans -60..560 by -60..90, so the point lies outside it and counts as
			// a hide position.
			var point = new Avalonia.Point(position.X - rect.Value.X, position.Y - rect.Value.Y);
			var area = new Avalonia.Rect(new Avalonia.Point(), DataControl.ColumnHeadersPanel.Bounds.Size).Inflate(HideAreaOffset);
			return !area.Contains(point);
		}
		
		void UpdateHideAreaCursor(Avalonia.Controls.Control dragSource, bool show)
		{
			if (show)
			{
				// The previous cursor is saved only on the first switch, so repeated drag-over
				// calls do not overwrite it with the hide cursor itself.
				if (dragSource.Cursor != HideAreaCursor)
				{
					oldCursor = dragSource.Cursor;
					dragSource.Cursor = EmptyAreaDropTarget.HideAreaCursor;
				}
			}
			else
				if (dragSource.Cursor == EmptyAreaDropTarget.HideAreaCursor)
					dragSource.Cursor = oldCursor;
		}
	}
}
