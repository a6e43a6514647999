/*
 * Tab container that follows the DockPane stored in its DockManager.DockItemProperty, keeping the
 * tab's IsSelected two-way bound to the pane's and mirroring the pane's visibility. BindPane makes
 * these bindings whenever the dock item changes and again on attach, and detach releases them.
 * While attached under a DockManager, the item also registers itself as a tab-header drag source
 * and as a context-menu target. DockPane objects are removed from its logical children whenever
 * that collection changes.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;

using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class TabbedGroupItem : MxTabItem
    {
        /// <summary>
        /// Guards against re-entry: removing panes below raises the logical-children change again,
        /// and the nested call must return early.
        /// </summary>
        private readonly Locker logicalChildrenCollectionChangedLocker = new Locker();
        /// <summary>
        /// Drag-source and context-menu registrations with the DockManager's pointer handler;
        /// replaced on every attach and disposed on detach.
        /// </summary>
        private IDisposable pointerEventsSubscription;
        /// <summary>
        /// Pane bindings; null means no pane is bound, which is how attach decides whether to
        /// rebind.
        /// </summary>
        private IDisposable paneDisposable;

        static TabbedGroupItem()
        {
            // Routes changes of the attached DockItem property on any TabbedGroupItem to its
            // BindPane logic.
            DockManager.DockItemProperty.Changed.AddClassHandler<TabbedGroupItem>((x,e) => x.OnDockItemChanged(e));
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Pane bindings released at detach are made again for the same DockItem.
            if (paneDisposable == null)
                BindPane(GetValue(DockManager.DockItemProperty));
            // Drops any earlier registration so that a repeated attach cannot register the same
            // tab twice.
            pointerEventsSubscription?.Dispose();
            var dockManager = DockManager.GetDockManager(this);
            if (dockManager != null)
            {
                // Container is the nearest TabPanel ancestor, or null when there is none.
                DockManagerEventSource.SetSource(this, new DockManagerEventSource(this)
                {
                    HitTestType = DragSourceHitTestType.TabHeader,
                    Container = this.GetVisualAncestors().OfType<TabPanel>().FirstOrDefault()
                });
                pointerEventsSubscription = new CompositeDisposable(
                    dockManager.PointerEventHandler.RegisterDragEventSource(this),
                    dockManager.PointerEventHandler.RegisterContextMenu(this));
            }
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            pointerEventsSubscription?.Dispose();
            paneDisposable?.Dispose();
            paneDisposable = null;
            DockManagerEventSource.SetSource(this, null);
        }

        protected override void LogicalChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.LogicalChildrenCollectionChanged(sender, e);
            // Returns for the change raised by the RemoveAll below, while the lock is still taken.
            if (logicalChildrenCollectionChangedLocker) return;

            using (logicalChildrenCollectionChangedLocker.Lock())
            {
                // The list is a snapshot so that removal does not modify LogicalChildren while it
                // is being enumerated.
                var panes = LogicalChildren.Where(x => x is DockPane).ToList();
                LogicalChildren.RemoveAll(panes);
            }
        }

        private protected override void RegisterCloseButton(Button closeButton)
        {
            // Only marks the button as a control box; the base registration is not called.
            ControlBox.SetIsControlBox(closeButton, true);
        }

        private void OnDockItemChanged(AvaloniaPropertyChangedEventArgs ea)
        {
            BindPane(ea.NewValue);
        }

        private void BindPane(object item)
        {
            // Earlier bindings are released first, so only one pane is ever bound; a null or
            // non-DockPane item leaves the tab unbound.
            paneDisposable?.Dispose();
            paneDisposable = null;
            if (item is DockPane pane)
            {
                if (pane.IsSelected)
                {//OnDockLayoutManagerSelectedIndexChanged can be executed before the TabbedGroupItem container is prepared 
                    //(e.g. when a floating dock item is docked back when the parent window is closed). 
                    //So, set IsSelectedProperty now:
                    SetCurrentValue(IsSelectedProperty, pane.IsSelected);
                }
                // IsSelected flows both ways between tab and pane, while IsVisible only flows from
                // the pane to the tab.
                paneDisposable = new CompositeDisposable(
                    pane.Bind(DockPane.IsSelectedProperty, new Binding(nameof(IsSelected)) {Source = this, Mode = BindingMode.TwoWay}),
                    Bind(Visual.IsVisibleProperty, pane.GetObservable(Visual.IsVisibleProperty)));
            }
        }
    }
}
