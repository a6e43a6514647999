/*
 * Binary search over an ascending list of doubles: returns the matching index, or on a miss the
 * insertion point, plain when strong is false and bitwise-complemented otherwise.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public static class ArrayUtils {
        public static int BinarySearch(IList<double> array, double value, bool strong = true) {
            int low = 0;
            int high = array.Count - 1;

            while(low <= high) {
                int mid = (int)(((uint)high + (uint)low) >> 1);
                int compareRes = value.CompareTo(array[mid]);
                if(compareRes == 0)
                    return mid;   // Found it
                if(compareRes > 0)
                    low = mid + 1;
                else
                    high = mid - 1;
            }
            // Example: searching 2.5 in [1, 2, 3] ends with low 2, so it returns 2, or ~2 = -3.
            if(!strong)
                return low;
            return ~low;
        }
    }
}
