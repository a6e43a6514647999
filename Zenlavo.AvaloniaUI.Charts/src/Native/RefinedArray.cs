/*
 * A growable list of doubles whose live items sit in InnerArray starting at Offset, so removing
 * the first item only advances Offset instead of shifting the rest. ReAlloc is the only place that
 * changes Count and resizes or compacts the buffer; Insert and RemoveAt call it and then shift
 * items themselves. Min, max and the smallest nonzero magnitude are cached lazily and cleared by
 * every mutation. When the array is flagged as sorted, min and max come from the first and last
 * finite items instead of a full scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class RefinedArray : IList<double>, IMinMaxValues {
        /// <summary>
        /// Buffers of this length or less are never shrunk, and shrinking never goes below this
        /// length.
        /// </summary>
        private const int MinCollapsedCount = 32;
        private const int DefaultCapacity = 4;
        /// <summary>
        /// Once capacity exceeds this value (1048576 slots), growth adds this amount at a time
        /// instead of doubling.
        /// </summary>
        private const int MaxCapacityIncrease = 1024 << 10;

        /// <summary>
        /// Buffer index of logical item 0; the slots before it are unused.
        /// </summary>
        protected int Offset { get; private set; }

        protected double[] InnerArray { get; private set; } = new double[DefaultCapacity];

        /// <summary>
        /// The infinite sentinels mean "not yet computed", and ClearMinMax restores them after each
        /// change.
        /// </summary>
        private double min = double.PositiveInfinity, max = double.NegativeInfinity;

        double IMinMaxValues.Min => EnsureMin();

        double IMinMaxValues.Max => EnsureMax();

        /// <summary>
        /// Equality compares the computed bounds, so it can trigger a scan on either side.
        /// </summary>
        bool IEquatable<IMinMaxValues>.Equals(IMinMaxValues? other) {
            return other != null && other.Max == ((IMinMaxValues)this).Max && other.Min == ((IMinMaxValues)this).Min;
        }

        bool ICollection<double>.IsReadOnly => false;

        public int Count { get; private set; }
        public double MinAbsValue => EnsureMinAbsValue();

        private double minAbsValue = double.PositiveInfinity;

        private readonly bool isSorted;

        /// <summary>
        /// The capacity becomes the initial Count, so the array starts with that many zeros rather
        /// than empty.
        /// </summary>
        public RefinedArray(bool isSorted, int capacity = 0) {
            this.isSorted = isSorted;

            if (capacity < 0)
                throw new ArgumentOutOfRangeException(capacity.ToString());

            ReAlloc(capacity);
        }

        public double this[int index] {
            get {
                if (index >= 0 && index < Count) {
                    return InnerArray[index + Offset];
                }

                throw new IndexOutOfRangeException(index.ToString());
            }
            set {
                if (index >= 0 && index < Count) {
                    InnerArray[index + Offset] = value;
                    // Any write drops the cached bounds, even when the value is unchanged.
                    ClearMinMax();
                    return;
                }

                throw new IndexOutOfRangeException(index.ToString());
            }
        }
        /// <summary>
        /// Halves the capacity until it is at most four times Count, but never below
        /// MinCollapsedCount. Example: length 256 and Count 10 give 128, then 64, then 32, and stop
        /// because 32 is not above 40.
        /// </summary>
        private int GetCapacityForCollapse() {
            int capacity = InnerArray.Length >> 1;

            while (capacity > (Count << 2)) {
                capacity >>= 1;
            }

            return Math.Max(MinCollapsedCount, capacity);
        }
        /// <summary>
        /// Doubles the capacity until it holds Count, then switches to fixed steps of
        /// MaxCapacityIncrease. Example: length 4 and Count 5 give 8.
        /// </summary>
        private int GetCapacityForExpand() {
            int capacity = InnerArray.Length;

            while (capacity < Count) {
                if (capacity > MaxCapacityIncrease)
                    capacity += MaxCapacityIncrease;
                else
                    capacity <<= 1;
            }

            return capacity;
        }
        /// <summary>
        /// One pass fills both min and max. Infinities are skipped and NaN never compares, so an
        /// empty or all-infinite array leaves the sentinels in place.
        /// </summary>
        private void UpdateMinMaxValues() {
            if (MinMaxExtensions.IsDefault(min) || MinMaxExtensions.IsDefault(max)) {
                for (int i = 0; i < Count; i++) {
                    double value = InnerArray[Offset + i];

                    if (!double.IsInfinity(value)) {
                        if (value < min)
                            min = value;

                        if (value > max)
                            max = value;
                    }
                }
            }
        }
        private void ClearMinMax() {
            min = double.PositiveInfinity;
            max = double.NegativeInfinity;
            minAbsValue = double.PositiveInfinity;
        }
        private double EnsureMin() {
            if (MinMaxExtensions.IsDefault(min)) {
                // In sorted data the first finite item is the minimum, and the last finite item is
                // the maximum, so the scan stops early.
                if (isSorted) {
                    for (int i = 0; i < Count; i++) {
                        double value = InnerArray[Offset + i];
                        if (double.IsFinite(value)) {
                            min = value;
                            break;
                        }
                    }
                }
                else
                    UpdateMinMaxValues();
            }

            return min;
        }
        private double EnsureMax() {
            if (MinMaxExtensions.IsDefault(max)) {
                if (isSorted) {
                    for (int i = Count - 1; i >= 0; i--) {
                        double value = InnerArray[Offset + i];
                        if (double.IsFinite(value)) {
                            max = value;
                            break;
                        }
                    }
                }
                else
                    UpdateMinMaxValues();
            }

            return max;
        }
        /// <summary>
        /// Gives the smallest absolute value among finite, nonzero items. Example: -0.5, 0, 2 gives
        /// 0.5. If there is no such item, the result stays infinite and is rescanned on every call.
        /// </summary>
        private double EnsureMinAbsValue() {
            if (double.IsInfinity(minAbsValue)) {
                for (int i = 0; i < Count; i++) {
                    double value = InnerArray[Offset + i];
                    if (double.IsFinite(value) && value != 0) {
                        minAbsValue = Math.Min(minAbsValue, Math.Abs(value));
                    }
                }
            }

            return minAbsValue;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
        /// <summary>
        /// Sets Count to newCount and then fixes the storage. If the live range would run past the
        /// buffer end, items move to index 0 in place when the buffer is long enough, or else into
        /// a larger buffer. If the buffer is more than four times Count plus Offset and longer than
        /// MinCollapsedCount, items are copied into a smaller buffer.
        /// </summary>
        protected void ReAlloc(int newCount) {
            if (Count != newCount) {
                Count = newCount;

                //Expand or use available space
                if (InnerArray.Length < Count + Offset) {
                    if (Count <= InnerArray.Length) {
                        // The copy runs from Offset to the buffer end, which covers every old live
                        // item.
                        Array.Copy(InnerArray, Offset, InnerArray, 0, InnerArray.Length - Offset);
                    }
                    else {
                        double[] newPoints = new double[GetCapacityForExpand()];
                        Array.Copy(InnerArray, Offset, newPoints, 0, InnerArray.Length - Offset);
                        InnerArray = newPoints;
                    }

                    Offset = 0;
                }
                //Collapse
                else
                if (InnerArray.Length > Count + Offset << 2 && InnerArray.Length > MinCollapsedCount) {
                    double[] newPoints = new double[GetCapacityForCollapse()];
                    // Copies newCount items from Offset, so on a shrink any items past the new
                    // Count are dropped.
                    Array.Copy(InnerArray, Offset, newPoints, 0, newCount);
                    InnerArray = newPoints;
                    Offset = 0;
                }
            }
        }
        /// <summary>
        /// Captures the buffer, count and offset when it is created, so later reallocations are not
        /// seen and there is no modification check.
        /// </summary>
        private sealed class OffsetEnumerator : IEnumerator<double> {
            private const int StartIndexValue = -1;
            private readonly int count;
            private readonly int offset;
            private readonly double[] points;
            private int currentIndex;

            object IEnumerator.Current => points[currentIndex + offset];
            double IEnumerator<double>.Current => points[currentIndex + offset];

            public OffsetEnumerator(double[] points, int count, int offset) {
                this.points = points;
                this.offset = offset;
                this.count = count;
                currentIndex = StartIndexValue;
            }

            bool IEnumerator.MoveNext() {
                if (currentIndex < count - 1) {
                    currentIndex++;
                    return true;
                }
                return false;
            }
            void IEnumerator.Reset() {
                currentIndex = StartIndexValue;
            }
            public void Dispose() { }
        }
        public IEnumerator<double> GetEnumerator() {
            return new OffsetEnumerator(InnerArray, Count, Offset);
        }
        public void Add(double item) {
            Insert(Count, item);
        }
        /// <summary>
        /// Offset is reset here because ReAlloc(0) only moves data when it grows or collapses the
        /// buffer.
        /// </summary>
        public void Clear() {
            ReAlloc(0);
            Offset = 0;
            ClearMinMax();
        }
        public bool Contains(double item) {
            return IndexOf(item) >= 0;
        }
        public void CopyTo(double[] array, int arrayIndex) {
            Array.Copy(InnerArray, Offset, array, arrayIndex, Count);
        }
        public bool Remove(double item) {
            int refinedIndex = IndexOf(item);
            if (refinedIndex < 0)
                return false;

            RemoveAt(refinedIndex);
            return true;
        }

        /// <summary>
        /// A linear search with ==, so NaN is never found.
        /// </summary>
        public int IndexOf(double item) {
            for (int i = 0; i < Count; i++) {
                if (item == InnerArray[i + Offset]) {
                    return i;
                }
            }

            return -1;
        }
        /// <summary>
        /// The index may equal Count, which appends. The buffer grows first, then the items from
        /// index onward shift one slot right, which is O(N) except at the end.
        /// </summary>
        public void Insert(int index, double item) {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException(index.ToString());

            int oldCount = Count;

            ReAlloc(Count + 1);

            if (index < oldCount) {
                //Bad case O(N)
                Array.Copy(InnerArray, index + Offset, InnerArray, index + Offset + 1, oldCount - index);
            }

            InnerArray[index + Offset] = item;
            ClearMinMax();
        }
        /// <summary>
        /// Removing item 0 zeroes its slot and advances Offset; any other index shifts the tail
        /// left by one. ReAlloc then lowers Count and may compact the buffer.
        /// </summary>
        public void RemoveAt(int index) {
            int newCount = Count - 1;

            if (index == 0) {
                //Simple case O(1)
                InnerArray[Offset] = 0.0;
                Offset++;
            }
            else {
                Array.Copy(InnerArray, index + Offset + 1, InnerArray, index + Offset, newCount - index);
            }

            ReAlloc(newCount);
            ClearMinMax();
        }
        /// <summary>
        /// Returns a logical index: the position of an equal item if one exists, otherwise the
        /// point where refinedValue would be inserted to keep order. Example: items 1, 3, 5 and
        /// value 4 give 2. The result only has meaning when the items ascend.
        /// </summary>
        public int BinarySearch(double refinedValue) {
            int index = Array.BinarySearch(InnerArray, Offset, Count, refinedValue);

            if (index < 0)
                index = ~index;

            return index - Offset;
        }
    }
}
