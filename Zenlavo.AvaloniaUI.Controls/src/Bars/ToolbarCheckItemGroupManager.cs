/*
 * Keeps named groups of check items in a static, lock-guarded dictionary, so items with the same
 * GroupName behave like radio buttons. Items register and unregister as their GroupName changes.
 * An item's IsChecked setter asks AllowItemCheckedChanging before storing a value, and its UI
 * update calls UpdateCheckItems afterwards to clear the others. Weak references keep membership
 * from holding items alive, and dead entries are purged on registration and removal.
 */
using Avalonia;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars
{
    internal static class ToolbarCheckItemGroupManager
    {
        /// <summary>
        /// Maps a group name to weak references of its members, and Unregister removes a name once
        /// its list is empty.
        /// </summary>
        static readonly Dictionary<string, IList<WeakReference<ToolbarCheckItem>>> groups = new(4);
        #region Methods
        public static void Register(ToolbarCheckItem item, string groupName)
        {
            lock (groups)
            {
                // A new name gets its own list, and an existing list is first cleared of collected
                // items so dead entries do not pile up.
                if (!groups.TryGetValue(groupName, out var collection))
                {
                    collection = new List<WeakReference<ToolbarCheckItem>>(4);
                    groups[groupName] = collection;
                }
                else Purge(collection);
                collection.Add(new WeakReference<ToolbarCheckItem>(item));
            }
        }
        public static void Unregister(ToolbarCheckItem item, string groupName)
        {
            lock (groups)
            {
                if (groups.TryGetValue(groupName, out var collection))
                {
                    for (int i = 0; i < collection.Count; i++)
                    {
                        var reference = collection[i];
                        // Removes only the first entry for this item, then purges and drops the
                        // group once no live member remains.
                        if (reference.TryGetTarget(out var item2) && object.Equals(item2, item))
                        {
                            collection.Remove(reference);
                            break;
                        }
                    }
                    Purge(collection);
                    if (collection.Count == 0)
                        groups.Remove(groupName);
                }
            }
        }
        #endregion
        public static void UpdateCheckItems(ToolbarCheckItem item, string groupName)
        {
            // Unchecked items never clear peers, which also ends the chain when a peer set to
            // false runs its own UI update.
            if(!item.IsChecked) return;
            // Monitor locks are reentrant, so the nested setter calls for peers, which lock again
            // in AllowItemCheckedChanging, do not deadlock on this thread.
            lock (groups)
            {
                foreach (var reference in groups[groupName])
                {
                    if (reference.TryGetTarget(out var item2))
                    {
                        if (!object.ReferenceEquals(item2, item) && item2.IsChecked)
                            item2.IsChecked = false;
                    }
                }
            }
        }
        public static bool AllowItemCheckedChanging(ToolbarCheckItem item, string groupName, bool isChecked)
        {
            // Checking is always allowed, and unchecking only while another live member is
            // checked, so the last checked item of a group cannot be cleared. A peer cleared by
            // UpdateCheckItems passes, because the new item is already checked.
            if (string.IsNullOrEmpty(groupName)|| isChecked)
                return true;;
            lock (groups)
            {
                return (from x in groups[groupName]
                        where x.TryGetTarget(out var _)
                        select x.TryGetTarget(out var z) ? z : null).OfType<ToolbarCheckItem>().ToList().FirstOrDefault(i => !object.Equals(i, item) && i.IsChecked) is not null;
            }
        }
        /// <summary>
        /// Works in place and advances the index only past live entries, because RemoveAt shifts
        /// the next entry into the current slot.
        /// </summary>
        private static void Purge(IList<WeakReference<ToolbarCheckItem>> collection)
        {
            int i = 0;
            while (i < collection.Count)
            {
                var reference = collection[i];
                if (reference.TryGetTarget(out var _))
                    i++;
                else collection.RemoveAt(i);
            }
        }
    }
}
