/*
 * Shows, positions and clears the docking widget that guides drops while a dock item is dragged.
 * Where the platform supports transparency it uses one reusable OverlayWindow placed at screen
 * pixel bounds; otherwise it adds a DockWidgetLayer to the adorner layer of the target visual. The
 * DockWidget property picks whichever of the two exists, so Update, SetHitType,
 * SetTargetIndicatorBounds and HitTest work on either, and do nothing when neither is shown.
 * Update(item, target) works out which drop zones are visible or disabled from where the dragged
 * item and the target sit in the layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class OverlayWindowHelper {
		readonly DockManager dockManager;
		OverlayWindow overlayWindow;
		DockWidgetLayer dockWidget;
		AdornerLayer adornerLayer;
		/// <summary>
		/// The overlay window wins over the adorner widget; null when neither has been created.
		/// </summary>
		DockWidgetLayer DockWidget => overlayWindow?.DockWidget ?? dockWidget;
		/// <summary>
		/// Evaluated on each access, so the mode follows PlatformHelper.SupportsTransparency at the
		/// moment of the call.
		/// </summary>
		public static bool UseOverlayAdorner => !PlatformHelper.SupportsTransparency;
		public OverlayWindowHelper(DockManager dockManager) {
			this.dockManager = dockManager;
		}
		/// <summary>
		/// In window mode every call moves and resizes the same window. In adorner mode the widget
		/// is created only once, so later calls with another target change nothing until
		/// CloseOverlayWindow or HideOverlayWindow clears it.
		/// </summary>
		public void ShowOverlayWindow(Visual overlayTarget, (PixelPoint, Size) overlayBounds) {
			if(!UseOverlayAdorner) {
				overlayWindow ??= new OverlayWindow();
				var (bounds, size) = overlayBounds;
				overlayWindow.Position = bounds;
				overlayWindow.Width = size.Width;
				overlayWindow.Height = size.Height;
				if(!overlayWindow.IsVisible)
					overlayWindow.Show();
			} else if(dockWidget == null) {
				dockWidget = new DockWidgetLayer();
				adornerLayer = AdornerLayer.GetAdornerLayer(overlayTarget);
				// Throws InvalidOperationException when the target has no adorner layer above it.
				_ = adornerLayer ?? throw new InvalidOperationException(nameof(adornerLayer));
				adornerLayer.Children.Add(dockWidget);
				AdornerLayer.SetAdornedElement(dockWidget, overlayTarget);
			}
		}
		/// <summary>
		/// Close drops the window so the next show builds a new one, while HideOverlayWindow keeps
		/// it for reuse; both remove the adorner widget.
		/// </summary>
		public void CloseOverlayWindow() {
			overlayWindow?.Close();
			overlayWindow = null;
			ClearAdornerLayer();
		}
		public void HideOverlayWindow() {
			overlayWindow?.Hide();
			ClearAdornerLayer();
		}
		public void Update(DockWidgetInfo info) => DockWidget?.Update(info);
		public void SetHitType(DockWidgetHitTestType hitType) {
			DockWidget?.SetHitTestType(hitType);
		}
		public void SetTargetIndicatorBounds((PixelPoint position, Size size) bounds) => DockWidget?.SetTargetIndicatorBounds(bounds);
		/// <summary>
		/// Gives None when no widget is shown.
		/// </summary>
		public DockWidgetHitTestType HitTest(PixelPoint screenPoint) => DockWidget?.HitTest(screenPoint) ?? DockWidgetHitTestType.None;
		public void Update(DockItemBase item, DockItemBase target) {
			// The dragged item counts as free floating only when its root is a FloatGroup with
			// IsDocumentRoot set; any other root gives false.
			var isItemFreeFloating = (item.GetRoot() as FloatGroup)?.IsDocumentRoot ?? false;
			var root = target.GetRoot();
			var targetFloatGroup = root as FloatGroup;
			var isTargetFloating = root?.IsFloating() ?? false;
			var isTargetAutoHidden = root?.IsAutoHidden() ?? false;
			var isInDocumentHost = target.IsInDocumentHost();
			var targetIsFreeFloating = targetFloatGroup?.IsDocumentRoot ?? false;
			var disableTab = false;
			bool? isTabHorizontal = null;
			var isDockManagerRoot = target == dockManager.Root;
			if(isInDocumentHost) {
				var documentHostRoot = target.GetDocumentHostRoot();
				if(documentHostRoot != null) {
					// Tab zones are disabled when the document host holds no visible DockPane.
					disableTab = !documentHostRoot.GetNestedVisibleItems<DockPane>().Any();
					if(!disableTab) {
						// Orientation matters only with more than one visible DocumentGroup;
						// otherwise isTabHorizontal stays null and no tab side is disabled by it.
						if(documentHostRoot.GetNestedVisibleItems<DocumentGroup>().Count() > 1) {
							isTabHorizontal = documentHostRoot.Orientation == Avalonia.Layout.Orientation.Horizontal;
						}
					}
				}
			}
			// Example: dragging a free-floating item hides the side widgets; an auto-hidden target
			// hides both side and center widgets, whatever the item.
			bool sideWidgetsVisible = !isItemFreeFloating && !isTargetAutoHidden && !isDockManagerRoot;
			bool centerWidgetsVisible =
				(!isItemFreeFloating || isInDocumentHost || (isTargetFloating && !targetIsFreeFloating))
				&& !isTargetAutoHidden;
			bool tabHintsVisible = isInDocumentHost || (isTargetFloating && isItemFreeFloating);
			bool centerHintsVisible = !isItemFreeFloating || (!isInDocumentHost && !isTargetFloating);
			// Example: a free-floating item over a floating target outside a document host keeps
			// the center widget but disables its Center zone.
			bool disableCenter = isItemFreeFloating && isTargetFloating && !isInDocumentHost;
			bool disableAllSidesExceptCenter = isDockManagerRoot;
			var widgetInfo = new DockWidgetInfo() {
				SideWidgetsVisible = sideWidgetsVisible,
				CenterWidgetVisible = centerWidgetsVisible,
				TabHintsVisible = tabHintsVisible,
				CenterHintsVisible = centerHintsVisible,
				TargetBounds = (
					target.PointToScreen(new Point()),
					target.Bounds.Size)
			};
			if(disableCenter)
				widgetInfo.Disable(DockWidgetHitTestType.Center);
			if(disableAllSidesExceptCenter)
				widgetInfo.Disable(DockWidgetHitTestType.CenterBottom, DockWidgetHitTestType.CenterLeft, DockWidgetHitTestType.CenterRight, DockWidgetHitTestType.CenterTop);
			if(disableTab)
				widgetInfo.Disable(DockWidgetHitTestType.TabBottom, DockWidgetHitTestType.TabLeft, DockWidgetHitTestType.TabRight, DockWidgetHitTestType.TabTop);
			else if(!dockManager.AllowFreeDocumentLayout && isTabHorizontal != null) {
				widgetInfo.Disable(isTabHorizontal.Value ?
					[DockWidgetHitTestType.TabBottom, DockWidgetHitTestType.TabTop] : [DockWidgetHitTestType.TabRight, DockWidgetHitTestType.TabLeft]);
			}
			Update(widgetInfo);
		}
		void ClearAdornerLayer() {
			if(dockWidget != null) {
				adornerLayer?.Children.Remove(dockWidget);
				// Clearing the adorned element detaches the widget from its target before the
				// reference is dropped.
				dockWidget.ClearValue(AdornerLayer.AdornedElementProperty);
				dockWidget = null;
			}
		}
	}
}
