/*
 * Page-group collection owned by one RibbonPage that keeps each group's Page back-reference in
 * step. Inserting a group that is already present is ignored, and removal clears Page only if it
 * still points at this page.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon;

public class RibbonPageGroupCollection(RibbonPage page)
    : ObservableCollection<RibbonPageGroup>
{
    protected override void InsertItem(int index, RibbonPageGroup group) {
        if(Contains(group))
            return;
        base.InsertItem(index, group);
        group.Page = page;
    }

    protected override void RemoveItem(int index) {
        var group = this[index];
        base.RemoveItem(index);
        if(group.Page == page)
            group.Page = null;
    }

    protected override void ClearItems() {
        // The items are copied before the base clears the collection, so every former group can
        // still have its Page reset.
        var groups = this.ToList();
        base.ClearItems();
        foreach(var it in groups)
            it.Page = null;
    }
}
