/*
 * Ribbon layout style, classic or simplified; Classic is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    public enum RibbonCommandLayout {
        Classic,
        Simplified
    }
}
