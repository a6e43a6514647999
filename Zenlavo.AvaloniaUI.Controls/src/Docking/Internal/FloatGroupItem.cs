/*
 * Hosts a FloatGroup in its own FloatWindow, and shows, hides or closes that window as the group's
 * visibility changes. On attach, the item requires its Content to be a FloatGroup. It then binds
 * its ActualIsVisible to the group's ActualIsVisible through a PropertySubscriber. A true value
 * creates the window if none exists and shows it with the parent Window as owner. A false value
 * hides the window while the group still holds a DockPane, and closes it otherwise. Detaching
 * drops the binding and closes the window.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal
{
    public class FloatGroupItem : DockGroupItem
    {
        bool actualIsVisible;
        FloatWindow floatWindow;
        FloatGroup floatGroup;
        IDisposable actualIsVisibleDisposable;
        public static readonly DirectProperty<FloatGroupItem, bool> ActualIsVisibleProperty = AvaloniaProperty.RegisterDirect<FloatGroupItem, bool>(nameof(ActualIsVisible), o => o.ActualIsVisible, (o, v) => o.ActualIsVisible = v, defaultBindingMode: BindingMode.OneWay);
        static FloatGroupItem()
        {
            // Clears the default template for this type, so the item has no template of its own
            // unless a style supplies one.
            TemplatedControl.TemplateProperty.OverrideDefaultValue<FloatGroupItem>(null);
        }
        public bool ActualIsVisible
        {
            get { return actualIsVisible; }
            private set { SetAndRaise(ActualIsVisibleProperty, ref actualIsVisible, value); }
        }
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            floatGroup = Content as FloatGroup;
            if (floatGroup == null)
            {
                throw new InvalidOperationException(nameof(floatGroup));
            }
            // Drops any binding left from an earlier attach, so repeated attaches never leave two
            // subscriptions driving ActualIsVisible.
            actualIsVisibleDisposable?.Dispose();
            actualIsVisibleDisposable = this.Bind(ActualIsVisibleProperty, new PropertySubscriber<bool>(this, floatGroup, DockItemBase.ActualIsVisibleProperty));
        }
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            actualIsVisibleDisposable?.Dispose();
            // If the value was true, this raises the change handler, which may only hide the
            // window; the next call then closes it regardless of remaining panes.
            ActualIsVisible = false;
            CloseFloatWindow();
            base.OnDetachedFromVisualTree(e);
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ActualIsVisibleProperty)
            {
                if (ActualIsVisible)
                {
                    var owner = this.FindParent<Window>();
                    ShowWindowCore(owner);
                }
                else
                {
                    // While panes remain, the window is only hidden, so the same window is reused
                    // when the group becomes visible again; an empty group's window is closed
                    // instead.
                    if (floatGroup.GetNestedItems<DockPane>().Any())
                    {
                        HideFloatWindow();
                    }
                    else
                    {
                        CloseFloatWindow();
                    }
                }
            }
        }
        void ShowWindowCore(Window owner)
        {
            EnsureFloatWindow();
            floatWindow?.ShowWithBounds(owner);
        }
        void EnsureFloatWindow()
        {
            // Each item owns at most one window, so repeated shows reuse it.
            if (floatWindow != null)
                return;
            floatWindow = new FloatWindow();
            // Links window and group both ways and gives the window this item's dock manager.
            DockManager.SetDockItem(floatWindow, floatGroup);
            floatGroup.Window = floatWindow;
            floatWindow.Content = floatGroup;
            DockManager.SetDockManager(floatWindow, DockManager.GetDockManager(this));
        }
        void CloseFloatWindow()
        {
            if (floatWindow == null)
                return;
            var dockManager = DockManager.GetDockManager(this);
            // Unhooks the group from the window first, so the group no longer points at a window
            // being closed.
            floatGroup.Window = null;
            floatWindow.Content = null;
            // The close is bound to this local instance because the field is cleared below,
            // possibly before a scheduled close runs.
            var flWindow = floatWindow; 
            if (dockManager == null)
                flWindow.RequestClose();
            else
                dockManager.InputProcessScheduler.ScheduleForProcessPhase(new Action(flWindow.RequestClose));
            DockManager.SetDockItem(floatWindow, null);
            DockManager.SetDockManager(floatWindow, null);
            floatWindow = null;
        }
        void HideFloatWindow()
        {
            floatWindow?.Hide();
        }
    }
}
