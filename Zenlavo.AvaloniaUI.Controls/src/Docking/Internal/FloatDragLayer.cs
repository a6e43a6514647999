/*
 * Drag layer for floating windows, whose z-index is 1000 plus an activation-order index that is
 * cached until InvalidateZIndex clears it.
 */
#nullable enable
using System;
using System.Linq;
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	class FloatDragLayer : DragLayer {
		int? zIndexCore;
		public FloatDragLayer(Avalonia.Controls.Control owner)
			: base(owner) {
		}
		protected override bool IsFloating => true;
		protected override int ZIndex => 1000 + GetZIndexCore();
		protected override void InvalidateZIndex() => zIndexCore = null;
		int GetZIndexCore() {
			zIndexCore ??= UpdateZIndexCore();
			return zIndexCore.Value;
		}
		int UpdateZIndexCore() {
			if(DockManager == null || Avalonia.Controls.TopLevel.GetTopLevel(Owner) is not FloatWindow window)
				return 0;
			// Windows are ordered oldest activation first, so with three float windows the most
			// recent one gets index 2 and z-index 1002; a window missing from the list gets -1
			// from IndexOf, giving 999.
			return DockManager.FloatGroups.Select(x => x.Window)
				.Where(x=>x != null)
				.OrderBy(x => x!.LastActivationDateTime)
				.ToList()
				.IndexOf(window);
		}
	}
}
