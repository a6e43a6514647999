/*
 * Internal list of drag kinds; None is first, so it is the default value 0.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    enum DragOperation {
        None,
        Float,
        FloatNativeDragging,
        FloatDragging,
        Resizing
    }
}
