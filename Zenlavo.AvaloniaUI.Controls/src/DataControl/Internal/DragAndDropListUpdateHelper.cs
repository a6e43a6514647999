/*
 * Static helpers that apply drag-and-drop changes to a list. When the list is a DataView, they
 * write through its underlying DataTable's Rows; otherwise they use IList. ConvertItems builds new
 * rows of the target table that carry the dragged items' values, so they can be inserted.
 * ConvertItemsBack maps inserted DataRows back to the list's DataRowView entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
	class DragAndDropListUpdateHelper {
		public static void AddItems(IList list, IEnumerable<object> items) {
			DataView? dataView = list as DataView;
			foreach (object item in items) {
				if (dataView != null)
					dataView.Table!.Rows.Add((DataRow)item);
				else
					list.Add(item);
			}
		}
		public static void InsertItems(IList list, int index, IEnumerable<object> items) {
			DataView? dataView = list as DataView;
			// Inserting in reverse at one index keeps the original order: inserting A,B at 2 puts
			// B at 2, then A at 2, giving A,B.
			foreach (object item in items.Reverse()) {
				if (dataView != null)
					dataView.Table!.Rows.InsertAt((DataRow)item, index);
				else
					list.Insert(index, item);
			}
		}
		public static void RemoveItem(IList list, int index) {
			DataView? dataView = list as DataView;
			if (dataView != null)
				dataView.Table!.Rows.RemoveAt(index);
			else
				list.RemoveAt(index);
		}
		public static void RemoveItems(IList list, IEnumerable<int> indexes) {
			DataView? dataView = list as DataView;
			// Removing from the highest index first keeps the remaining indexes valid: for indexes
			// 1 and 3, index 3 goes first, so index 1 still names the same item.
			foreach (var index in indexes.OrderByDescending(x => x)) {
				if (dataView != null)
					dataView.Table!.Rows.RemoveAt(index);
				else
					list.RemoveAt(index);
			}
		}
		public static IEnumerable<object> ConvertItems(IList list, IEnumerable<object> items) {
			DataView? dataView = list as DataView;
			if (dataView == null)
				return items;
			return items.Select(row => {
				DataRow dataRow = dataView.Table!.NewRow();
				// An item that is neither a DataRow nor a DataRowView yields a new row with the
				// table's default values.
				if (row is DataRow)
					dataRow.ItemArray = ((DataRow)row).ItemArray;
				else if (row is DataRowView)
					dataRow.ItemArray = ((DataRowView)row).Row.ItemArray;
				return dataRow;
			}).ToList();
		}
		public static IEnumerable<object> ConvertItemsBack(IList list, IEnumerable<object> items) {
			if (!(list is DataView))
				return items;
			// Items that are not DataRows are dropped here, and a duplicate DataRow makes
			// ToDictionary throw.
			Dictionary<DataRow, bool> dataRowsDict = items.OfType<DataRow>().ToDictionary(x => x, y => true);
			return GetDataRows(list, dataRowsDict);
		}
		public static void AcceptChanges(IList list) {
			DataView? dataView = list as DataView;
			// Marks all table rows unchanged once the move is done.
			if (dataView != null) dataView.Table!.AcceptChanges();
		}
		static IEnumerable<object> GetDataRows(IList list, Dictionary<DataRow, bool> dataRowsDict) {
			// Each list element is cast to DataRowView, and matches are yielded in list order, not
			// in the order of the items.
			foreach (DataRowView item in list) {
				if (dataRowsDict.ContainsKey(item.Row))
					yield return item;
			}
		}
	}
}
