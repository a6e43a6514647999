using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    /// <summary>
    /// A list kept in the order of a comparer: callers find an item's place with BinarySearch
    /// (~index when absent) and insert it there.
    /// </summary>
    class SortedList<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly IComparer<T> comparer;

        public SortedList(IComparer<T> comparer)
        {
            this.comparer = comparer;
        }

        public int Count => items.Count;
        public T this[int index] => items[index];

        public int BinarySearch(T item) => items.BinarySearch(item, comparer);
        public void Insert(int index, T item) => items.Insert(index, item);
        public void RemoveAt(int index) => items.RemoveAt(index);
    }
}
