using System;
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    /// <summary>
    /// The strip on one side of the DockManager (template part PART_Tray{Dock}) that holds the
    /// auto-hidden groups of that side. Pane is the slide-out pane of the same side; while attached
    /// the tray is a drag layer of its DockManager (AutoHideDragLayer).
    /// </summary>
    public class AutoHideTray : ItemsControl {
        IDisposable layerDisposable;

        internal AutoHidePane Pane { get; set; }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            layerDisposable?.Dispose();
            layerDisposable = DockManager.GetDockManager(this)?.RegisterLayer(this);
        }
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            layerDisposable?.Dispose();
            layerDisposable = null;
            base.OnDetachedFromVisualTree(e);
        }
    }
}
