using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
    /// <summary>
    /// Decides for one editor type whether a key stays with the open inplace editor (true) or is
    /// passed on to the owner's navigation (false).
    /// </summary>
    public interface IInplaceEditorNavigationHandler {
        bool NeedsKey(InputElement element, KeyEventArgs e);
    }
}
