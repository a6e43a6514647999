/*
 * Flattens the root generator's containers into one ordered list of navigation items, descending
 * recursively into each ToolbarItemGroup's own generator so grouped items appear inline where the
 * group sits. Containers that are neither a group nor an INavigationItem are skipped.
 */
using System.Collections;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class NavigatableHelper {
        public List<INavigationItem> GetNavigatableList(IContainerGenerator rootContainerGenerator) {
            var res = new List<INavigationItem>();
            FillNavigatableList(res, rootContainerGenerator.Containers);
            return res;
        }
        void FillNavigatableList(List<INavigationItem> res, IEnumerable items) {
            foreach(var item in items) {
                var group = item as ToolbarItemGroup;
                if(group != null) {
                    // The group itself is never added, only its descendants, in depth-first order.
                    FillNavigatableList(res, group.GroupControl.ContainerGenerator.Containers);
                    continue;
                }
                var navigationItem = item as INavigationItem;
                if(navigationItem != null) {
                    res.Add(navigationItem);
                    continue;
                }
            }
        }
    }
}
