/*
 * Keeps one DockInfo per item of the owning group, in the same order as the group's Items. Entries
 * are created on insert or replace, switched on and off by Enable and Disable together with the
 * item's history, and dropped when the item is removed.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class DockInfoCollection : ObservableCollection<DockInfo> {
        readonly DockGroup parent;
        public DockInfoCollection(DockGroup parent) {
            this.parent = parent;
        }
        /// <summary>
        /// An item that already has an entry is only disabled and not added again, so repeated
        /// inserts leave a single entry.
        /// </summary>
        public void InsertItem(int index, DockItemBase item) {
            if(Disable(item))
                return;
            var dockInfo = new DockInfo { Owner = item, Parent = parent };
            // Below the last index, the new entry goes just before the entry of the item that
            // follows it. For example, with three items, index 0 places it before the entry of
            // Items[1], while index 2 appends it.
            if(index < parent.Items.Count - 1) {
                var currentItem = parent.Items[index + 1];
                var current = this.FirstOrDefault(x => currentItem == x.Owner);
                index = this.IndexOf(current);
                this.Insert(index, dockInfo);
            }
            else
                this.Add(dockInfo);
        }
        public void SetItem(int index, DockItemBase item) {
            // An item that already has an entry leaves the slot unchanged, so no item ever gets
            // two entries.
            if(Contains(item))
                return;
            this[index] = new DockInfo { Owner = item, Parent = parent };
        }
        public void Enable(DockItemBase item) {
            var info = this.FirstOrDefault(x => item == x.Owner);
            if(info != null) {
                info.Enable();
                item.AddToHistory(info);
            }
        }
        /// <summary>
        /// Returns false when the item has no entry, and InsertItem relies on this to tell new
        /// items from existing ones.
        /// </summary>
        public bool Disable(DockItemBase item) {
            var info = this.FirstOrDefault(x => item == x.Owner);
            if(info == null)
                return false;
            info.Disable();
            item.RemoveFromHistory(info);
            return true;
        }
        public void RemoveItem(DockItemBase item) {
            var info = this.FirstOrDefault(x => item == x.Owner);
            if(info != null) {
                // Disabling first removes the entry from the item's history before the entry
                // leaves the collection.
                Disable(item);
                this.Remove(info);
            }
        }
        bool Contains(DockItemBase item) {
            return this.Any(x => item == x.Owner);
        }
    }
}
