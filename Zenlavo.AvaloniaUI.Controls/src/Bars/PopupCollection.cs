/*
 * Holds popup collections tied to a manager. PopupCollection belongs to a ToolbarManager, rejects
 * duplicate popups, and points each added popup's Manager at that owner, clearing it on removal.
 * OpenedPopupsCollection is a plain list bound to a PopupManager.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class PopupCollection : ObservableCollection<IPopup> {
        public PopupCollection(ToolbarManager toolbarManager) {
            Manager = toolbarManager;
        }
        public ToolbarManager Manager { get; private set; }
        protected override void InsertItem(int index, IPopup item) {
            // A duplicate is ignored silently, so no change event fires and its Manager is left as
            // is.
            if(Contains(item)) return;
            base.InsertItem(index, item);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            // Handlers of the base event run before Manager is updated, so they still see the old
            // value.
            base.OnCollectionChanged(e);
            // Old items are cleared before new ones are set, so replacing a popup with itself
            // leaves it assigned to Manager.
            if(e.OldItems != null)
                foreach(object item in e.OldItems) {
                    ((IPopup?)item)!.Manager = null;
                }
            if(e.NewItems != null)
                foreach(object item in e.NewItems) {
                    ((IPopup?)item)!.Manager = Manager;
                }
        }
    }
    public class OpenedPopupsCollection : List<IPopup> {
        public OpenedPopupsCollection(Helpers.PopupManager manager) {
            Manager = manager;
        }
        public Helpers.PopupManager Manager { get; private set; }
    }
}
