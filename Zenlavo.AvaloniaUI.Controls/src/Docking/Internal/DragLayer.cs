/*
 * Maps screen points onto a docking drag target: DragLayer wraps an owner control, checks whether
 * a screen point lies inside it, and hit-tests the point against its visual root to produce a
 * DockHitResult. Subclasses override the virtual members to widen the accepted area, change hit
 * testing, or report floating, auto-hidden and z-index values through IDragLayer.
 */
#nullable enable
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Linq;
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public readonly struct DockHitResult {
		public Visual Element { get; init; }
		public Visual RootElement { get; init; }
		public bool IsEmpty { get; private init; }
		/// <summary>
		/// Element and RootElement are left null in Empty, so callers check IsEmpty before reading
		/// them.
		/// </summary>
		public static readonly DockHitResult Empty = new() { IsEmpty = true };
	}
	public class DragLayer : IDragLayer {
		readonly Control owner;
		protected DockManager? DockManager { get; }
		public DragLayer(Control owner) {
			this.owner = owner;
			// With a null owner, DockManager stays null, and subclasses check for that before use.
			if(owner != null)
				DockManager = DockManager.GetDockManager(owner);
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
		protected virtual bool AcceptPoint(PixelPoint screenPoint) => AcceptPoint(screenPoint, owner);
		protected virtual bool AcceptPoint(PixelPoint screenPoint, Control root) {
			var point = root.PointToClient(screenPoint);
			return GetClientBounds(root).Contains(point);
		}
		/// <summary>
		/// Client bounds start at the origin, so only the size matters: a 200x100 control accepts
		/// client points between (0,0) and (200,100).
		/// </summary>
		Rect GetClientBounds(Control root) => new(root.Bounds.Size);
		protected virtual DockHitResult HitTestFirst(PixelPoint screenPoint, Visual root) {
			var visualRoot = root.GetVisualRoot();
			if(visualRoot is InputElement inputRoot) {
				var hitResult = HitTestCore(inputRoot, visualRoot.PointToClient(screenPoint));
				if(hitResult is Visual visual)
					return new DockHitResult { Element = visual, RootElement = root };
			}
			return DockHitResult.Empty;
		}
		/// <summary>
		/// When overlay adorners are in use, DockWidgetLayer elements are filtered out of the hit
		/// test.
		/// </summary>
		static IInputElement? HitTestCore(InputElement inputRoot, Point clientPoint) =>
			OverlayWindowHelper.UseOverlayAdorner ?
				inputRoot.InputHitTest(clientPoint, x => x is not DockWidgetLayer) :
				inputRoot.InputHitTest(clientPoint);
	}
}
