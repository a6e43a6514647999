/*
 * Tab header for an auto-hidden pane. It marks itself as a drag source with the auto-hide hit type
 * and registers for dragging and context menus with its dock manager while attached to the visual
 * tree. It also mirrors the visibility of the pane assigned through the DockItem property.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using System;
using System.Reactive.Disposables;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public class AutoHideGroupItem : MxTabStripItem {
    static AutoHideGroupItem() {
        DockManager.DockItemProperty.Changed.AddClassHandler<AutoHideGroupItem>((x, e) => x.OnDockItemChanged(e));
    }

    public AutoHideGroupItem() {
        DockManagerEventSource.SetSource(this, new DockManagerEventSource(this) { HitTestType = DragSourceHitTestType.AutoHideTabHeader });
    }

    /// <summary>
    /// Reuses the regular tab strip item styles.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(MxTabStripItem);

    private IDisposable? pointerEventsSubscription;
    protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e) {
        base.OnAttachedToVisualTree(e);
        // Drops any earlier registration so reattaching does not register twice. Nothing is
        // registered when no dock manager is found.
        pointerEventsSubscription?.Dispose();
        var dm = DockManager.GetDockManager(this);
        if (dm != null) {
            pointerEventsSubscription = new CompositeDisposable(
                dm.PointerEventHandler.RegisterDragEventSource(this),
                dm.PointerEventHandler.RegisterContextMenu(this)
                );
        }
    }
    protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e) {
        base.OnDetachedFromVisualTree(e);
        pointerEventsSubscription?.Dispose();
    }


    IDisposable? paneDisposable;
    private void OnDockItemChanged(AvaloniaPropertyChangedEventArgs ea) {
        // Releasing the old binding first keeps the header from following a previous pane. A
        // non-DockPane value leaves visibility unbound.
        paneDisposable?.Dispose();
        if (ea.NewValue is DockPane pane) {
            paneDisposable = new CompositeDisposable(this.Bind(IsVisibleProperty, pane.GetObservable(IsVisibleProperty)));
        }
    }
}
