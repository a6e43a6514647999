using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    /// <summary>
    /// Container that DockGroupItemsControl wraps around each item of a group; its content is the
    /// item (a pane or a nested group). FloatGroupItem derives from it.
    /// </summary>
    public class DockGroupItem : ContentControl {
    }
}
