/*
 * Shows, updates and removes the docking guide for one DockManager. When the platform supports
 * transparency, the guide lives in a reusable OverlayWindow; otherwise a DockWidgetLayer goes into
 * the target's adorner layer. Update(item, target) turns the layout position of the dragged item
 * and of the target into a DockWidgetInfo and forwards it to whichever layer is active.
 * HitTestFirst hit-tests a screen point in the root that hosts that layer. Hide keeps the window
 * for reuse, while Close discards it; both detach the adorner layer.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Rendering;
using Avalonia.VisualTree;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public class OverlayWindowHelper {
    OverlayWindow? overlayWindow;
    readonly DockManager dockManager;
    DockWidgetLayer? dockWidget;
    AdornerLayer? adornerLayer;
    /// <summary>
    /// This is null when no guide is shown, which makes the forwarding methods below do nothing.
    /// </summary>
    DockWidgetLayer? DockWidget => overlayWindow?.DockWidget ?? dockWidget;
    public OverlayWindowHelper(DockManager dockManager) {
        this.dockManager = dockManager;
    }

    public static bool UseOverlayAdorner => !PlatformHelper.SupportsTransparency;

    /// <summary>
    /// In window mode, each call moves and resizes the window and shows it only if it is hidden. In
    /// adorner mode, only the first call attaches the layer. Later calls ignore both arguments
    /// until ClearAdornerLayer runs, so the layer stays on the first target.
    /// </summary>
    public void ShowOverlayWindow(Visual overlayTarget, (PixelPoint screenRect, Size size) overlayBounds) {
        if(!UseOverlayAdorner) {
            if(overlayWindow == null) {
                overlayWindow = new OverlayWindow();
            }
            (PixelPoint screenRect, Size size) = overlayBounds;
            overlayWindow.Position = screenRect;
            overlayWindow.Width = size.Width;
            overlayWindow.Height = size.Height;
            if(!overlayWindow.IsVisible) {
                overlayWindow.Show();
            }
        } else {
            if(dockWidget == null) {
                dockWidget = new DockWidgetLayer();
                // Throws if no adorner layer exists above the target.
                adornerLayer = AdornerLayer.GetAdornerLayer(overlayTarget) ?? throw new System.InvalidOperationException(nameof(adornerLayer));
                adornerLayer.Children.Add(dockWidget);
                AdornerLayer.SetAdornedElement(dockWidget, overlayTarget);
            }
        }
    }
    public void CloseOverlayWindow() {
        overlayWindow?.Close();
        overlayWindow = null;
        ClearAdornerLayer();
    }
    public void HideOverlayWindow() {
        overlayWindow?.Hide();
        ClearAdornerLayer();
    }

    public void Update(DockWidgetInfo info) {
        DockWidget?.Update(info);
    }
    public void SetHitType(DockWidgetHitTestType hitType) => DockWidget?.SetHitTestType(hitType);
    public void SetTargetIndicatorBounds((PixelPoint screenRect, Size size) bounds) => DockWidget?.SetTargetIndicatorBounds(bounds);
    public Visual? HitTestFirst(PixelPoint screenPoint) {
        var root = overlayWindow ?? (IRenderRoot?)(dockWidget == null ? null : Avalonia.VisualTree.VisualExtensions.GetVisualRoot(dockWidget));
        if(root is Visual v && root is IInputRoot i) {
            // The screen point is converted to the root's client coordinates before hit-testing.
            return i.InputHitTest(v.PointToClient(screenPoint)) as Visual;
        }
        return null;
    }
    public void Update(DockItemBase item, DockItemBase target) {
        // This is true only when the dragged item's root is a FloatGroup marked IsDocumentRoot.
        var isDockWidgetMovedToOutsideWindow = ((item.GetRoot() as FloatGroup)?.IsDocumentRoot) ?? false;
        var targetRoot = target.GetRoot();
        var targetIsFloating = targetRoot?.IsFloating() == true;
        var targetIsAutoHidden = targetRoot?.IsAutoHidden() == true;
        var targetIsInDocumentHost = target.IsInDocumentHost();
        var targetIsFloatingRootDocumentHost = (targetRoot as FloatGroup)?.IsDocumentRoot == true;
        var targetIsEmpty = false;
        bool? targetDocumentHostOrientation = null;
        var targetIsMainLayout = target == dockManager.Root;

        if(targetIsInDocumentHost) {
            var documentHostRoot = target.GetDocumentHostRoot();
            if(documentHostRoot != null) {
                // The host counts as empty when it has no visible DockPane at any depth.
                targetIsEmpty = !documentHostRoot.GetNestedVisibleItems<DockPane>().Any();
                if(!targetIsEmpty) {
                    // Orientation is recorded only when more than one visible DocumentGroup
                    // exists; true means Horizontal.
                    if(documentHostRoot.GetNestedVisibleItems<DocumentGroup>().Count() > 1) {
                        targetDocumentHostOrientation = documentHostRoot.Orientation == Orientation.Horizontal;
                    }
                }
            }
        }

        var sideWidgetsVisible = !isDockWidgetMovedToOutsideWindow && !targetIsAutoHidden && !targetIsMainLayout;
        // && binds tighter than ||, so a floating target counts only when its root is not a
        // document-root FloatGroup. An auto-hidden target always hides the indicator.
        var dockTargetIndicatorVisible = (!isDockWidgetMovedToOutsideWindow || targetIsInDocumentHost || targetIsFloating && !targetIsFloatingRootDocumentHost) && !targetIsAutoHidden;
        var tabHintsVisible = targetIsInDocumentHost || (targetIsFloating && isDockWidgetMovedToOutsideWindow);
        var centerHintsVisible = !isDockWidgetMovedToOutsideWindow || (!targetIsFloating && !targetIsInDocumentHost);
        var fillHintHitTestVisible = targetIsEmpty;
        var fillHintDisabled = isDockWidgetMovedToOutsideWindow && targetIsFloating && !targetIsInDocumentHost;
        var dockMainLayout = targetIsMainLayout;
        // Bounds are the target's top-left corner in screen coordinates plus its size.
        var targetBounds = (target.PointToScreen(new Point()), target.Bounds.Size);

        var info = new DockWidgetInfo() {
            SideWidgetsVisible = sideWidgetsVisible,
            CenterWidgetVisible = dockTargetIndicatorVisible,
            TabHintsVisible = tabHintsVisible,
            CenterHintsVisible = centerHintsVisible,
            TargetBounds = targetBounds,
        };
        // Center is disabled when an item from a document-root float is dropped onto a floating
        // target outside any document host.
        if(fillHintDisabled) {
            info.Disable(DockWidgetHitTestType.Center);
        }
        if(dockMainLayout) {
            info.Disable(DockWidgetHitTestType.CenterBottom, DockWidgetHitTestType.CenterLeft, DockWidgetHitTestType.CenterRight, DockWidgetHitTestType.CenterTop);
        }
        // An empty document host disables all four tab hints. For a non-empty host with several
        // groups and AllowFreeDocumentLayout off, only the tab hints across the host's orientation
        // are disabled. For example, a horizontal host disables TabTop and TabBottom.
        if(fillHintHitTestVisible) {
            info.Disable(DockWidgetHitTestType.TabBottom, DockWidgetHitTestType.TabLeft, DockWidgetHitTestType.TabRight, DockWidgetHitTestType.TabTop);
        } else if(!dockManager.AllowFreeDocumentLayout && targetDocumentHostOrientation != null) {
            info.Disable(targetDocumentHostOrientation.Value ? [DockWidgetHitTestType.TabBottom, DockWidgetHitTestType.TabTop] : [DockWidgetHitTestType.TabRight, DockWidgetHitTestType.TabLeft]);
        }
        Update(info);
    }
    void ClearAdornerLayer() {
        if(dockWidget != null) {
            adornerLayer?.Children.Remove(dockWidget);
            // The adorned-element link is cleared, and the next ShowOverlayWindow builds a fresh
            // layer.
            dockWidget.ClearValue(AdornerLayer.AdornedElementProperty);
            dockWidget = null;
        }
    }
}
