/*
 * Outcome of a dialog; None, value 0, is the default when unset.
 */
namespace Zenlavo.AvaloniaUI.Controls.Services {
    public enum DialogResult {
        None,
        Ok,
        Cancel,
        Yes,
        No,
        Abort,
        Retry,
        Ignore
    }
}
