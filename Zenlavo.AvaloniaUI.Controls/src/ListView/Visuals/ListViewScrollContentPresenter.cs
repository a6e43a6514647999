/*
 * Lets a list view size itself to its content. When the scrolled content is a
 * VirtualizingWrapPanel whose owner has auto height or width, the panel's best size replaces the
 * measured size.
 */
namespace Zenlavo.AvaloniaUI.Controls.ListView.Visuals;

using Avalonia;
using Avalonia.Controls.Presenters;

public class ListViewScrollContentPresenter : ScrollContentPresenter {
    protected override Size MeasureOverride(Size availableSize) {
        var ret = base.MeasureOverride(availableSize);
        if(Content is VirtualizingWrapPanel panel)
            if(panel.Owner.IsAutoHeight || panel.Owner.IsAutoWidth)
                return panel.CalcBestSize();
        return ret;
    }
}
