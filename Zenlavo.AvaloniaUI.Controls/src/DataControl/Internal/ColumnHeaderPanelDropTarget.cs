/*
 * Adapts the shared header drop-target logic to a panel of column headers: it maps a header to a
 * visible-column position, refuses drops that map to -1, and shows the target by setting the data
 * control's HeaderDropIndex, where -1 hides it.
 */
using System;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal
{
    public class ColumnHeaderPanelDropTarget : ColumnHeaderDropTargetBase
    {
        public ColumnHeaderPanelDropTarget(DataControlBase dataControl, ColumnHeaderPanel panel)
            : base(dataControl, new Lazy<Panel>(panel)) { }

        /// <summary>
        /// Dropping past the last header appends the column, e.g. five visible columns give index
        /// 5.
        /// </summary>
        protected override int DefaultDropIndex => DataControl.VisibleColumns.Count;

        protected override int DropIndexFromHeader(ColumnHeaderControl header)
        {
            // A header with no column also yields -1, because the null comparison is false and the
            // ?? falls back.
            if (header.Column?.ActualVisibleIndex < 0)
                return -1;
            return header.Column?.VisibleIndex ?? -1;
        }

        protected override int DragOverIndexFromHeader(ColumnHeaderControl header)
        {
            return header.Column?.ActualVisibleIndex ?? -1;
        }

        protected override bool CanDropCore(ColumnHeaderControl header, int currentIndex, int dropIndex)
        {
            // Rejects headers that map to no position before the base checks run.
            if (dropIndex == -1)
                return false;
            return base.CanDropCore(header, currentIndex, dropIndex);
        }

        protected override void HideDropIndicator()
        {
            DataControl.HeaderDropIndex = -1;
        }

        protected override void UpdateDropIndicator(int dropIndex)
        {
            DataControl.HeaderDropIndex = dropIndex;
        }
    }
}
