/*
 * Adds ForEachItem, which runs an action on each element of a sequence in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.Drawing.Skia.Internal {
    static class EnumerableExtension {
        public static void ForEachItem<T>(this IEnumerable<T> collection, Action<T> action) {
            foreach(var item in collection)
                action(item);
        }
    }
}
