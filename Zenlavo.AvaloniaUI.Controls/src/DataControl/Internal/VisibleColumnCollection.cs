/*
 * Keeps an ordered list of the visible columns of a column collection, and keeps each column's
 * index fields in step with it. Rebuild sorts every column into left-fixed, unfixed and
 * right-fixed groups ordered by VisibleIndex, then renumbers VisibleIndex and ActualVisibleIndex
 * and marks the last column of each group. UpdateColumnIndex moves one column, shifting the
 * VisibleIndex of the others and repositioning it in the visible list. A lock makes calls arriving
 * during an update return at once, and the optional callback runs after a rebuild or after a move
 * that changed the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal
{
	public class VisibleColumnCollection : IReadOnlyList<ColumnBase>
	{
		readonly List<ColumnBase> list;
		readonly IColumnCollection columns;
		readonly Locker updateLocker;
		System.Action afterUpdateAction;

		public VisibleColumnCollection(IColumnCollection columns, System.Action afterUpdateAction = null)
		{
			this.columns = columns;
			this.list = new List<ColumnBase>();
			this.updateLocker = new Locker();
			this.afterUpdateAction = afterUpdateAction;
		}
		protected DataControlBase DataControl => columns.DataControl;
		protected bool IsColumnVisible(ColumnBase column) => column.IsVisible && (DataControl.ShowGroupedColumnsCore || !column.IsGrouped);
		public void Rebuild()
		{
			if (updateLocker.IsLocked)
				return;
			updateLocker.DoLockedAction(() =>
			{
				list.Clear();
				var sortedList = GetSortedColumnList();
				int actualVisibleIndex = 0;
				for (int i = 0; i < sortedList.Count; i++)
				{
					var col = sortedList[i];
					// VisibleIndex numbers every column, hidden ones included, while
					// ActualVisibleIndex counts only listed columns and is -1 for the rest.
					col.VisibleIndex = i;
					if (IsColumnVisible(col))
					{
						list.Add(col);
						col.ActualVisibleIndex = actualVisibleIndex++;
					}
					else
						col.ActualVisibleIndex = -1;
				}
				UpdateColumnIsLast();
			});
			afterUpdateAction?.Invoke();
		}
		void UpdateColumnIsLast()
		{
			for (var i = 0; i < list.Count; i++)
				list[i].IsLast = i == list.Count - 1 || list[i].FixedMode != list[i + 1].FixedMode;
		}
		List<ColumnBase> GetSortedColumnList()
		{
			var result = new List<ColumnBase>();
			for (int i = 0; i < columns.Count; i++)
			{
				var col = columns[i];
				// Index records the position in the source collection and breaks ties between
				// equal VisibleIndex values during the sort.
				col.Index = i;
				result.Add(col);
			}
			result.Sort(VisibleComparison);
			return result;
		}
		public bool UpdateColumnIndex(ColumnBase column, int index, int oldIndex)
		{
			if (updateLocker.IsLocked)
				return false;
			var result = updateLocker.DoLockedAction(() =>
			{
				UpdateVisibleIndices(column, index, oldIndex);
				if (!IsColumnVisible(column))
					return false;
				// The target index counts hidden columns, so those sorted before it are subtracted
				// to get a position in the visible list; for example, index 5 with two hidden
				// columns ahead becomes 3.
				return UpdateColumnIndexCore(column, index - GetInvisibleColumnsBeforeIndex(index));
			});
			if (result)
				afterUpdateAction?.Invoke();
			// IsLast is refreshed whatever the result, outside the lock.
			UpdateColumnIsLast();
			return result;
		}
		int GetInvisibleColumnsBeforeIndex(int index)
		{
			var sortedList = GetSortedColumnList();
			var invCount = 0;
			for (var i = 0; i < index; i++)
				if (!IsColumnVisible(sortedList[i]))
					invCount++;
			return invCount;
		}
		bool UpdateColumnIndexCore(ColumnBase column, int index)
		{
			// Out-of-range positions are clamped to the first or last slot of the list.
			if (index < 0)
				index = 0;
			if (index >= Count)
				index = Count - 1;
			var oldIndex = list.IndexOf(column);
			if (oldIndex == index)
				return false;
			if (oldIndex < 0)
				list.Insert(index, column);
			else
			{
				list.RemoveAt(oldIndex);
				list.Insert(index, column);
			}
			UpdateActualVisibleIndices();
			return true;
		}
		void UpdateActualVisibleIndices()
		{
			for (var i = 0; i < Count; i++)
				list[i].ActualVisibleIndex = i;
		}
		void UpdateVisibleIndices(ColumnBase focusedColumn, int currentVisibleIndex, int oldIndex)
		{
			int CorrectIndex(int index)
			{
				// A missing old index of -1 becomes int.MaxValue, so a column entering at 2 shifts
				// every other column with VisibleIndex 2 or more up by one.
				if (index <= -1)
					return int.MaxValue;
				return index;
			}
			oldIndex = CorrectIndex(oldIndex);
			var bounds = (System.Math.Min(oldIndex, currentVisibleIndex),
				System.Math.Max(oldIndex, currentVisibleIndex));
			// Moving right from 1 to 4 pulls the columns at 2..4 down by one; moving left from 4
			// to 1 pushes the columns at 1..3 up by one, freeing the slot the moved column takes.
			var lrDirection = currentVisibleIndex > oldIndex; //false - right-to-left direction 
			for (var i = 0; i < columns.Count; i++)
			{
				var column = columns[i];
				if (column == null || column == focusedColumn)
					continue;
				if (isInBounds(column.VisibleIndex, lrDirection, bounds))
					column.VisibleIndex = lrDirection ? column.VisibleIndex - 1 : column.VisibleIndex + 1;
			}
		}
		public int Count => list.Count;
		public ColumnBase this[int index]
		{
			[return: MaybeNull]
			get
			{
				if (index >= 0 && index < Count)
					return list[index];
				// Out-of-range access returns null instead of throwing, so FirstVisible and
				// LastVisible give null on an empty list.
				return default(ColumnBase);
			}
		}
		IEnumerator<ColumnBase> IEnumerable<ColumnBase>.GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
		public ColumnBase LastVisible()
		{
			return this[Count - 1];
		}
		public ColumnBase FirstVisible()
		{
			return this[0];
		}
		int VisibleComparison(ColumnBase columnA, ColumnBase columnB)
		{
			// Left-fixed columns sort first and right-fixed columns last; within a group, negative
			// VisibleIndex values go to the end and equal ones fall back to Index.
			if (columnA.FixedMode != columnB.FixedMode)
			{
				if (columnA.FixedMode == FixedMode.Left)
					return -1;
				if (columnA.FixedMode == FixedMode.Right)
					return 1;
				if (columnB.FixedMode == FixedMode.Left)
					return 1;
				return -1;//columnB.FixedMode == FixedMode.Right
			}
			if (columnA.VisibleIndex == columnB.VisibleIndex)
				return System.Collections.Comparer.Default.Compare(columnA.Index, columnB.Index);
			if (columnA.VisibleIndex < 0)
				return 1;
			if (columnB.VisibleIndex < 0)
				return -1;
			return System.Collections.Comparer.Default.Compare(columnA.VisibleIndex, columnB.VisibleIndex);
		}
		internal static bool isInBounds(int index, bool shiftRight, (int, int) bounds)
		{
			if (shiftRight)
				return index > bounds.Item1 && index <= bounds.Item2;
			else
				return index >= bounds.Item1 && index < bounds.Item2;
		}
	}
}
