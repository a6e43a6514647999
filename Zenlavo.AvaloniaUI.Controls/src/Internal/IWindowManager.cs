/*
 * Gives access to the currently active Avalonia Window.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public interface IWindowManager {
        Window ActiveWindow { get; }
    }
}
