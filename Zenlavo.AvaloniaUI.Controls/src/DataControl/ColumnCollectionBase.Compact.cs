/*
 * Keeps a typed column list in step with a field-name lookup cache and with the data control that
 * owns it. Every insert, replace, remove and clear sets or clears the column's Owner, updates the
 * cache and notifies the owning control. Lookups by field name read only the cache. Columns report
 * renames through OnColumnFieldNameChanged so that the cache follows the new name.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;

public class ColumnCollectionBase<ColumnType> : Common.LockableObservableCollection<ColumnType>, IColumnCollection where ColumnType : ColumnBase {
	public ColumnCollectionBase(DataControlBase owner) => Owner = owner;
	internal readonly Dictionary<string, ColumnType> fieldNameToColumnCache = [];

	protected internal DataControlBase Owner { get; }
	public ColumnType this[string fieldName] {
		get => GetColumnByFieldName(fieldName);
	}

	protected override void InsertItem(int index, ColumnType item) {
		item.Owner = this;
		base.InsertItem(index, item);
		OnInsertItem(item);
	}
	protected override void RemoveItem(int index) {
		// OnRemoveItem runs before the base removal because it reads the column through
		// this[index], which must still hold it.
		OnRemoveItem(index);
		base.RemoveItem(index);
	}
	protected override void SetItem(int index, ColumnType item) {
		// A replacement is handled as a removal followed by an insert, so the old column loses its
		// Owner and its cache entry.
		OnRemoveItem(index);
		item.Owner = this;
		base.SetItem(index, item);
		OnInsertItem(item);
	}
	protected override void ClearItems() {
		// Each column is detached and reported as removed while it is still in the list, and
		// afterwards the cache is emptied as a whole.
		for(int i = 0; i < Count; i++)
			OnRemoveItem(i);
		base.ClearItems();
		fieldNameToColumnCache.Clear();
	}
	protected virtual void OnInsertItem(ColumnType column){
		// Columns without a field name are not cached, so they cannot be found by name. For a
		// duplicate name, the column inserted last takes the entry.
		if(!string.IsNullOrEmpty(column.FieldName))
			fieldNameToColumnCache[column.FieldName] = column;
		Owner.OnColumnAdded(column);
	}
	protected virtual void OnRemoveItem(int index) {
		var column = this[index];
		if(!string.IsNullOrEmpty(column.FieldName))
			fieldNameToColumnCache.Remove(column.FieldName);
		column.Owner = null;
		Owner.OnColumnRemoved(column);
	}
	protected ColumnType GetColumnByFieldName(string fieldName) {
		// A null, empty or unknown name returns null rather than throwing.
		if(string.IsNullOrEmpty(fieldName)) return default;
		if(fieldNameToColumnCache.TryGetValue(fieldName, out var column))
			return column;
		return default;
	}
	ColumnBase IColumnCollection.this[string fieldName] => this[fieldName];
	ColumnBase IColumnCollection.this[int index] => this[index];
	/// <summary>
	/// Moves the cache entry from the previous name to the column's current one. The cast requires
	/// the column to be of this collection's element type.
	/// </summary>
	void IColumnCollection.OnColumnFieldNameChanged(string oldFieldName, ColumnBase column) {
		if(!string.IsNullOrEmpty(oldFieldName))
			fieldNameToColumnCache.Remove(oldFieldName);
		if(!string.IsNullOrEmpty(column.FieldName))
			fieldNameToColumnCache[column.FieldName] = (ColumnType)column;
	}
	DataControlBase IColumnCollection.DataControl => Owner;
}
