/*
 * Configures a dock item for a given DockManager, using a source item object.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public interface IDockManagerItemAdapter {
        void Adapt(DockManager dockManager, DockItemBase dockItem, object item);
    }
}
