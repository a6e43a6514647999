/*
 * Keeps an ordered list of the owner's field infos that take part in sorting, and keeps each
 * info's SortIndex, SortDirection, IsGrouped and GroupIndex in step with its position in that
 * list. Rebuild derives the whole list from the owner's field infos, while ApplyColumnSortIndex
 * and ApplyColumnSortDirection apply one info's change in place. Each runs inside a shared Locker,
 * and the two Apply methods return false without acting while it is held. Most changes end with
 * Owner.OnEndUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl
{
    /// <summary>
    /// List order is the sort order, and the first Owner.GroupCount entries count as grouped.
    /// </summary>
    public class SortInfoCollection : IReadOnlyList<IDataFieldInfo>
    {
        readonly List<IDataFieldInfo> list;
        readonly Locker updateLocker;

        public SortInfoCollection(ISortedInfoCollectionOwner owner)
        {
            Owner = owner;
            list = new List<IDataFieldInfo>();
            updateLocker = new Locker();
        }

        protected ICollection FieldInfos => Owner.FieldInfos;
        protected ISortedInfoCollectionOwner Owner { get; }

        public void Rebuild()
        {
            updateLocker.DoLockedAction(() =>
            {
                list.Clear();
                // With no field infos the method returns before Owner.OnEndUpdate is called.
                if (FieldInfos.Count == 0)
                    return;

                foreach (IDataFieldInfo info in FieldInfos)
                {
                    info.IsGrouped = false;
                    info.GroupIndex = -1;

                    // An info joins the list if it has a SortIndex of 0 or more or any direction;
                    // a direction-only info keeps SortIndex -1 and so sorts ahead of indexed ones.
                    if (info.SortIndex <= -1 && !info.SortDirection.HasValue)
                        continue;

                    list.Add(info);
                    if (!info.SortDirection.HasValue)
                        info.SortDirection = ListSortDirection.Ascending;

                }

                // Sorting by SortIndex first and renumbering afterwards turns stored indices such
                // as 2, 5, 9 into 0, 1, 2.
                list.Sort(SortIndexComparison);
                UpdateSortIndices();
                Owner.OnEndUpdate();
            });
        }

        public bool ApplyColumnSortIndex(IDataFieldInfo info, int prevIndex)
        {
            // A call made while any locked update runs is ignored and reports no change.
            if (updateLocker.IsLocked)
                return false;

            bool result = updateLocker.DoLockedAction(() => ApplyColumnSortIndexCore(info, prevIndex));
            if (result)
                Owner.OnEndUpdate();
            return result;
        }

        bool ApplyColumnSortIndexCore(IDataFieldInfo info, int prevIndex)
        {
            // Clamps to -1..Count, where -1 means removal and Count means append.
            int CheckSortIndex(int index)
            {
                if (index < 0) return -1;
                if (index > list.Count) return list.Count;
                return index;
            };

            int newIndex = CheckSortIndex(info.SortIndex);


            if (prevIndex == newIndex)
                return false;

            ListSortDirection? direction = info.SortDirection;

            if (newIndex == -1)
            {
                // Here prevIndex must be a valid position in the list.
                list.RemoveAt(prevIndex);
                direction = null;
            }
            else if (prevIndex == -1)
            {
                list.Insert(newIndex, info);
                direction = ListSortDirection.Ascending;
            }
            else
            {
                list.RemoveAt(prevIndex);
                // Count has shrunk by one after removal, so a clamped index past the end is pulled
                // back; with Count 3, prev 0 and SortIndex 5, the index clamps to 3, then becomes
                // 2 and the info is appended.
                if (newIndex > list.Count)
                    newIndex--;
                list.Insert(newIndex, info);
            }

            info.SortIndex = newIndex;
            info.SortDirection = direction;
            UpdateSortIndices();

            return true;
        }

        public bool ApplyColumnSortDirection(IDataFieldInfo info, ListSortDirection? newDirection,
            bool clear = false)
        {
            if (updateLocker.IsLocked)
                return false;

            bool result = updateLocker.DoLockedAction(() => ApplyColumnSortDirectionCore(info, newDirection, clear));
            if (result)
                Owner.OnEndUpdate();
            return result;
        }

        bool ApplyColumnSortDirectionCore(IDataFieldInfo info, ListSortDirection? sortDirection, bool clear)
        {
            // Clear(false) keeps grouped infos, so they stay ahead of the info being set.
            if (clear)
                Clear(false);

            int index = list.IndexOf(info);
            if (index < 0)
            {
                if (sortDirection.HasValue)
                {
                    // A newly sorted info is appended as the last sort key.
                    info.SortIndex = list.Count;
                    info.SortDirection = sortDirection;
                    list.Add(info);
                    return true;
                }
            }
            else
            {
                // A null direction removes the info from sorting and closes the gap by
                // renumbering.
                if (!sortDirection.HasValue)
                {
                    info.SortIndex = -1;
                    info.SortDirection = sortDirection;
                    list.RemoveAt(index);
                    UpdateSortIndices();
                    return true;
                }

                info.SortDirection = sortDirection;
                return true;
            }

            // Reached only when an unsorted info receives a null direction.
            return false;
        }

        public void Clear(bool clearGroupedColumns = true)
        {
            updateLocker.DoLockedAction(() =>
            {
                int i = 0;
                // The index advances only on a skipped entry, since RemoveAt shifts the next entry
                // into position i.
                while (i < list.Count)
                {
                    IDataFieldInfo info = list[i];
                    if (info.IsGrouped && !clearGroupedColumns)
                    {
                        i++;
                        continue;
                    }
                    
                    list.RemoveAt(i);
                    info.SortDirection = null;
                    info.SortIndex = -1;
                    info.GroupIndex = -1;
                    info.IsGrouped = false;
                    
                }

                Owner.OnEndUpdate();
            });
        }

        #region IReadOnlyList
        public int Count => list.Count;
        /// <summary>
        /// Out-of-range positions return null instead of throwing.
        /// </summary>
        public IDataFieldInfo this[int index] => (index >= 0 && index < Count) ? list[index] : null;

        public IDataFieldInfo this[string fieldName] => GetColumnByFieldName(fieldName);

        IDataFieldInfo GetColumnByFieldName(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
                return null;

            // Ordinal equality; the first match wins if names repeat.
            return list.FirstOrDefault(column => column.FieldName == fieldName);
        }

        void UpdateSortIndices()
        {
            for (int i = 0; i < list.Count; i++)
            {
                IDataFieldInfo info = list[i];
                info.SortIndex = i;
                // With GroupCount 2 and three entries, positions 0 and 1 get GroupIndex 0 and 1,
                // and position 2 gets -1.
                info.IsGrouped = i < Owner.GroupCount;
                info.GroupIndex = info.IsGrouped ? i : -1;
            }
        }
        #endregion

        #region IEnumerable
        IEnumerator<IDataFieldInfo> IEnumerable<IDataFieldInfo>.GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
        #endregion

        int SortIndexComparison(IDataFieldInfo infoA, IDataFieldInfo infoB)
        {
            // Ties in SortIndex fall back to Index, so infos with equal sort indices keep field
            // order.
            var res = Comparer.Default.Compare(infoA?.SortIndex, infoB?.SortIndex);
            if (res == 0)
                res = Comparer.Default.Compare(infoA?.Index, infoB?.Index);
            return res;
        }
    }
}
