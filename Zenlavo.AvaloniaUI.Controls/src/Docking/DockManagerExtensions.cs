/*
 * Provides lookup and traversal helpers over all items owned by a DockManager. GetItems visits the
 * root, then float groups, then auto-hide groups, then closed panes, and the FindItem overloads
 * search that array in the same order, returning the first match. EnumerateVisibleItems walks the
 * same sources except closed panes, lazily, and filters by type. GetDragLayer maps an object to
 * the UI scope of its dock item and picks the layer whose Root equals that scope.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public static class DockManagerExtensions {
        /// <summary>
        /// A null or empty name returns null without a search; a found item of another type also
        /// yields null through the as cast.
        /// </summary>
        public static T? FindItem<T>(this DockManager dockManager, string name) where T : DockItemBase
            => string.IsNullOrEmpty(name) ? null : dockManager.FindItem(name) as T;

        public static DockItemBase? FindItem(this DockManager dockManager, string name) {
            // Names are compared with string equality, so matching is exact and case-sensitive;
            // with duplicate names the item reached first wins, e.g. one under Root beats one in a
            // float group.
            return string.IsNullOrEmpty(name) ? null : dockManager.FindItem(x => x.Name == name);
        }     

        public static DockItemBase? FindItem(this DockManager dockManager, Func<DockItemBase, bool> predicate) 
            => dockManager.GetItems().FirstOrDefault(predicate);

        /// <summary>
        /// Builds a fresh array on every call by a full traversal; a null Root just contributes
        /// nothing.
        /// </summary>
        public static DockItemBase[] GetItems(this DockManager dockManager) {
            var items = new List<DockItemBase>();
            dockManager.Root?.Accept(items.Add);
            dockManager.FloatGroups.ForEach(x => x.Accept(items.Add));
            dockManager.AutoHideGroups.ForEach(x => x.Accept(items.Add));
            dockManager.ClosedPanes.ForEach(x => x.Accept(items.Add));
            return items.ToArray();
        }

        internal static IEnumerable<T> EnumerateVisibleItems<T>(this DockManager dockManager) 
            where T : DockItemBase {
            // Closed panes are not visited here, unlike GetItems, and the yielded values may be
            // null.
            static IEnumerable<DockItemBase?> EnumerateVisibleItemsCore(DockManager dockManager) {
                if (dockManager.Root != null) {
                    foreach (var item in new VisibleDockItemsEnumerator(dockManager.Root))
                        yield return item;
                }

                foreach (var floatGroup in dockManager.FloatGroups) {
                    var enumerator = new VisibleDockItemsEnumerator(floatGroup);
                    while (enumerator.MoveNext()) {
                        yield return enumerator.Current;
                    }
                }
                foreach (var autoHideGroup in dockManager.AutoHideGroups) {
                    var enumerator = new VisibleDockItemsEnumerator(autoHideGroup);
                    while (enumerator.MoveNext()) {
                        yield return enumerator.Current;
                    }
                }
            }

            // OfType drops nulls and items of other types; nothing runs until the result is
            // enumerated.
            return EnumerateVisibleItemsCore(dockManager).OfType<T>();
        }

        public static void OptimizeLayout(this DockManager dockManager) {
            dockManager.DockController.OptimizeLayout();
        }

        internal static IDragLayer? GetDragLayer(this DockManager dockManager, object obj) {
            var uiScope = GetUiScope(obj, dockManager);
            return dockManager.Layers.FirstOrDefault(x => object.Equals(x.Root, uiScope));
        }

        static Visual? GetUiScope(object obj, DockManager dockManager) {
            if (obj is not AvaloniaObject dockObject)
                return null;
            var dockItem = DockManager.GetDockItem(dockObject);
            var uiScope = dockItem?.GetUiScope();
            // Auto-hide groups are resolved to their enclosing AutoHideTray within the manager; if
            // none is found, the group itself is kept as the scope.
            if (uiScope is AutoHideGroup autoHideGroup)
                uiScope = VisualTreeHelper.FindVisualParent<AutoHideTray>(uiScope, dockManager) ?? uiScope;
            return uiScope;
        }
    }
}
