/*
 * Mask family for an editor: none, numeric or date-time; None is the default.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public enum MaskType {
        None,
        Numeric,
        DateTime
    }
}
