/*
 * Parts of a dock item that a drag can start from; None is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public enum DragSourceHitTestType {
        None,
        Header,
        TabHeader,
        AutoHideTabHeader,
        Border,
        HeadersPanel
    }
}
