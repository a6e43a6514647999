/*
 * A ToggleButton subclass used by editors; it declares no members of its own.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public class EditorIconToggleButton : ToggleButton {

    }
}
