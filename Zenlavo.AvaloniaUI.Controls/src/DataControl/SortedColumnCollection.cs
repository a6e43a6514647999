/*
 * Keeps the ordered list of columns that take part in sorting, with grouped columns as its leading
 * entries. Rebuild recreates the list from the columns' own state. The Apply methods make single
 * edits after a column's sort index or direction changes, and Clear drops sorting. Each of these
 * runs its edits inside updateLocker, and the Apply methods do nothing while it is locked. Rebuild
 * and index edits finish with UpdateSortIndices, which renumbers the columns and re-derives their
 * grouping, and afterUpdateAction then lets the owner react.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataControl {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Zenlavo.AvaloniaUI.Controls.Utils;

	public class SortedColumnCollection : IReadOnlyList<ColumnBase> {
		protected IColumnCollection Columns { get; }
		protected DataControlBase DataControl { get => Columns.DataControl; }

		readonly List<ColumnBase> list;
		readonly Locker updateLocker;
		Action afterUpdateAction;

		/// <summary>
		/// afterUpdateAction is optional; when it is null, edits happen without any notification.
		/// </summary>
		public SortedColumnCollection(IColumnCollection columns, Action afterUpdateAction = null) {
			Columns = columns;
			list = new List<ColumnBase>();
			updateLocker = new Locker();
			this.afterUpdateAction = afterUpdateAction;
		}
		public void Rebuild() {
			updateLocker.DoLockedAction(() => {
				list.Clear();
				// With no columns the method returns early, so afterUpdateAction is not invoked in
				// that case.
				if(Columns.Count == 0)
					return;
				foreach(ColumnBase column in Columns) {
					// Grouping is reset for every column here and rebuilt only for sorted columns
					// by UpdateSortIndices.
					column.IsGrouped = false;
					column.GroupIndex = -1;
					// A column counts as sorted if it has either an index or a direction; one with
					// only an index is given Ascending.
					if(column.SortIndex > -1 || column.SortDirection != null) {
						list.Add(column);
						if(column.SortDirection == null)
							column.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
					}
				}
				// Columns with SortIndex -1 but a direction sort ahead of indexed ones, and ties
				// fall back to column Index; renumbering then closes gaps, e.g. indices 2 and 5
				// become 0 and 1.
				list.Sort(SortIndexComparison);
				UpdateSortIndices();
				afterUpdateAction?.Invoke();
			});
		}
		public bool ApplyColumnSortIndex(ColumnBase column, int prevIndex) {
			// Returns false without touching the list while updateLocker is locked;
			// afterUpdateAction runs only when the list changed, outside the locked action.
			if(updateLocker.IsLocked) return false;
			bool result = updateLocker.DoLockedAction(() => ApplyColumnSortIndexCore(column, prevIndex));
			if(result)
				afterUpdateAction?.Invoke();
			return result;
		}
		/// <summary>
		/// prevIndex must be the column's current position in list, or -1 if it is not there; the
		/// requested SortIndex is clamped to -1..Count first.
		/// </summary>
		private bool ApplyColumnSortIndexCore(ColumnBase column, int prevIndex) {
			int newIndex = CoerceSortIndex(column.SortIndex);
			if(prevIndex == newIndex)
				return false;
			var sortDirection = column.SortDirection;
			if(newIndex == -1) {
				list.RemoveAt(prevIndex);
				sortDirection = null;
			}
			else {
				if(prevIndex == -1) {
					list.Insert(newIndex, column);
					sortDirection = System.ComponentModel.ListSortDirection.Ascending;
				}
				else {
					list.RemoveAt(prevIndex);
					// The removal shortened the list by one, so an end position is pulled back:
					// with 3 columns, moving index 0 to 3 removes it (Count 2) and inserts it at
					// 2, the end.
					if(newIndex > list.Count)
						newIndex--;
					list.Insert(newIndex, column);
				}
			}
			column.SortIndex = newIndex;
			column.SortDirection = sortDirection;
			UpdateSortIndices();
			return true;
		}
		public bool ApplyColumnSortDirection(ColumnBase column, System.ComponentModel.ListSortDirection? newDirection, bool clear = false) {
			if(updateLocker.IsLocked) return false;
			bool result = updateLocker.DoLockedAction(() => ApplyColumnSortDirectionCore(column, newDirection, clear));
			if(result)
				afterUpdateAction?.Invoke();
			return result;
		}
		private bool ApplyColumnSortDirectionCore(ColumnBase column, System.ComponentModel.ListSortDirection? sortDirection,
				bool clear) {
			// clear first drops every non-grouped sort column, so the column ends up sorting alone
			// after any grouped ones.
			if(clear) Clear(false);
			int index = list.IndexOf(column);
			if(index < 0) {
				if(sortDirection != null) {
					// Appended at the end without UpdateSortIndices, so its IsGrouped and
					// GroupIndex keep their previous values.
					column.SortIndex = list.Count;
					column.SortDirection = sortDirection;
					list.Add(column);
					return true;
				}
			}
			else {
				if(sortDirection == null) {
					column.SortIndex = -1;
					column.SortDirection = sortDirection;
					list.RemoveAt(index);
					UpdateSortIndices();
					return true;
				}
				else {
					// A direction change keeps the column's position, so no renumbering is needed.
					column.SortDirection = sortDirection;
					return true;
				}
			}
			return false;
		}

		public void Clear(bool clearGroupedColumns = true) {
			updateLocker.DoLockedAction(() => {
				int index = 0;
				// index advances only past kept grouped columns; each removal shifts the next
				// column into the same slot.
				while (index < list.Count) {
					ColumnBase column = list[index];
					if(column.IsGrouped && !clearGroupedColumns) {
						index++;
						continue;
					}
					list.RemoveAt(index);
					column.SortDirection = null;
					column.SortIndex = -1;
					column.GroupIndex = -1;
					column.IsGrouped = false;
				}
				// No renumbering follows; kept grouped columns keep their indices, which stay
				// contiguous while they occupy the leading positions.
				afterUpdateAction?.Invoke();
			});
		}
		public int Count {
			get => list.Count;
		}
		public ColumnBase this[int index] {
			get {
				// Out-of-range indexes return null instead of throwing.
				return index < 0 || index >= Count ? null : list[index];
			}
		}
		public ColumnBase this[string fieldName] {
			get { return GetColumnByFieldName(fieldName); }
		}
		private ColumnBase GetColumnByFieldName(string fieldName) {
			// Null or empty names match nothing; otherwise the first column with that FieldName
			// wins.
			if(string.IsNullOrEmpty(fieldName)) return null;
			return list.FirstOrDefault(column => column.FieldName == fieldName);
		}
		private void UpdateSortIndices() {
			for(int i = 0; i < list.Count; i++) {
				ColumnBase column = list[i];
				column.SortIndex = i;
				// The first GroupCountCore columns are grouped, and their GroupIndex equals their
				// position: with GroupCountCore 1, list A, B, C gives A group 0 and B, C group -1,
				// with sort indices 0, 1, 2.
				column.IsGrouped = i < DataControl.GroupCountCore;
				column.GroupIndex = column.IsGrouped ? i : -1;
			}
		}

		IEnumerator<ColumnBase> IEnumerable<ColumnBase>.GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();

		private int SortIndexComparison(ColumnBase columnA, ColumnBase columnB) {
			// Comparer.Default compares the boxed ints, and a null column compares as lowest.
			int result = Comparer.Default.Compare(columnA?.SortIndex, columnB?.SortIndex);
			if(result == 0)
				result = Comparer.Default.Compare(columnA?.Index, columnB?.Index);
			return result;
		}
		int CoerceSortIndex(int index) {
			if(index < 0) return -1;
			// list.Count is a valid target because inserting there appends.
			if(index > list.Count) return list.Count;
			return index;
		}
	}
}
