/*
 * Holds a single control, set once at construction and never replaced.
 */
using Avalonia.Controls;
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;
internal sealed class TabItemControlWrapper {
    public TabItemControlWrapper(Control control) {
        Control = control;
    }
    public Control Control { get; }
}
