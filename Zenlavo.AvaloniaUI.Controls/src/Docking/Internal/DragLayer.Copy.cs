/*
 * Drag layers answer two questions for a docking drag: does a screen point fall on a docking
 * surface, and which visual lies under it. They also give a stacking rank. DragLayer maps the
 * screen point into its root's coordinates and checks it against the root's size. Hit testing runs
 * from the root's visual root, leaving out DockWidgetLayer visuals when
 * OverlayWindowHelper.UseOverlayAdorner is set. FloatDragLayer ranks its float window by
 * activation order and caches the result until InvalidateZIndex clears it. AutoHideDragLayer
 * checks the tray's pane before the tray itself.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    /// <summary>
    /// Element is the visual that was hit and RootElement is the root the hit test was asked about;
    /// Empty sets only IsEmpty, so its visuals are null.
    /// </summary>
    public readonly struct DockHitResult {
        public static readonly DockHitResult Empty = new DockHitResult { IsEmpty = true };

        public Visual Element { get; init; }
        public Visual RootElement { get; init; }

        public bool IsEmpty { get; private init; }
    }

    public class DragLayer : IDragLayer {
        readonly Control owner;

        protected DockManager DockManager { get; }

        public DragLayer(Control owner) {
            this.owner = owner;
            // Since owner is a Control, this test fails only for a null owner, which leaves
            // DockManager null.
            if(owner is AvaloniaObject o)
                DockManager = DockManager.GetDockManager(o);
        }

        protected Control Owner => owner;

        protected virtual bool IsFloating => false;
        protected virtual bool IsAutoHidden => false;
        protected virtual int ZIndex => 0;

        Control IDragLayer.Root => owner;
        bool IDragLayer.IsFloating => IsFloating;
        bool IDragLayer.IsAutoHidden => IsAutoHidden;
        int IDragLayer.ZIndex => ZIndex;
        bool IDragLayer.AcceptPoint(PixelPoint screenPoint) => AcceptPoint(screenPoint);
        void IDragLayer.InvalidateZIndex() => InvalidateZIndex();
        DockHitResult IDragLayer.HitTestFirst(PixelPoint screenPoint) => HitTestFirst(screenPoint, owner);

        protected virtual void InvalidateZIndex() {
        }
        protected virtual bool AcceptPoint(PixelPoint screenPoint) {
            return AcceptPoint(screenPoint, owner);
        }
        /// <summary>
        /// The bounds are built from size alone, so they start at (0,0) in the root's own
        /// coordinates; for a 200x100 root, a point that maps to client (50,120) is rejected
        /// because 120 exceeds 100.
        /// </summary>
        protected virtual bool AcceptPoint(PixelPoint screenPoint, Control root) {
            var clientPoint = root.PointToClient(screenPoint);
            return GetClientBounds(root).Contains(clientPoint);
        }

        Rect GetClientBounds(Control root) {
            return new( root.Bounds.Size );
        }

        /// <summary>
        /// The hit test starts at the whole visual root, not at root, so Element can lie outside
        /// root. Empty comes back if root has no visual root, the visual root is not an
        /// InputElement, or the hit is not a Visual.
        /// </summary>
        protected virtual DockHitResult HitTestFirst(PixelPoint screenPoint, Visual root) {
            if(root.GetVisualRoot() is Visual visualRoot && visualRoot is InputElement inputRoot) {
                var clientPoint = visualRoot.PointToClient(screenPoint);
                if(HitTestCore(inputRoot, clientPoint) is Visual element) {
                    return new DockHitResult { Element = element, RootElement = root };
                }
            }
            return DockHitResult.Empty;
        }

        /// <summary>
        /// With the overlay adorner on, the filter skips DockWidgetLayer visuals so they are not
        /// reported as hits.
        /// </summary>
        static IInputElement HitTestCore(InputElement inputRoot, Point clientPoint)
           => OverlayWindowHelper.UseOverlayAdorner
            ? inputRoot.InputHitTest(clientPoint, x => x is not DockWidgetLayer)
            : inputRoot.InputHitTest(clientPoint);
    }

    class FloatDragLayer : DragLayer {
        int? zIndexCore;
        public FloatDragLayer(Control owner) : base(owner) { }

        protected override bool IsFloating => true;
        /// <summary>
        /// The 1000 offset ranks floating layers above auto-hide (100) and docked (0) layers.
        /// Windows sort oldest activation first, so with three windows the most recently activated
        /// has index 2 and gets 1002; a window absent from the list gets IndexOf -1, giving 999.
        /// </summary>
        protected override int ZIndex => 1000 + GetZIndexCore();

        /// <summary>
        /// Clearing the cache makes the next ZIndex read recompute the activation order.
        /// </summary>
        protected override void InvalidateZIndex() {
            zIndexCore = null;
        }
        int GetZIndexCore() {
            zIndexCore ??= UpdateZIndexCore();
            return zIndexCore.Value;
        }
        int UpdateZIndexCore() {
            var window = Owner.GetVisualRoot() as FloatWindow;
            // Without a manager, or when the owner is not hosted in a FloatWindow, the rank falls
            // back to 0.
            if(DockManager == null || window == null)
                return 0;
            return DockManager.FloatGroups
                .Select(x => x.Window)
                .Where(x => x != null)
                .OrderBy(x => x.LastActivationDateTime)
                .ToList()
                .IndexOf(window);
        }
    }
    class AutoHideDragLayer : DragLayer {
        public AutoHideDragLayer(AutoHideTray owner) : base(owner) { }

        public AutoHideTray Tray => (AutoHideTray)Owner;

        protected override bool IsAutoHidden => true;
        protected override int ZIndex => 100;

        /// <summary>
        /// The point counts if it lies in the pane, when there is one, or in the tray's own bounds.
        /// </summary>
        protected override bool AcceptPoint(PixelPoint screenPoint) {
            bool acceptPane = Tray.Pane != null && AcceptPoint(screenPoint, Tray.Pane);
            return acceptPane || base.AcceptPoint(screenPoint);
        }
        /// <summary>
        /// A hit in the pane wins; only when the pane is absent or yields nothing is the given root
        /// tested.
        /// </summary>
        protected override DockHitResult HitTestFirst(PixelPoint screenPoint, Visual root) {
            if(Tray.Pane != null) {
                var hitTestResult = base.HitTestFirst(screenPoint, Tray.Pane);
                if(!hitTestResult.IsEmpty)
                    return hitTestResult;
            }
            return base.HitTestFirst(screenPoint, root);
        }
    }
}
