/*
 * These extension methods classify a dock item by walking up its DockParent chain. They find its
 * root group and that root's kind, locate the nearest or outermost document host, and check
 * whether every level is visible. They also expose enumerators over the items nested in a group.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking
{
    public static class DockItemExtensions
    {
        internal static DockGroup GetRoot(this DockItemBase item)
        {
            // Climbs to the top of the chain. The result is cast to DockGroup, so a parentless
            // item that is not a group yields null.
            DockItemBase root = item;
            while (root.DockParent != null)
                root = root.DockParent;
            return root as DockGroup;
        }
        internal static bool IsInDocumentHost(this DockItemBase item)
        {
            // An item that is itself a document-host group counts as being inside one. Otherwise
            // any ancestor with IsDocumentHost makes this true.
            if ((item as DockGroup)?.IsDocumentHost ?? false)
                return true;
            if (item.DockParent == null)
                return false;
            for (var dockGroup = item.DockParent; dockGroup != null; dockGroup = dockGroup.DockParent)
            {
                if (dockGroup.IsDocumentHost)
                    return true;
            }
            return false;
        }
        internal static DockGroup GetDocumentHost(this DockItemBase item)
        {
            // Returns the item itself if it is a document host, else the nearest document-host
            // ancestor, else null.
            if (item is DockGroup {IsDocumentHost: true} dockGroup)
                return dockGroup;
            for (var parent = item.DockParent; parent != null; parent = parent.DockParent)
            {
                if (parent.IsDocumentHost)
                    return parent;
            }
            return null;
        }
        internal static DockGroup GetDocumentHostRoot(this DockItemBase item)
        {
            // Starts at the nearest document host and climbs while the parent is also a document
            // host. For example, in host A containing host B containing the item, this returns A.
            // It returns null when no host exists.
            var dockGroup = item.GetDocumentHost();
            if (dockGroup != null)
            {
                while (dockGroup is not null)
                {
                    if (dockGroup.DockParent?.IsDocumentHost != true)
                        break;
                    dockGroup = dockGroup.DockParent;
                }
            }
            return dockGroup;
        }
        internal static bool IsAutoHidden(this DockItemBase item)
        {
            return item.GetRoot() is AutoHideGroup;
        }
        internal static bool IsFloating(this DockItemBase item)
        {
            return item.GetRoot() is FloatGroup;
        }
        internal static bool IsDocked(this DockItemBase item)
        {
            DockGroup root = item?.GetRoot();
            // The root must be neither floating nor auto-hidden and must be attached. A null root
            // fails through IsAttached, which returns false for it.
            return !(root is FloatGroup) && !(root is AutoHideGroup) && root.IsAttached();
        }
        internal static bool IsAttached(this DockItemBase item)
        {
            DockGroup root = item?.GetRoot();
            // The item counts as attached only when its root group has IsRootGroup set. A
            // parentless non-group item returns false.
            return root is not null && root.IsRootGroup;
        }
        /// <summary>
        /// Either the item is a FloatGroup or it carries the IsFloatingRootItem flag.
        /// </summary>
        internal static bool IsFloatingRoot(this DockItemBase item) => item is not null && (item is FloatGroup || item.IsFloatingRootItem);


        /// <summary>
        /// Enumerates dock items.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="group">The enumeration starting point.</param>
        public static IEnumerable<T> GetNestedItems<T>(this DockGroup group)
            where T : DockItemBase => new DockItemsEnumerator(group).OfType<T>();
        /// <summary>
        /// Enumerates visible dock items.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="group">The enumeration starting point.</param>
        public static IEnumerable<T> GetNestedVisibleItems<T>(this DockGroup group)
            where T : DockItemBase
        {
            // The enumerator supplies the visible nested items. OfType keeps only those of type T
            // and drops the others.
            return new VisibleDockItemsEnumerator(group).OfType<T>();
        }

        internal static bool IsVisibleInHierarchy(this DockItemBase item)
        {
            // Returns false as soon as the item or any ancestor has IsVisible false, even if the
            // item itself is visible.
            DockItemBase currentGroup = item;
            while (currentGroup != null)
            {
                if (!currentGroup.IsVisible)
                    return false;
                currentGroup = currentGroup.DockParent;
            }
            return true;
        }
    }
}
