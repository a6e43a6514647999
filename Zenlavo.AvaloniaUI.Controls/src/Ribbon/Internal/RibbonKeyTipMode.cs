/*
 * Key tip scope, page or panel; Page is the default value 0.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public enum RibbonKeyTipMode {
        Page, Panel
    }
}
