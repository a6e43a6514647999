/*
 * Shows and hides tooltips for disabled toolbar items outside menus by tracking which item the
 * pointer is over. PreProcessMouseEvents hit-tests each raw pointer event to find the ToolbarItem
 * under it. When that item changes, the previous item's tooltip is closed and the new item's
 * tooltip is opened, either at once or after its ToolTip show delay. The delay runs on a one-shot
 * dispatcher timer, and only one timer is pending at a time.
 */
using Avalonia.Controls;
using Avalonia.Input.Raw;
using Avalonia.Threading;
using System;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
	public class ToolTipManager {
		DispatcherTimer _timer;
		protected internal ToolbarManager Manager { get; set; }

		ToolbarItem hoverItem;
		ToolbarItem HoverItem {
			get { return hoverItem; }
			set {
				if(HoverItem == value)
					return;
				var prevItem = hoverItem;
				hoverItem = value;
				OnHoverItemChanged(prevItem);
			}
		}

		private void OnHoverItemChanged(ToolbarItem prevItem) {
			// Enabled items and menu items are skipped, so this class never opens or closes their
			// tooltips.
			if(prevItem != null && !prevItem.IsEnabled && prevItem.HolderType != ToolbarItemsHolderType.Menu) {
				OnToolbarItemMouseOut(prevItem);
			}
			if(hoverItem != null && !hoverItem.IsEnabled && hoverItem.HolderType != ToolbarItemsHolderType.Menu) {
				OnToolbarItemMouseEnter(hoverItem);
			}
		}

		private void OnToolbarItemMouseEnter(ToolbarItem item) {
			StopTimer();
			var showDelay = ToolTip.GetShowDelay(item);
			// A ShowDelay of zero opens the tooltip immediately; a delay of 400 starts a 400 ms
			// timer instead.
			if(showDelay == 0) {
				this.Open(item);
				return;
			}
			StartShowTimer(showDelay, item);
		}
		private void Close(ToolbarItem item) {
			StopTimer();
			ToolTip.SetIsOpen(item, false);
		}
		private void OnToolbarItemMouseOut(ToolbarItem item) {
			Close(item);
		}
		void Open(ToolbarItem item) {
			StopTimer();
			// The item may have left the visual tree during the delay, and then no tooltip is
			// opened.
			if(item.IsAttachedToVisualTree())
				ToolTip.SetIsOpen(item, true);
		}
		void StartShowTimer(int showDelay, ToolbarItem item) {
			// Each hover gets a fresh timer. The caller has already stopped any earlier timer, and
			// Open stops this one when it fires.
			this._timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(showDelay) };
			_timer.Tick += (o, e) => { Open(item); };
			_timer.Start();
		}
		void StopTimer() {
			this._timer?.Stop();
			this._timer = null;
		}
		public void PreProcessMouseEvents(RawPointerEventArgs rawPointerEventArgs) {
			HoverItem = GetItemByPoint(rawPointerEventArgs);
		}
		protected ToolbarItem GetItemByPoint(RawPointerEventArgs e) {
			var rootVisual = e.GetVisualRoot();
			// With no attached root or no control at the pointer, this returns null. That clears
			// HoverItem and closes the previous item's tooltip if this class was handling it.
			var hitTestControl = (rootVisual?.IsAttachedToVisualTree() ?? false) ? rootVisual.GetVisualAt(e.GetPoint().GetPosition()) as Control : null;
			if(hitTestControl == null) return null;
			return hitTestControl.FindParent<ToolbarItem>();
		}
	}

}
