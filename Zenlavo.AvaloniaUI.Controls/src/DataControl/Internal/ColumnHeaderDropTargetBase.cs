/*
 * Turns a dragged column header into a column move inside a header panel. During drag-over, the
 * pointer is hit-tested to the header beneath it. A drop index is then taken from that header and
 * from which half of it the pointer is over, and an indicator is shown or hidden. On drop the same
 * check runs, and the index is passed to the data control's MoveColumnTo together with the
 * placements of the source header and of the target panel. Derived classes supply each header's
 * index, the index used when no header is hit, and the indicator drawing.
 */
using System;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal
{
	public abstract class ColumnHeaderDropTargetBase : DropTargetBase
	{
		public ColumnHeaderDropTargetBase(DataControlBase dataControl, Lazy<Panel> panel)
		{
			DataControl = dataControl;
			Panel = panel;
		}

		protected DataControlBase DataControl { get; }
		protected Lazy<Panel> Panel { get; }

		public override Avalonia.Visual VisualRoot => DataControl;

		public override void Drop(Control dragSource, Avalonia.Point position)
		{
			HideDropIndicator();
			
			// The drop is checked with DropIndexFromHeader, while drag-over may use a different
			// index source through DragOverIndexFromHeader; the panel's Lazy value is created here
			// if nothing has created it before.
			if (dragSource is ColumnHeaderControl header && CanDrop(header, position, DropIndexFromHeader) && header.Column != null)
				DataControl.MoveColumnTo(header.Column, GetDropIndex(header, position, DropIndexFromHeader), 
					ColumnHeaderControl.GetColumnHeaderPlacement(header), ColumnHeaderControl.GetColumnHeaderPlacement(Panel.Value));
		}

		bool CanDrop(ColumnHeaderControl header, Avalonia.Point position, Func<ColumnHeaderControl, int> getIndex)
		{
			var currentIndex = getIndex(header);
			var dropIndex = GetDropIndex(header, position, getIndex);
			return CanDropCore(header, currentIndex, dropIndex);
		}

		protected virtual bool CanDropCore(ColumnHeaderControl header, int currentIndex, int dropIndex)
		{
			// A negative current index means the dragged header has no place in this ordering, so
			// any target is accepted. Otherwise, for a header at 3, drop indices 3 and 4 would
			// leave it where it is and are refused, while 2 or 5 are accepted.
			if (currentIndex < 0)
				return true;
			int delta = dropIndex - currentIndex;
			return delta < 0 || delta > 1; //can't move to the same position or to drop position near it
		}

		public override void OnDragLeave(Control dragSource)
		{
			HideDropIndicator();
		}

		/// <summary>
		/// A drop on this target is never treated as a hide position.
		/// </summary>
		public override bool IsHidePosition(Avalonia.Point position) => false;

		public override void OnDragOver(Control dragSource, Avalonia.Point position)
		{
			if (dragSource is ColumnHeaderControl header && CanDrop(header, position, DragOverIndexFromHeader))
				UpdateDropIndicator(GetDropIndex(header, position, DragOverIndexFromHeader));
			else
				HideDropIndicator();
		}

		protected virtual int DragOverIndexFromHeader(ColumnHeaderControl dragSource)
		{
			return DropIndexFromHeader(dragSource);
		}

		protected int GetDropIndex(ColumnHeaderControl dragHeader, Avalonia.Point position, Func<ColumnHeaderControl, int> indexFromHeader)
		{
			var header = GetTargetContainer(position);
			if (header == null)
				return DefaultDropIndex;
			// A header from a different fixed group yields -1 rather than an index taken from the
			// other group.
			if (dragHeader.Column.FixedMode != header.Column.FixedMode)
				return -1;
			var index = indexFromHeader(header);
			return CanDropAfter(position, header) ? index + 1 : index;
		}
		protected virtual bool CanDropAfter(Avalonia.Point position, ColumnHeaderControl nearestHeader)
		{
			// Both coordinates are relative to VisualRoot: a header at X 100 that is 80 wide has
			// its midpoint at 140, so a pointer at X 150 gives the index after it.
			return position.X > Utils.VisualTreeHelper.GetRelativeElementRect(nearestHeader, VisualRoot).Value.X + nearestHeader.Bounds.Width / 2;
		}
		protected virtual ColumnHeaderControl GetTargetContainer(Avalonia.Point position)
		{
			if (VisualRoot is null)
				return null;
			return GetColumnHeaderControlAt(VisualRoot, position);
		}
		protected ColumnHeaderControl GetColumnHeaderControlAt(Avalonia.Visual visualRoot, Avalonia.Point position)
		{
			var visualHit = DragAndDropController.HitTestFromRoot(visualRoot, position);
			return Utils.VisualTreeHelper.FindVisualParent<ColumnHeaderControl>(visualHit, DataControl);
		}
		protected abstract int DefaultDropIndex { get; }
		protected abstract int DropIndexFromHeader(ColumnHeaderControl header);
		protected abstract void UpdateDropIndicator(int dropIndex);
		protected abstract void HideDropIndicator();
	}
}
