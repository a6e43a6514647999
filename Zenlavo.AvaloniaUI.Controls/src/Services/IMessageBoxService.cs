/*
 * Shows a message box with text, caption, buttons and icon, with or without an owner, and returns
 * a DialogResult.
 */
namespace Zenlavo.AvaloniaUI.Controls.Services {
    public interface IMessageBoxService {
        DialogResult Show(object owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
