/*
 * Holds a list view's field infos in an observable collection and mirrors them in a dictionary
 * keyed by field name, so lookups by name skip a scan. Insert, remove and clear keep that
 * dictionary, each item's Owner and the OnInsertItem/OnRemoveItem hooks in step.
 */
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.ListView.Data.Internal;

namespace Zenlavo.AvaloniaUI.Controls.ListView.Data {
	public class ListViewFieldInfoCollection : LockableObservableCollection<ListViewDataFieldInfo> {
		/// <summary>
		/// Only items with a non-empty FieldName are kept here. With duplicate names the last
		/// inserted wins, and removing either item removes the key.
		/// </summary>
		readonly Dictionary<string, ListViewDataFieldInfo> fieldNameToColumnCache = new Dictionary<string, ListViewDataFieldInfo>();
		public ListViewFieldInfoCollection(ListViewControl owner) {
			Owner = owner;
		}
		protected internal ListViewControl Owner { get; }
		/// <summary>
		/// Returns null for a null, empty or unknown name instead of throwing.
		/// </summary>
		public ListViewDataFieldInfo this[string fieldName] => GetColumnByFieldName(fieldName);
		protected override void InsertItem(int index, ListViewDataFieldInfo item) {
			item.Owner = this;
			base.InsertItem(index, item);
			if(!string.IsNullOrEmpty(item.FieldName))
				fieldNameToColumnCache[item.FieldName] = item;
			OnInsertItem(item);
		}
		/// <summary>
		/// The hook runs while the item is still in the list; Owner is cleared only after the base
		/// removal.
		/// </summary>
		protected override void RemoveItem(int index) {
			ListViewDataFieldInfo column = this[index];
			if(!string.IsNullOrEmpty(column.FieldName))
				fieldNameToColumnCache.Remove(column.FieldName);
			OnRemoveItem(column);
			base.RemoveItem(index);
			column.Owner = null;
		}
		/// <summary>
		/// Each item gets OnRemoveItem before the list is emptied.
		/// </summary>
		protected override void ClearItems() {
			for(int i = 0; i < Count; i++) {
				OnRemoveItem(this[i]);
			}
			base.ClearItems();
			fieldNameToColumnCache.Clear();
		}
		protected virtual void OnInsertItem(ListViewDataFieldInfo column) {
		}
		protected virtual void OnRemoveItem(ListViewDataFieldInfo column) {
		}
		ListViewDataFieldInfo GetColumnByFieldName(string fieldName) {
			if(string.IsNullOrEmpty(fieldName))
				return null;
			ListViewDataFieldInfo result;
			if(fieldNameToColumnCache.TryGetValue(fieldName, out result))
				return result;
			return null;
		}
	}
}
