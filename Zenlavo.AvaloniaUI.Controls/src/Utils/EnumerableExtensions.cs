/*
 * Small LINQ-style helpers over IEnumerable<T>: run an action on each item, await an async action
 * on each item in turn with cancellation checks, or find the position of the first item that
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach(var i in collection)
            {
                action(i);
            }
        }
        /// <summary>
        /// Items are awaited one at a time. The token is checked only before each item starts, so
        /// it does not interrupt an action that is already running.
        /// </summary>
        public static async Task ForEachAsync<T>(this IEnumerable<T> collection, Func<T, Task> action, CancellationToken cancellation)
        {
            foreach(var i in collection)
            {
                cancellation.ThrowIfCancellationRequested();

                await action(i);
            }
        }
        public static int IndexOf<T>(this IEnumerable<T> values, Func<T, bool> predicate)
        {
            int i = 0;
            foreach(var v in values)
            {
                if(predicate(v))
                    return i;
                i++;
            }
            // -1 means nothing matched, and an empty sequence also gives -1.
            return -1;
        }


        public static void ForEach<T>(this IEnumerable<T> source, Action<int, T> action)
        {
            // A null source is treated as empty here, while the overload above would throw on it
            // in its foreach.
            if (source == null) return;
            int index = 0;
            foreach (var item in source)
            {
                action(index++, item);
            }
            return;
        }

    }
}
