/*
 * Base for DockManager services: it keeps the manager and turns its visual-tree attach and detach
 * events into OnAttached and OnDetached calls.
 */
using Avalonia;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls.Docking
{
    public abstract class DockManagerServiceBase : AvaloniaObject
    {
        protected DockManagerServiceBase(DockManager dockManager)
        {
            DockManager = dockManager;
            DockManager.AttachedToVisualTree += DockManagerOnAttachedToVisualTree;
            DockManager.DetachedFromVisualTree += DockManagerOnDetachedFromVisualTree;
        }

        protected DockManager DockManager { get; }

        private void DockManagerOnDetachedFromVisualTree(object sender, VisualTreeAttachmentEventArgs e)
        {
            OnDetached();
        }

        private void DockManagerOnAttachedToVisualTree(object sender, VisualTreeAttachmentEventArgs e)
        {
            // OnDetached runs first on every attach, so subscriptions made in OnAttached are
            // dropped before they are added again.
            OnDetached();
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetached()
        {
        }
    }
}
