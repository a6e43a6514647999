/*
 * Keeps each dock item's DockManager in step with collection membership. Every insert, replace,
 * remove or clear goes through AttachItem or DetachItem, which set or clear the item's manager and
 * then call the subclass hooks.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

public abstract class BaseItemCollection<T> : ObservableCollection<T>
    where T : DockItemBase
{
    protected BaseItemCollection(DockManager dockManager)
    {
        DockManager = dockManager;
    }

    protected DockManager DockManager { get; }

    protected override void InsertItem(int index, T item)
    {
        // Attach runs before the item enters the list, so a subclass hook can still act on the
        // item's earlier owner.
        AttachItem(item);
        base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        base.RemoveItem(index);
        DetachItem(item);
    }

    protected override void ClearItems()
    {
        // Items are detached while still in the list, before base clear raises its reset
        // notification.
        this.ForEach(DetachItem);
        base.ClearItems();
    }

    protected override void SetItem(int index, T item)
    {
        var oldItem = this[index];
        base.SetItem(index, item);

        DetachItem(oldItem);
        AttachItem(item);
    }

    private protected virtual void OnAttachItem(T item)
    {
    }

    private protected virtual void OnDetachItem(T item)
    {
    }

    private void AttachItem(T item)
    {
        DockManager.SetDockManager(item, DockManager);
        OnAttachItem(item);
    }

    private void DetachItem(T item)
    {
        DockManager.SetDockManager(item, null);
        OnDetachItem(item);
    }
}
