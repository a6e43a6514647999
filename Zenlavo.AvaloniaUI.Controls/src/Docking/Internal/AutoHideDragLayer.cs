/*
 * Drag layer for an auto-hide tray that treats the tray's open pane as part of its area, and
 * reports itself as auto-hidden with z-index 100.
 */
#nullable enable
using Avalonia;
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	class AutoHideDragLayer : DragLayer {
		public AutoHideDragLayer(AutoHideTray owner)
			: base(owner) {
		}
		public AutoHideTray Tray => (AutoHideTray)Owner;
		protected override bool IsAutoHidden => true;
		protected override int ZIndex => 100;
		protected override bool AcceptPoint(PixelPoint screenPoint) => (Tray.Pane != null && AcceptPoint(screenPoint, Tray.Pane)) || base.AcceptPoint(screenPoint);
		/// <summary>
		/// A non-empty hit in the pane wins; otherwise the hit test falls back to the given root.
		/// </summary>
		protected override DockHitResult HitTestFirst(PixelPoint screenPoint, Avalonia.Visual root) {
			if(Tray.Pane != null) {
				var hitResult = base.HitTestFirst(screenPoint, Tray.Pane);
				if(!hitResult.IsEmpty)
					return hitResult;
			}
			return base.HitTestFirst(screenPoint, root);
		}
	}
}
