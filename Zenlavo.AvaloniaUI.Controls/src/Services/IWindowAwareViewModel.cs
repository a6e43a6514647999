/*
 * A view model shown in a window: visibility, title, content, and Attach and Detach calls for that
 * Window.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Services
{
    public interface IWindowAwareViewModel {
        bool IsVisible { get; }
        string Title { get; }

        object Content { get; }
        void Attach(Window window);
        void Detach();
    }
}
