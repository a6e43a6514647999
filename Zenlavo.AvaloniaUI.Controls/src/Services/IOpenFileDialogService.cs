/*
 * Shows an open-file dialog with optional owner and options, returning a string array.
 */
namespace Zenlavo.AvaloniaUI.Controls.Services {
    public interface IOpenFileDialogService {
        string[] Show(object owner = null, OpenFileDialogOptions options = null);
    }
}
