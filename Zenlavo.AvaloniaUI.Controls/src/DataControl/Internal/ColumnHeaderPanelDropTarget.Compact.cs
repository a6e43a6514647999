/*
 * Maps headers in a column header panel to drop positions for column drag-and-drop, and shows or
 * hides the drop marker through the data control's HeaderDropIndex, where -1 means hidden.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal;

public class ColumnHeaderPanelDropTarget : ColumnHeaderDropTargetBase {
    public ColumnHeaderPanelDropTarget(DataControlBase dataControl, ColumnHeaderPanel panel) : base(dataControl, new (panel)){
    }
    protected override int DefaultDropIndex => DataControl.VisibleColumns.Count;
    /// <summary>
    /// A header with no column, or whose column has a negative actual visible index, yields -1,
    /// which CanDropCore then rejects before asking the base class.
    /// </summary>
    protected override int DropIndexFromHeader(ColumnHeaderControl header) => header.Column?.ActualVisibleIndex < 0 ? -1 : header.Column?.VisibleIndex ?? -1;
    protected override int DragOverIndexFromHeader(ColumnHeaderControl header) => header.Column?.ActualVisibleIndex ?? -1;
    protected override bool CanDropCore(ColumnHeaderControl header, int currentIndex, int dropIndex) => dropIndex != -1 && base.CanDropCore(header, currentIndex, dropIndex);
    protected override void HideDropIndicator() => DataControl.HeaderDropIndex = -1;
    protected override void UpdateDropIndicator(int dropIndex) => DataControl.HeaderDropIndex = dropIndex;
}
