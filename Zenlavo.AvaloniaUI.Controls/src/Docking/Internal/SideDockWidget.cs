/*
 * A docking guide with one template button. The button is lit when the requested hit-test type
 * equals the one attached to the widget itself rather than to the button.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal; 

public class SideDockWidget : DockWidgetBase {
    private DockWidgetButton button;

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        button = e.NameScope.Find<DockWidgetButton>("PART_Button");
    }

    protected override void SetHitTestTypeCore(DockWidgetHitTestType hitTest) { 
        // The null check covers a template without PART_Button and calls made before the template
        // is applied.
        button?.SetActive(hitTest == DockWidgetLayer.GetHitTest(this));
    }
}
