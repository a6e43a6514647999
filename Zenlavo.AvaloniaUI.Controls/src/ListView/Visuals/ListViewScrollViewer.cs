/*
 * Scroll viewer that keeps the vertical scroll bar measured while it is hidden. Before each
 * measure pass, a hidden bar whose desired width is still zero is briefly made visible and
 * measured, so its DesiredSize holds a real width while it stays hidden.
 */
namespace Zenlavo.AvaloniaUI.Controls.ListView.Visuals;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

public class ListViewScrollViewer : ScrollViewer {
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        VerticalScrollBar = e.NameScope.Find<ScrollBar>("PART_VerticalScrollBar");
    }

    protected internal ScrollBar? VerticalScrollBar { get; private set; }

    protected override Size MeasureOverride(Size availableSize) {
        CalculateVerticalScrollBarWidth(availableSize);

        return base.MeasureOverride(availableSize);
    }

    private void CalculateVerticalScrollBarWidth(Size availableSize) {
        // Avalonia measures invisible controls to zero size, so the bar is shown only for this
        // Measure call and then hidden again, keeping the measured width without displaying it.
        if(this.VerticalScrollBar!.DesiredSize.Width == 0 && !this.VerticalScrollBar!.IsVisible) {
            this.VerticalScrollBar!.IsVisible = true;
            this.VerticalScrollBar!.Measure(availableSize);
            this.VerticalScrollBar!.IsVisible = false;
        }
    }
}
