/*
 * Shows a save-file dialog with optional owner and options, returning one string.
 */
namespace Zenlavo.AvaloniaUI.Controls.Services {
    public interface ISaveFileDialogService {
        string Show(object owner = null, SaveFileDialogOptions options = null);
    }
}
