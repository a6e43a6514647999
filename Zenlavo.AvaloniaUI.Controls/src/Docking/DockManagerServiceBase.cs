/*
 * Base for services bound to one DockManager. Each time the manager attaches to the visual tree
 * the service calls OnDetached and then OnAttached, so subclasses that subscribe in OnAttached
 * drop old subscriptions before adding new ones. A detach calls OnDetached alone.
 */
using Avalonia;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

public abstract class DockManagerServiceBase : AvaloniaObject {
    protected DockManager DockManager { get; }
    protected DockManagerServiceBase(DockManager dockManager) {
        DockManager = dockManager;
        DockManager.AttachedToVisualTree += DockManagerOnAttachedToVisualTree;
        DockManager.DetachedFromVisualTree += DockManagerOnDetachedFromVisualTree;
    }
    protected virtual void OnAttached() {
    }
    protected virtual void OnDetached() {
    }
    void DockManagerOnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
        OnDetached();
    }
    void DockManagerOnAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
        OnDetached();
        OnAttached();
    }
}
