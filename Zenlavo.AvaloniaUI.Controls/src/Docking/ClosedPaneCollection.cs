/*
 * Holds closed dock panes and points each member pane's ParentCollectionAccessor at this
 * collection. The private accessor lets other code remove a pane from here without holding the
 * collection itself.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class ClosedPaneCollection : BaseItemCollection<DockPane>
{
    private readonly IItemCollectionAccessor itemCollectionAccessor;
        
    public ClosedPaneCollection(DockManager dockManager) : base(dockManager)
    {
        itemCollectionAccessor = new ClosedPanesCollectionAccessor(this);
    }

    private protected override void OnAttachItem(DockPane item)
    {
        // Removing the pane from its previous owner first keeps it from being listed in two
        // collections.
        item.ParentCollectionAccessor?.Remove(item);
            
        base.OnAttachItem(item);
        item.ParentCollectionAccessor = itemCollectionAccessor;
    }

    private protected override void OnDetachItem(DockPane item)
    {
        base.OnDetachItem(item);
        item.ParentCollectionAccessor = null;
    }

    private sealed class ClosedPanesCollectionAccessor : IItemCollectionAccessor
    {
        private readonly ICollection<DockPane> collection;
            
        public ClosedPanesCollectionAccessor(ICollection<DockPane> collection)
        {
            this.collection = collection;
        }

        public void Remove(DockItemBase item)
        {
            // Items that are not panes are ignored.
            if (item is DockPane pane)
            {
                collection.Remove(pane);
            }
        }
    }
}
