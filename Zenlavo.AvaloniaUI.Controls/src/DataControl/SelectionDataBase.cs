/*
 * Stores a selection as a dictionary from each selected item to an optional object attached to it.
 * Every change reaches the abstract OnSelectionChangedCore through OnSelectionChanged, unless the
 * update locker is held. BeginSelection must be paired with EndSelection, which unlocks and then
 * raises one Refresh, or with CancelSelection, which unlocks without notifying. Changes made while
 * the locker is held are applied to the dictionary but produce no individual notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract class SelectionDataBase<ItemType> {
        readonly Locker updateLocker = new();
        public SelectionDataBase(SelectionControllerBase selectionController) {
            SelectionController = selectionController;
            Selection = [];
        }
        /// <summary>
        /// Keys are the selected items and values are the optional attached objects. As with any
        /// Dictionary, a null key makes lookups and inserts throw.
        /// </summary>
        protected Dictionary<ItemType, object> Selection { get; }
        protected SelectionControllerBase SelectionController { get; }
        protected DataControlBase DataControl { get { return SelectionController.DataControl; } }
        public bool IsSelectionLocked { get { return updateLocker.IsLocked; } }
        public int Count { get { return Selection.Count; } }
        public void BeginSelection() {
            updateLocker.Lock();
        }
        public void CancelSelection() {
            updateLocker.Unlock();
        }
        public void EndSelection() {
            // Refresh is raised only if the locker reports unlocked after this release, so an
            // outer BeginSelection still holding it delays the notification.
            CancelSelection();
            if(IsSelectionLocked)
                return;
            OnSelectionChanged(CollectionChangeAction.Refresh, default);
        }
        public void Clear() {
            // Clearing an empty selection raises no Refresh.
            if(Count == 0)
                return;
            Selection.Clear();
            OnSelectionChanged(CollectionChangeAction.Refresh, default);
        }
        public bool IsSelected(ItemType item) {
            return Selection.ContainsKey(item);
        }
        public object? GetSelectedObject(ItemType item) {
            if(Selection.TryGetValue(item, out var selectedObject))
                return selectedObject;
            return null;
        }
        public void SetSelected(ItemType item, bool selected, object? selectedObject = null) {
            // Repeating the current state is a no-op, except when reselecting with a different
            // non-null object. For example, an item stored with X and set again with Y stores Y
            // and raises Add. Set again with null, it keeps X and raises nothing.
            if(IsSelected(item) == selected) {
                if(!selected || selectedObject == null
                    || Equals(GetSelectedObject(item), selectedObject))
                    return;
            }
            if(!selected)
                Selection.Remove(item);
            else
                Selection[item] = selectedObject;
            OnSelectionChanged(selected ? CollectionChangeAction.Add : CollectionChangeAction.Remove, item);
        }
        public void SelectAll() {
            // The lock suppresses the Refresh from Clear and each Add, so EndSelection raises a
            // single Refresh for the whole operation.
            BeginSelection();
            try {
                Clear();
                foreach(var item in GetAllVisibleItems())
                    SetSelected(item, true);
            } finally {
                EndSelection();
            }
        }
        protected void OnSelectionChanged(CollectionChangeAction changeType, ItemType item) {
            if(IsSelectionLocked)
                return;
            OnSelectionChangedCore(changeType, item);
        }
        public abstract IEnumerable<ItemType> GetSelectedItems();
        protected abstract IEnumerable<ItemType> GetAllVisibleItems();
        protected abstract void OnSelectionChangedCore(CollectionChangeAction changeType, ItemType item);
    }
}
