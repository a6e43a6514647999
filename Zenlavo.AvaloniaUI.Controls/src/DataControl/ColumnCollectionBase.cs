/*
 * Keeps an ordered, observable list of columns for one data control, plus a dictionary from each
 * non-empty field name to its column for fast lookup by name. Every insert, replace, remove and
 * clear sets or clears the column's back-reference, updates the dictionary and tells the owning
 * control which column was added or removed. A column reports a change to its field name through
 * the interface method, which moves its dictionary entry to the new name.
 */
using System.Collections.Generic;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    /// <summary>
    /// Provides a strongly typed collection of data columns.
    /// </summary>
    /// <typeparam name="ColumnType">A type that inherits from the <see cref="ColumnBase"/> type.</typeparam>
    public class ColumnCollectionBase<ColumnType> : Common.LockableObservableCollection<ColumnType>, IColumnCollection where ColumnType : ColumnBase {
        /// <summary>
        /// Holds only columns whose FieldName is non-empty; when two columns share a field name,
        /// the one inserted later replaces the earlier entry.
        /// </summary>
        internal readonly Dictionary<string, ColumnType> fieldNameToColumnCache = new Dictionary<string, ColumnType>();
        public ColumnCollectionBase(DataControlBase owner) {
            Owner = owner;
        }

        /// <summary>
        /// Gets the parent object.
        /// </summary>
        protected internal DataControlBase Owner { get; }

        /// <summary>
        /// Gets a column with a specific field name.
        /// </summary>
        /// <param name="fieldName">A string value that specifies a field name of the column to be retrieved.</param>
        /// <returns>The column with the specified field name.</returns>
        public ColumnType this[string fieldName] {
            get { return GetColumnByFieldName(fieldName); }
        }


        protected override void InsertItem(int index, ColumnType item) {
            item.Owner = this;
            base.InsertItem(index, item);
            OnInsertItem(item);
        }
        /// <summary>
        /// The removal hooks run before the base removal because OnRemoveItem reads the column at
        /// index; after the base removal that index would hold a different column or be out of
        /// range.
        /// </summary>
        protected override void RemoveItem(int index) {
            OnRemoveItem(index);
            base.RemoveItem(index);
        }
        /// <summary>
        /// A replacement is handled as removing the old column and then inserting the new one, so
        /// the dictionary and the owner each see two separate events.
        /// </summary>
        protected override void SetItem(int index, ColumnType item) {
            OnRemoveItem(index);
            item.Owner = this;
            base.SetItem(index, item);
            OnInsertItem(item);
        }
        /// <summary>
        /// Each column is detached and reported to the owner while the items still exist; only
        /// after that is the dictionary emptied.
        /// </summary>
        protected override void ClearItems() {
            for(int i = 0; i < Count; i++) {
                OnRemoveItem(i);
            }
            base.ClearItems();
            fieldNameToColumnCache.Clear();
        }
        protected virtual void OnInsertItem(ColumnType column) {
            if(!string.IsNullOrEmpty(column.FieldName)) {
                fieldNameToColumnCache[column.FieldName] = column;
            }
            Owner.OnColumnAdded(column);
        }
        protected virtual void OnRemoveItem(int index) {
            var removedItem = this[index];
            if(!string.IsNullOrEmpty(removedItem.FieldName)) {
                fieldNameToColumnCache.Remove(removedItem.FieldName);
            }
            removedItem.Owner = null;
            Owner.OnColumnRemoved(removedItem);
        }
        /// <summary>
        /// Looks the name up in the dictionary alone, and returns null for a null or empty name and
        /// for a name that no column carries.
        /// </summary>
        protected ColumnType GetColumnByFieldName(string fieldName) {
            if(string.IsNullOrEmpty(fieldName)) return null;
            if(fieldNameToColumnCache.TryGetValue(fieldName, out ColumnType column)) {
                return column;
            }
            return null;
        }
        ColumnBase IColumnCollection.this[string fieldName] {
            get { return this[fieldName]; }
        }
        ColumnBase IColumnCollection.this[int index] {
            get { return this[index]; }
        }
        /// <summary>
        /// Drops the old key, if there is one, and files the column under its new non-empty name,
        /// so after a rename to an empty name the column is reachable only by index.
        /// </summary>
        void IColumnCollection.OnColumnFieldNameChanged(string oldFieldName, ColumnBase column) {
            if(!string.IsNullOrEmpty(oldFieldName)) {
                fieldNameToColumnCache.Remove(oldFieldName);
            }
            if(!string.IsNullOrEmpty(column.FieldName)) {
                fieldNameToColumnCache[column.FieldName] = (ColumnType)column;
            }
        }
        DataControlBase IColumnCollection.DataControl {
            get { return Owner; }
        }
    }
}
