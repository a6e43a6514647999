/*
 * Internal contract with a single operation: removing a given DockItemBase.
 */
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    internal interface IItemCollectionAccessor {
        void Remove(DockItemBase item);
    }
}
