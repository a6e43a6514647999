/*
 * Immediate or delayed posting of values; Immediate is the default value 0.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public enum PostMode {
        Immediate, Delayed
    }
}
