/*
 * Drives the docking guide shown while an item is dragged: five dock widgets and a target
 * indicator placed on a canvas. Update applies a DockWidgetInfo in a fixed order. It sets which
 * widgets are visible, passes hint visibility and enabled state to the center widget, and then
 * centers that widget over the target. Screen coordinates are converted relative to the adorned
 * element when the layer sits in an adorner layer, and relative to the canvas otherwise. Both
 * positioning methods do nothing while the canvas has no visual root.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.VisualTree;
using System.Linq;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public partial class DockWidgetLayer : UserControl {
    readonly List<DockWidgetBase> widgets;

    public DockWidgetLayer() {
        InitializeComponent();
        // Center comes first here, but SetHitTestType treats all five the same and sends the value
        // to each of them.
        widgets = [PART_Center, PART_Bottom, PART_Left, PART_Right, PART_Top];
    }
    /// <summary>
    /// The attached property defaults to None and is registered as inheriting, so an element
    /// without its own value reads the value set on an ancestor.
    /// </summary>
    public static readonly AttachedProperty<DockWidgetHitTestType> HitTestProperty = AvaloniaProperty.RegisterAttached<DockWidgetLayer, AvaloniaObject, DockWidgetHitTestType>("HitTest", DockWidgetHitTestType.None, true);

    public static DockWidgetHitTestType GetHitTest(AvaloniaObject aObject) =>
        aObject.GetValue(HitTestProperty);

    public static void SetHitTest(AvaloniaObject aObject, DockWidgetHitTestType hitTest) =>
        aObject.SetValue(HitTestProperty, hitTest);

    public void SetHitTestType(DockWidgetHitTestType hitTest) {
        foreach(var x in widgets) {
            x.SetHitTestType(hitTest);
        }
    }

    public void Update(DockWidgetInfo dockWidgetInfo) {
        SetSideWidgetsVisible(dockWidgetInfo);
        SetCenterWidgetVisible(dockWidgetInfo);
        SetTabHintsVisible(dockWidgetInfo);
        SetCenterHintsVisible(dockWidgetInfo);
        SetTabHintsEnabled(dockWidgetInfo);
        SetCenterHintsEnabled(dockWidgetInfo);
        SetFillHintEnabled(dockWidgetInfo);
        // Positioning runs last and uses PART_Center's size from the latest layout pass. If that
        // widget has never been measured, its width and height are still zero.
        SetTargetBounds(dockWidgetInfo.TargetBounds);
    }
    public void SetTargetIndicatorBounds((PixelPoint screenRect, Size size) targetBounds) {
        // PointToClient needs a visual root, so the call is skipped while the layer is detached.
        if(PART_Canvas.GetVisualRoot() == null) return;
        // The indicator covers the target's screen rectangle exactly, moved into local
        // coordinates.
        var offset = (AdornerLayer.GetAdornedElement(this) ?? PART_Canvas).PointToClient(targetBounds.screenRect);
        Canvas.SetLeft(PART_DockTargetIndicator, offset.X);
        Canvas.SetTop(PART_DockTargetIndicator, offset.Y);
        PART_DockTargetIndicator.Width = targetBounds.size.Width;
        PART_DockTargetIndicator.Height = targetBounds.size.Height;
    }
    void SetTargetBounds((PixelPoint screenRect, Size size) targetBounds) {
        if(PART_Canvas.GetVisualRoot() == null) return;
        var offset = (AdornerLayer.GetAdornedElement(this) ?? PART_Canvas).PointToClient(targetBounds.screenRect);
        // Example: offset (100,50), target 400x300 and center widget 120x120 give left
        // 100+200-60=240 and top 50+150-60=140.
        var newLeft = offset.X + targetBounds.size.Width / 2 - PART_Center.Bounds.Width / 2;
        var newTop = offset.Y + targetBounds.size.Height / 2 - PART_Center.Bounds.Height / 2;
        Canvas.SetLeft(PART_Center, newLeft);
        Canvas.SetTop(PART_Center, newTop);
    }

    /// <summary>
    /// Only entries that are SideDockWidget instances are affected, and all of them get the same
    /// visibility.
    /// </summary>
    void SetSideWidgetsVisible(DockWidgetInfo dockWidgetInfo) =>
        widgets.OfType<SideDockWidget>().ForEach(x => x.IsVisible = dockWidgetInfo.SideWidgetsVisible);
    void SetCenterWidgetVisible(DockWidgetInfo dockWidgetInfo) => PART_Center.IsVisible = dockWidgetInfo.CenterWidgetVisible;
    void SetTabHintsVisible(DockWidgetInfo dockWidgetInfo) => PART_Center.SetTabHintsVisible(dockWidgetInfo.TabHintsVisible);
    void SetCenterHintsVisible(DockWidgetInfo dockWidgetInfo) => PART_Center.SetCenterHintVisible(dockWidgetInfo.CenterHintsVisible);
    /// <summary>
    /// The whole info is passed so that the center widget can read the disabled hit types itself.
    /// </summary>
    void SetTabHintsEnabled(DockWidgetInfo dockWidgetInfo) => PART_Center.SetTabHintsEnabled(dockWidgetInfo);
    void SetCenterHintsEnabled(DockWidgetInfo dockWidgetInfo) => PART_Center.SetCenterHintEnabled(dockWidgetInfo);
    void SetFillHintEnabled(DockWidgetInfo dockWidgetInfo) => PART_Center.SetFillHintEnabled(dockWidgetInfo);
}
