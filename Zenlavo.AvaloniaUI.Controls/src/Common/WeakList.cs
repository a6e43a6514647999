/*
 * Keeps its items through weak references, so being in the list does not keep an item alive. Most
 * members first prune entries whose targets have been collected. Because of this, indexes and
 * Count describe only the items live at the moment of the call, and they can shift between calls
 * as the garbage collector runs. Null items are rejected on insert and treated as absent on
 * lookup. Equality uses the type's default comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Common {
    internal class WeakList<T> : IList<T> where T : class {
        private readonly List<WeakReference<T>> items = new List<WeakReference<T>>();

        public T this[int index] {
            get {
                // Pruning first means index counts live items only; if the target is collected
                // after pruning, the getter throws instead of returning null.
                CleanDeadReferences();
                if(index < 0 || index >= items.Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                T target;
                if(items[index].TryGetTarget(out target) && target != null)
                    return target;
                throw new InvalidOperationException("Item at specified index has been garbage collected");
            }
            set {
                if(value == null)
                    throw new ArgumentNullException("value");
                CleanDeadReferences();
                if(index < 0 || index >= items.Count)
                    throw new ArgumentOutOfRangeException("index");
                // Replaces the slot with a new weak reference and drops the old target.
                items[index] = new WeakReference<T>(value);
            }
        }

        /// <summary>
        /// Prunes before counting, so the value can drop between calls without any Remove.
        /// </summary>
        public int Count => CleanDeadReferences().items.Count;
        public bool IsReadOnly => false;

        public void Add(T item) {
            ArgumentNullException.ThrowIfNull(item);
            CleanDeadReferences();
            items.Add(new WeakReference<T>(item));
        }

        public void Clear() {
            items.Clear();
        }

        public bool Contains(T item) {
            if(item == null)
                return false;
            CleanDeadReferences();
            // The default comparer lets an overridden Equals count as a match, not only the same
            // instance.
            return items.Any(x => x.TryGetTarget(out T target) && target != null && EqualityComparer<T>.Default.Equals(target, item));
        }

        public void CopyTo(T[] array, int arrayIndex) {
            if(array == null)
                throw new ArgumentNullException("array");
            if(arrayIndex < 0)
                throw new ArgumentOutOfRangeException("arrayIndex");
            // Count prunes, so the size check is made against live items.
            if(array.Length - arrayIndex < Count)
                throw new ArgumentException("Destination array is too small");
            CleanDeadReferences();
            for(int i = 0; i < items.Count; i++) {
                if(items[i].TryGetTarget(out T target) && target != null) {
                    // Each live target lands at arrayIndex plus its position in the list; a target
                    // collected after pruning leaves its slot untouched.
                    array[arrayIndex + i] = target;
                }
            }
        }

        public IEnumerator<T> GetEnumerator() {
            // Enumerates without pruning, and OfType drops the nulls left by collected targets, so
            // only live items are yielded.
            IEnumerable<T> GetItems() => items.Select(x => x.TryGetTarget(out T target) ? target : default(T)).OfType<T>();
            return GetItems().GetEnumerator();
        }

        public int IndexOf(T item) {
            if(item == null)
                return -1;
            CleanDeadReferences();
            for(int i = 0; i < items.Count; i++) {
                if(items[i].TryGetTarget(out T target) && target != null && EqualityComparer<T>.Default.Equals(target, item)) {
                    return i;
                }
            }
            return -1;
        }

        public void Insert(int index, T item) {
            ArgumentNullException.ThrowIfNull(item);
            CleanDeadReferences();
            // An index equal to the count appends the item.
            if(index < 0 || index > items.Count)
                throw new ArgumentOutOfRangeException("index");
            items.Insert(index, new WeakReference<T>(item));
        }

        public bool Remove(T item) {
            if(item == null)
                return false;
            // Finds the first equal live item.
            int index = this.IndexOf(item);
            if(index >= 0) {
                RemoveAt(index);
                return true;
            }
            return false;
        }

        public void RemoveAt(int index) {
            CleanDeadReferences();
            if(index < 0 || index >= items.Count)
                throw new ArgumentOutOfRangeException("index");
            items.RemoveAt(index);
        }
        private WeakList<T> CleanDeadReferences() {
            // Walks backwards so RemoveAt does not shift entries still to be checked; for example,
            // [A, dead, B] becomes [A, B]. Returns this so Count can chain the call.
            for(int i = items.Count - 1; i >= 0; i--) {
                if(!items[i].TryGetTarget(out _))
                    items.RemoveAt(i);
            }
            return this;
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
