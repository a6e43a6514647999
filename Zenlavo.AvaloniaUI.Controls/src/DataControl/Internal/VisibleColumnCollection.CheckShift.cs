/*
 * Keeps the ordered list of columns currently shown, derived from the full column collection.
 * Rebuild sorts every column (left-fixed, then unfixed, then right-fixed), writes each column's
 * VisibleIndex and ActualVisibleIndex, and marks IsLast at each fixed-group boundary.
 * UpdateColumnIndex moves one column without a full rebuild and shifts its neighbours'
 * VisibleIndex. A Locker makes calls that arrive during an update return at once.
 * afterUpdateAction runs after each rebuild that is not skipped and after each successful move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
public class VisibleColumnCollection : IReadOnlyList<ColumnBase>
{
	readonly List<ColumnBase> list;
	readonly IColumnCollection columns;
	readonly Locker updateLocker;
	Action? afterUpdateAction;

	protected DataControlBase DataControl => columns.DataControl;

	public VisibleColumnCollection(IColumnCollection columns, Action? afterUpdateAction = null)
	{
		this.columns = columns;
		list = new List<ColumnBase>();
		updateLocker = new Locker();
		this.afterUpdateAction = afterUpdateAction;
	}
	protected bool IsColumnVisible(ColumnBase column)
	{
		return column.IsVisible && (DataControl.ShowGroupedColumnsCore || !column.IsGrouped);
	}
	public void Rebuild()
	{
		// A call made while a rebuild or move is running is ignored.
		if (updateLocker.IsLocked)
			return;
		updateLocker.DoLockedAction(() =>
		{
			list.Clear();
			var sortedColumns = GetSortedColumnList();
			int visibleIndex = 0;
			for (int index = 0; index < sortedColumns.Count; index++)
			{
				var column = sortedColumns[index];
				// VisibleIndex becomes the sorted position among all columns, hidden ones
				// included. ActualVisibleIndex counts only the shown columns and is -1 for hidden
				// ones.
				column.VisibleIndex = index;
				if (IsColumnVisible(column))
				{
					list.Add(column);
					column.ActualVisibleIndex = visibleIndex++;
				}
				else
					column.ActualVisibleIndex = -1;
			}
			UpdateColumnIsLast();
		});
		afterUpdateAction?.Invoke();
	}
	void UpdateColumnIsLast()
	{
		for (int i = 0; i < list.Count; i++)
			list[i].IsLast = i == list.Count - 1 || list[i].FixedMode != list[i + 1].FixedMode;
	}
	List<ColumnBase> GetSortedColumnList()
	{
		var sortedList = new List<ColumnBase>();
		for (int i = 0; i < columns.Count; i++)
		{
			var column = columns[i];
			// Index records the collection position, which the comparison uses as a tie-breaker.
			column.Index = i;
			sortedList.Add(column);
		}
		sortedList.Sort(VisibleComparison);
		return sortedList;
	}
	public bool UpdateColumnIndex(ColumnBase column, int index, int oldIndex)
	{
		if (updateLocker.IsLocked)
			return false;
		bool result = updateLocker.DoLockedAction<bool>(() => {
			// Neighbours are shifted first. The sorted position is then converted to a position in
			// the shown list by subtracting the hidden columns before it. For example, with a
			// sorted order of A, hidden B, C and target 3, the list position is 2.
			UpdateVisibleIndices(column, index, oldIndex);
			if (!IsColumnVisible(column))
				return false;
			return UpdateColumnIndexCore(column, index - GetInvisibleColumnsBeforeIndex(index));
		});
		if (result)
			afterUpdateAction?.Invoke();
		// IsLast is refreshed whenever the update was not skipped, even if the column did not
		// move.
		UpdateColumnIsLast();
		return result;
	}
	int GetInvisibleColumnsBeforeIndex(int index)
	{
		var sortedList = GetSortedColumnList();
		int result = 0;
		for (int i = 0; i < index; i++)
		{
			if (!IsColumnVisible(sortedList[i]))
				result++;
		}
		return result;
	}
	bool UpdateColumnIndexCore(ColumnBase column, int index)
	{	   
		// The target is clamped to the list's range. The call returns false when the column is
		// already there. Otherwise the column is inserted, or removed and reinserted, and every
		// ActualVisibleIndex is renumbered from 0.
		if (index < 0)
			index = 0;
		if (index >= Count)
			index = Count - 1;
		int oldIndex = list.IndexOf(column);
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

		void UpdateActualVisibleIndices()
		{
			for (int i = 0; i < Count; i++)
			{
				list[i].ActualVisibleIndex = i;
			}
		}
	}
	void UpdateVisibleIndices(ColumnBase focusedColumn, int currentVisibleIndex, int oldIndex)
	{
		// An old index of -1 becomes Int32.MaxValue, so every column at or after the new index
		// moves up by one. A move from 2 to 5 changes indices 3 to 5 into 2 to 4. A move from 5 to
		// 2 changes indices 2 to 4 into 3 to 5. The moved column's own VisibleIndex is not changed
		// here.
		oldIndex = CorrectIndex(oldIndex);
		(int min, int max) = (Math.Min(oldIndex, currentVisibleIndex), Math.Max(oldIndex, currentVisibleIndex));
		bool shiftRight = currentVisibleIndex > oldIndex;
		for (int i = 0; i < columns.Count; i++)
		{
			var column = columns[i];
			if (column != null && column != focusedColumn && 
				CheckShift(column.VisibleIndex, shiftRight, (min, max))) 
			{
				column.VisibleIndex = shiftRight ?
					column.VisibleIndex - 1 : column.VisibleIndex + 1;
			}
		}
		int CorrectIndex(int index) => index > -1 ? index : Int32.MaxValue;
		bool CheckShift(int index, bool shiftRight, (int, int) bounds) => shiftRight ?
			index > bounds.Item1 && index <= bounds.Item2 : index >= bounds.Item1 && index < bounds.Item2;
	}
	#region IReadOnlyList<ColumnBase>
	public int Count => list.Count;
	/// <summary>
	/// Out-of-range reads return null instead of throwing, so FirstVisible and LastVisible return
	/// null on an empty list.
	/// </summary>
	public ColumnBase? this[int index] => (index >= 0) && (index < Count) ? list[index] : null;
	IEnumerator<ColumnBase> IEnumerable<ColumnBase>.GetEnumerator() => list.GetEnumerator();
	IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	#endregion IReadOnlyList<ColumnBase>

	public ColumnBase LastVisible() => this[Count - 1];
	public ColumnBase FirstVisible() => this[0];

	/// <summary>
	/// Columns are ordered Left before None before Right. Within a group, negative VisibleIndex
	/// values sort last, and equal values fall back to collection Index.
	/// </summary>
	int VisibleComparison(ColumnBase columnA, ColumnBase columnB)
	{
		if (columnA.FixedMode != columnB.FixedMode)
		{
			if (columnA.FixedMode == FixedMode.Left)
				return -1;
			else if (columnA.FixedMode == FixedMode.Right)
				return 1;
			else
				return columnB.FixedMode == FixedMode.Left ? 1 : -1;
		}
		if (columnA.VisibleIndex == columnB.VisibleIndex)
			return Comparer.Default.Compare(columnA.Index, columnB.Index);
		if (columnA.VisibleIndex < 0)
			return 1;
		if (columnB.VisibleIndex < 0)
			return -1;
		return Comparer.Default.Compare(columnA.VisibleIndex, columnB.VisibleIndex);
	}
}
