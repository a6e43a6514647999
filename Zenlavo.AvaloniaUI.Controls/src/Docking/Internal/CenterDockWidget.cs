/*
 * Holds the docking guide with several buttons, which it gathers from its template and drives as a
 * group. Each button's role is the attached hit-test value that DockWidgetLayer.GetHitTest reads
 * from it. SetHitTestType highlights only the button whose role matches. The visibility and
 * enabled setters pick buttons by role (tab, center side or plain center) and apply a flag or the
 * state from a DockWidgetInfo. The template must be applied first, because until then the list is
 * empty and every call does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal; 

public class CenterDockWidget : DockWidgetBase {
    private readonly List<DockWidgetButton> buttons = new();
    /// <summary>The template's guide buttons, hit-tested one by one by DockWidgetLayer.</summary>
    internal IReadOnlyList<DockWidgetButton> HitTestTargets => buttons;
    
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        var center = e.NameScope.Find<DockWidgetButton>("PART_Center");
        var centerBottom = e.NameScope.Find<DockWidgetButton>("PART_CenterBottom");
        var centerLeft = e.NameScope.Find<DockWidgetButton>("PART_CenterLeft");
        var centerRight = e.NameScope.Find<DockWidgetButton>("PART_CenterRight");
        var centerTop = e.NameScope.Find<DockWidgetButton>("PART_CenterTop");
        var tabBottom = e.NameScope.Find<DockWidgetButton>("PART_TabBottom");
        var tabLeft = e.NameScope.Find<DockWidgetButton>("PART_TabLeft");
        var tabRight = e.NameScope.Find<DockWidgetButton>("PART_TabRight");
        var tabTop = e.NameScope.Find<DockWidgetButton>("PART_TabTop");
        // Clearing keeps stale buttons from an earlier template out of the list when the template
        // is re-applied. OfType drops the parts that Find did not locate, since those come back as
        // null, so a template may leave any of them out.
        buttons.Clear();
        buttons.AddRange(new[]{center, centerBottom, centerLeft, centerRight, centerTop, tabBottom, tabLeft, tabRight, tabTop}.OfType<DockWidgetButton>());
    }

    protected override void SetHitTestTypeCore(DockWidgetHitTestType hitTest) {
        foreach (var button in buttons) {
            // Every button gets a value, so the button that was lit before is switched off. A type
            // that matches no button leaves all of them unlit.
            button.SetActive(hitTest == DockWidgetLayer.GetHitTest(button));
        }
    }

    public void SetTabHintsVisible(bool visible) {
        buttons
            .Where(x => DockWidgetLayer.GetHitTest(x).IsTab())
            .ForEach(x => x.IsVisible = visible);
    }
    
    public void SetCenterHintVisible(bool visible) {
        buttons
            .Where(x => DockWidgetLayer.GetHitTest(x).IsCenterSide())
            .ForEach(x => x.IsVisible = visible);
    }

    /// <summary>
    /// A tab button stays enabled unless its hit-test type was passed to DockWidgetInfo.Disable.
    /// </summary>
    public void SetTabHintsEnabled(DockWidgetInfo dockWidgetInfo) {
        buttons
            .Where(x => DockWidgetLayer.GetHitTest(x).IsTab())
            .ForEach(x => x.IsEnabled = dockWidgetInfo.GetIsEnabled(DockWidgetLayer.GetHitTest(x)));
    }
    
    /// <summary>
    /// Only the button whose type is exactly Center is affected here, not the center-side buttons
    /// handled by SetCenterHintEnabled.
    /// </summary>
    public void SetFillHintEnabled(DockWidgetInfo dockWidgetInfo) {
        buttons
            .Where(x => DockWidgetLayer.GetHitTest(x) == DockWidgetHitTestType.Center)
            .ForEach(x => x.IsEnabled = dockWidgetInfo.GetIsEnabled(DockWidgetLayer.GetHitTest(x)));
    }

    public void SetCenterHintEnabled(DockWidgetInfo dockWidgetInfo) {
        buttons
            .Where(x => DockWidgetLayer.GetHitTest(x).IsCenterSide())
            .ForEach(x => x.IsEnabled = dockWidgetInfo.GetIsEnabled(DockWidgetLayer.GetHitTest(x)));
    }
}
