/*
 * Decides whether a dock item may float, based on the platform, AllowFloat on the item and its
 * tabbed panes, and its place in the layout.
 */
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    static class DockOperationHelper {
        public static bool CanFloat(DockItemBase item) {
            if (!PlatformHelper.IsDesktop())
                return false;
            if (item is DockPane pane && !pane.AllowFloat) {
                return false;
            }
            if (item is TabbedGroup group) {
                if (!group.AllowFloat || group.Items.OfType<DockPane>().Any(x => !x.AllowFloat)) {
                    return false;
                }
            }
            // A floating root never floats again, and a floating tab cannot float if it is the
            // last visible tab.
            return !item.IsFloatingRoot() && (!item.IsFloating() || !(item.DockParent is TabbedGroup) || !IsLastVisibleTab(item));
        }
        /// <summary>
        /// True only for a visible tab in a TabbedGroup when no other visible pane exists under its
        /// root.
        /// </summary>
        public static bool IsLastVisibleTab(DockItemBase item) {
            if (!item.ActualIsVisible || !(item.DockParent is TabbedGroup))
                return false;

            var root = item.GetRoot();
            var anotherVisibleItems = root.GetNestedVisibleItems<DockPane>()
                .Any(x => x != item);

            return !anotherVisibleItems;
        }
    }
}
