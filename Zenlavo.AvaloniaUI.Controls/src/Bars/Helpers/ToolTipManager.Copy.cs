/*
 * Shows and hides tooltips for disabled toolbar items by tracking which item is under the pointer
 * from raw pointer input. PreProcessMouseEvents hit-tests the visual root at the pointer position
 * and sets HoverItem to the enclosing ToolbarItem. The setter then closes the previous item's
 * tooltip and opens the new one's, either at once or after its ToolTip show delay via a one-shot
 * timer. Enabled items and items held in a menu are not touched.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers {
    public class ToolTipManager {
        private DispatcherTimer _timer;
        private ToolbarItem hoverItem;

        protected internal ToolbarManager Manager { get; set; }

        /// <summary>
        /// Returning early on the same item keeps pointer moves within one item from restarting the
        /// show timer.
        /// </summary>
        private ToolbarItem HoverItem {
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
            // Only disabled, non-menu items are closed or opened here.
            if(prevItem != null && !prevItem.IsEnabled && prevItem.HolderType != ToolbarItemsHolderType.Menu) {
                OnToolbarItemMouseOut(prevItem);
            }
            if(hoverItem != null && !hoverItem.IsEnabled && hoverItem.HolderType != ToolbarItemsHolderType.Menu) {
                OnToolbarItemMouseEnter(hoverItem);
            }
        }

        void OnToolbarItemMouseEnter(ToolbarItem item) {
            StopTimer();
            var showDelay = ToolTip.GetShowDelay(item);
            // A show delay of 0 opens the tooltip immediately, with no timer.
            if(showDelay == 0) {
                Open(item);
                return;
            }
            StartShowTimer(showDelay, item);
        }

        void Close(ToolbarItem item) {
            StopTimer();
            ToolTip.SetIsOpen(item, false);
        }
        void OnToolbarItemMouseOut(ToolbarItem item) {
            Close(item);
        }

        void Open(ToolbarItem item) {
            StopTimer();
            // The item may have been removed while the timer ran; opening is skipped then.
            if(item.IsAttachedToVisualTree())
                ToolTip.SetIsOpen(item, true);
        }

        private void StartShowTimer(int showDelay, ToolbarItem item) {
            // A new timer is made per hover. Open and Close stop and drop it, so it ticks once,
            // and StopTimer at entry discards any earlier one.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(showDelay) };
            _timer.Tick += (o, e) => {
                Open(item);
            };
            _timer.Start();
        }

        void StopTimer() {
            _timer?.Stop();
            _timer = null;
        }

        public void PreProcessMouseEvents(RawPointerEventArgs rawPointerEventArgs) {
            // When nothing is under the pointer, HoverItem becomes null and the previous item's
            // tooltip is closed.
            HoverItem = GetItemByPoint(rawPointerEventArgs);
        }

        protected ToolbarItem GetItemByPoint(RawPointerEventArgs e) {
            // Yields null when the root is not attached or the hit visual is not a Control.
            Control source = e.GetVisualRoot().IsAttachedToVisualTree() ? e.GetVisualRoot().GetVisualAt(e.GetPoint().GetPosition()) as Control : null;
            if(source == null)
                return null;
            return MxLayoutHelper.FindParent<ToolbarItem>(source);
        }
    }
}
