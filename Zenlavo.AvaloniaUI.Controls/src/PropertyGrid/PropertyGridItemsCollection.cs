/*
 * Observable collection that runs addAction on each item entering it and removeAction on each item
 * leaving it, before the base collection applies and announces the change.
 */
using System;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridItemsCollection<T> : LockableObservableCollection<T> where T : class {
        Action<T> addAction;
        Action<T> removeAction;
        public PropertyGridItemsCollection(Action<T> addAction, Action<T> removeAction) {
            this.addAction = addAction;
            this.removeAction = removeAction;
        }
        protected override void InsertItem(int index, T item) {
            // If addAction throws, the item is not inserted.
            addAction(item);
            base.InsertItem(index, item);
        }
        protected override void RemoveItem(int index) {
            OnRemoveItem(index);
            base.RemoveItem(index);
        }
        protected override void SetItem(int index, T item) {
            // A replaced item is reported as removed before its replacement is reported as added.
            OnRemoveItem(index);
            addAction(item);
            base.SetItem(index, item);
        }
        protected override void ClearItems() {
            // Every item is reported as removed, in index order, before the collection is emptied.
            for(int i = 0; i < Count; i++)
                OnRemoveItem(i);
            base.ClearItems();
        }
        void OnRemoveItem(int index) {
            var item = this[index];
            removeAction(item);
        }
    }
}
