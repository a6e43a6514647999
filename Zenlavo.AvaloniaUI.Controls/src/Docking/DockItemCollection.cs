/*
 * Forwards every change to a DockGroup's child list to that group. Insert and remove get callbacks
 * both before and after the change, while clear, move and replace get only an after callback.
 */
using System.Collections.ObjectModel;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class DockItemCollection : ObservableCollection<DockItemBase>
{
    private readonly DockGroup owner;

    internal DockItemCollection(DockGroup owner)
    {
        this.owner = owner;
    }

    protected override void InsertItem(int index, DockItemBase item)
    {
        owner.BeforeItemInsert(index, item);
        base.InsertItem(index, item);
        owner.AfterItemInsert(index, item);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        owner.BeforeItemRemove(index, item);
        base.RemoveItem(index);
        owner.AfterItemRemove(index, item);
    }

    protected override void ClearItems()
    {
        // The list is copied first because base clear empties it, and the owner still needs the
        // removed items.
        var items = this.ToList();
        base.ClearItems();
        owner.AfterClearItems(items);
    }

    protected override void MoveItem(int oldIndex, int newIndex)
    {
        base.MoveItem(oldIndex, newIndex);
        owner.AfterMoveItem(oldIndex, newIndex);
    }

    protected override void SetItem(int index, DockItemBase item)
    {
        var oldItem = this[index];
        base.SetItem(index, item);
            
        // The old item is captured before the replace so the owner can see what was swapped out.
        owner.AfterSetItem(index, oldItem, item);
    }
}
