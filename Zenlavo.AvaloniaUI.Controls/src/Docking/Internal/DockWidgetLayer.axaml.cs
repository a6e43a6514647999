/*
 * Hosts the dock target widgets (one center widget and four side widgets) and a target indicator
 * on a canvas, and maps a screen point to the DockWidgetHitTestType under it. Update applies a
 * DockWidgetInfo's visibility and enabled flags to the widgets, then stores its target bounds.
 * Both stored bounds are screen-pixel rectangles, and UpdatePositions re-applies them on every
 * layout pass. HitTest checks the element directly under the point first, then the side widgets,
 * then the buttons of the center widget.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public partial class DockWidgetLayer : UserControl {
    /// <summary>
    /// Registered as inheriting, so an element without its own value reports the value of its
    /// nearest ancestor that has one; HitTest relies on this when it reads the element under the
    /// pointer.
    /// </summary>
    public static readonly AttachedProperty<DockWidgetHitTestType> HitTestProperty =
        AvaloniaProperty.RegisterAttached<DockWidgetLayer, AvaloniaObject, DockWidgetHitTestType>("HitTest", DockWidgetHitTestType.None, true);

    readonly DockWidgetBase[] widgets;
    readonly SideDockWidget[] sideWidgets;

    (PixelPoint, Size)? targetBounds;
    (PixelPoint, Size)? targetIndicatorBounds;

    public DockWidgetLayer() {
        InitializeComponent();
        widgets = [PART_Center, PART_Bottom, PART_Left, PART_Right, PART_Top];
        // The center widget is left out here because HitTest checks the side widgets before it,
        // and through its buttons rather than as a whole.
        sideWidgets = [PART_Bottom, PART_Left, PART_Right, PART_Top];

        // Centering reads PART_Center.Bounds, which may only be measured after the bounds were
        // stored, so every layout pass places the widgets again.
        LayoutUpdated += (_, _) => UpdatePositions();
    }

    public static DockWidgetHitTestType GetHitTest(AvaloniaObject aObject) {
        return aObject.GetValue(HitTestProperty);
    }

    public static void SetHitTest(AvaloniaObject aObject, DockWidgetHitTestType hitTest) {
        aObject.SetValue(HitTestProperty, hitTest);
    }

    public void SetHitTestType(DockWidgetHitTestType hitTest) {
        foreach (var widget in widgets) {
            widget.SetHitTestType(hitTest);
        }
    }

    public DockWidgetHitTestType HitTest(PixelPoint screenPoint) {
        var point = this.PointToClient(screenPoint);
        // A non-None value from the element under the point, or from an ancestor it inherits from,
        // wins over all the checks below.
        var detachedHitTest = this.InputHitTest(point) is AvaloniaObject aObject ? GetHitTest(aObject) : DockWidgetHitTestType.None;
        if (detachedHitTest != DockWidgetHitTestType.None)
            return detachedHitTest;

        foreach (SideDockWidget sideWidget in sideWidgets) {
            if (IsHitTestTarget(sideWidget, point))
                return GetHitTest(sideWidget);
        }

        if (!IsHitTestTarget(PART_Center, point))
            return DockWidgetHitTestType.None;
        // A button under the point whose value is None does not end the search; the loop moves on
        // to the next button.
        foreach (DockWidgetButton dockWidgetButton in PART_Center.HitTestTargets) {
            if (!IsHitTestTarget(dockWidgetButton, point))
                continue;
            var hitTest = GetHitTest(dockWidgetButton);
            if (hitTest != DockWidgetHitTestType.None)
                return hitTest;
        }

        return DockWidgetHitTestType.None;
    }

    bool IsHitTestTarget(Control control, Point point) {
        // Bounds is relative to the parent, so the point is moved into the control's own space and
        // tested against a rectangle of the same size at the origin.
        if (control.GetVisualRoot() == null || !control.IsEffectivelyVisible || !control.IsEffectivelyEnabled || !control.IsHitTestVisible) return false;
        if (this.TranslatePoint(point, control) is { } controlPoint) {
            var controlBound = control.Bounds;
            controlBound = new (controlBound.Size);
            return controlBound.Contains(controlPoint);
        }
        return false;
    }

    public void Update(DockWidgetInfo dockWidgetInfo) {
        SetSideWidgetsVisible(dockWidgetInfo);
        SetCenterWidgetVisible(dockWidgetInfo);

        SetTabHintsVisible(dockWidgetInfo);
        SetCenterHintsVisible(dockWidgetInfo);

        SetTabHintsEnabled(dockWidgetInfo);
        SetCenterHintsEnabled(dockWidgetInfo);
        SetFillHintEnabled(dockWidgetInfo);

        // Set last, after the visibility changes; stale sizes are corrected on the next
        // LayoutUpdated.
        SetTargetBounds(dockWidgetInfo.TargetBounds);
    }

    public void SetTargetIndicatorBounds((PixelPoint, Size) targetBounds) {
        targetIndicatorBounds = targetBounds;
        UpdatePositions();
    }

    void SetTargetBounds((PixelPoint, Size) targetBounds) {
        this.targetBounds = targetBounds;
        UpdatePositions();
    }

    void UpdatePositions() {
        if (PART_Canvas.GetVisualRoot() == null) {
            return;
        }
        // When the layer is shown as an adorner, positions are relative to the adorned element;
        // otherwise they are relative to the canvas.
        var canvas = AdornerLayer.GetAdornedElement(this) ?? PART_Canvas;
        if (targetBounds is var (point, size)) {
            var origin = canvas.PointToClient(point);
            // Example: a target at client point (100, 50) with size 400x300 and a 120x120 center
            // widget gives left 100+200-60 = 240 and top 50+150-60 = 140.
            SetCanvasPosition(PART_Center,
                origin.X + size.Width / 2d - PART_Center.Bounds.Width / 2d,
                origin.Y + size.Height / 2d - PART_Center.Bounds.Height / 2d);
        }
        if (targetIndicatorBounds is var (indicatorPoint, indicatorSize)) {
            var origin = canvas.PointToClient(indicatorPoint);
            SetCanvasPosition(PART_DockTargetIndicator, origin.X, origin.Y);

            if (PART_DockTargetIndicator.Width != indicatorSize.Width) {
                PART_DockTargetIndicator.Width = indicatorSize.Width;
            }

            if (PART_DockTargetIndicator.Height != indicatorSize.Height) {
                PART_DockTargetIndicator.Height = indicatorSize.Height;
            }            
        }
    }

    /// <summary>
    /// Writes only changed values, so the LayoutUpdated pass that calls back into UpdatePositions
    /// does not keep setting the same values.
    /// </summary>
    static void SetCanvasPosition(Control control, double left, double top) {
        if (Canvas.GetLeft(control) != left) {
            Canvas.SetLeft(control, left);
        }
        if (Canvas.GetTop(control) != top) {
            Canvas.SetTop(control, top);
        }
    }

    void SetSideWidgetsVisible(DockWidgetInfo dockWidgetInfo) {
        foreach (SideDockWidget sideWidget in sideWidgets) {
            // All four side widgets share the one SideWidgetsVisible flag.
            sideWidget.IsVisible = dockWidgetInfo.SideWidgetsVisible;
        }
    }

    void SetCenterWidgetVisible(DockWidgetInfo dockWidgetInfo) {
        PART_Center.IsVisible = dockWidgetInfo.CenterWidgetVisible;
    }

    void SetTabHintsVisible(DockWidgetInfo dockWidgetInfo) {
        PART_Center.SetTabHintsVisible(dockWidgetInfo.TabHintsVisible);
    }

    void SetCenterHintsVisible(DockWidgetInfo dockWidgetInfo) {
        PART_Center.SetCenterHintVisible(dockWidgetInfo.CenterHintsVisible);
    }

    void SetTabHintsEnabled(DockWidgetInfo dockWidgetInfo) {
        PART_Center.SetTabHintsEnabled(dockWidgetInfo);
    }

    void SetCenterHintsEnabled(DockWidgetInfo dockWidgetInfo) {
        PART_Center.SetCenterHintEnabled(dockWidgetInfo);
    }

    void SetFillHintEnabled(DockWidgetInfo dockWidgetInfo) {
        PART_Center.SetFillHintEnabled(dockWidgetInfo);
    }
}
